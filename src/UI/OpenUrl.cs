/*
 * Opens the inspector-set URL through Application.OpenURL when Open is called.
 */
using UnityEngine;

namespace UI
{
    public class OpenUrl : MonoBehaviour
    {
        public string URL;

        public void Open()
        {
            Application.OpenURL(URL);
        }
    }
}
