/*
 * On Start, reads the string preference stored under Key, or Default if missing, and passes it to
 * OnLoad.
 */
using UnityEngine;
using static LocalUtils;

namespace UI
{
    public class PlayerPrefsValue : MonoBehaviour
    {
        public string Key;
        public string Default;
        public UnityEventString OnLoad;
    
        void Start()
        {
            var value = PlayerPrefs.GetString(Key, Default);
            OnLoad.Invoke(value);
        }
    }
}
