/*
 * Text dialog that raises the matching event and destroys itself after Submit or Cancel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class Dialog : MonoBehaviour
    {
        public Text Text;
        
        public UnityEvent OnSubmit;
        public UnityEvent OnCancel;

        public void SetText(string text)
        {
            if (Text != null)
            {
                Text.text = text;
            }
        }

        public void Submit()
        {
            OnSubmit.Invoke();
            Destroy(gameObject);
        }

        public void Cancel()
        {
            // Destroy takes effect at the end of the frame, so the OnCancel listeners still run
            // with the dialog present, just as in Submit.
            Destroy(gameObject);
            OnCancel.Invoke();
        }
    }
}
