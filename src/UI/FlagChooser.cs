/*
 * Lets the user pick a flag from User.Instance.FlagOptions. Enabling loads the saved index and
 * builds one cell per option. A cell click changes the local index and rebuilds the cells to mark
 * the new choice, and only Apply writes the choice back to User.
 */
using System;
using MessageSystem;
using UnityEngine;

namespace UI
{   
    public class FlagChooser : MessagingBehaviour
    {
        public FlagChooserCell cellPrefab;
        public int idx;

        public void OnEnable()
        {
            base.OnEnable();
            if (User.Instance != null)
                idx = User.Instance.FlagIdx;
            Setup();
        }

        public void Setup()
        {
            if (User.Instance != null)
            {
                LocalUtils.RemoveChildren(transform);
                foreach (var flagOption in User.Instance.FlagOptions)
                {
                    var cell = Instantiate(cellPrefab, transform);
                    cell.view.sprite = flagOption;
                    // A flag sprite listed twice gets the index of its first occurrence, so both
                    // cells share one index.
                    cell.idx = User.Instance.FlagOptions.IndexOf(flagOption);
                    cell.Setup(cell.idx == idx);
                }
            }
        }

        [Subscribe]
        public void OnCellClick(FlagChooserCell cell)
        {
            idx = cell.idx;
            Setup();
        }

        public void Apply()
        {
            if (User.Instance != null)
                User.Instance.SetFlagIdx(idx);
        }
    }
}
