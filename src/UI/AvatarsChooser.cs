/*
 * Lets the user pick an avatar from User.Instance.AvatarOptions. Enabling loads the saved index
 * and builds one cell per option. A cell click changes the local index and rebuilds the cells to
 * mark the new choice, and only Apply writes the choice back to User.
 */
using System;
using MessageSystem;
using UnityEngine;
using UnityEngine.Assertions;

namespace UI
{
    public class AvatarsChooser : MessagingBehaviour
    {
        public AvatarChooserCell cellPrefab;
        public int idx;

        public void OnEnable()
        {
            base.OnEnable();
            if (User.Instance != null)
                idx = User.Instance.AvatarIndex;
            Setup();
        }

        public void Setup()
        {
            if (User.Instance != null)
            {
                LocalUtils.RemoveChildren(transform);
                foreach (var avatarOption in User.Instance.AvatarOptions)
                {
                    var cell = Instantiate(cellPrefab, transform);
                    cell.avatarView.sprite = avatarOption;
                    // IndexOf gives a repeated sprite the index of its first occurrence, so both
                    // cells then share one index.
                    cell.idx = User.Instance.AvatarOptions.IndexOf(avatarOption);
                    cell.Setup(cell.idx == idx);
                }
            }
        }

        [Subscribe]
        public void OnCellClick(AvatarChooserCell cell)
        {
            idx = cell.idx;
            Setup();
        }

        public void Apply()
        {
            if (User.Instance != null)
                User.Instance.SetAvatarIdx(idx);
        }
    }
}
