/*
 * Each click spawns a new Dialog under Parent with the configured text and forwards the dialog's
 * submit and cancel to this component's own events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UI
{
    public class ActionWithDialog : MonoBehaviour, IPointerClickHandler
    {
        public Dialog Dialog;
        public RectTransform Parent;

        public string Text;
        
        public UnityEvent OnSubmit;
        public UnityEvent OnCancel;

        public void OnPointerClick(PointerEventData eventData)
        {
            // Each click creates another dialog; earlier dialogs stay until they are submitted or
            // cancelled.
            var dialog = Instantiate(Dialog, Parent);

            dialog.SetText(Text);
            dialog.OnSubmit.AddListener(OnSubmit.Invoke);
            dialog.OnCancel.AddListener(OnCancel.Invoke);
        }
    }
}
