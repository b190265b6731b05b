/*
 * Counts down Duration seconds from the moment of enabling. Each frame it writes the whole seconds
 * left to Text and the elapsed fraction to the image fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class TimeProcess : MonoBehaviour
    {
        public Text Text;
        public Image Image;

        public float Duration;
        public float StartTime;

        void OnEnable()
        {
            StartTime = Time.time;
            Set();
        }

        void Update()
        {
            Set();
        }

        public void Set()
        {
            // With Duration 10 and 4 s elapsed, progress is 0.4 and the text reads "6s".
            var progress = (Time.time - StartTime) / Duration;

            if (Text)
            {
                Text.text = (int)(Duration * (1.0f - progress)) + "s";
            }

            if (Image)
            {
                Image.fillAmount = progress;
            }
        }
    }
}
