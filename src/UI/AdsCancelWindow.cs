/*
 * Window that holds two language variants; Close destroys the whole window object.
 */
using UnityEngine;

namespace UI
{
    public class AdsCancelWindow : MonoBehaviour
    {
        public GameObject ruWindow;
        public GameObject enWindow;

        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
