/*
 * Sends a click as the configured Battle.Event message, which the Battle component handles.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MessageSystem;
using UI;
using static UI.Battle;

namespace UI
{
    public class BattleUIAction : MonoBehaviour, IPointerClickHandler
    {
        public Battle.Event type;

        public void OnPointerClick(PointerEventData eventData)
        {
            MessageManager.Dispatch(type);
        }
    }
}
