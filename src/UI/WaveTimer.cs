/*
 * Each frame shows the wave time left as minutes and seconds, counted from the location's
 * LastCloseTime, and turns it red at 30 s or less. With no location or no close time, the text is
 * blanked and the background made clear.
 */
using UnityEngine;
using UnityEngine.UI;
using Controller;

namespace UI
{
    public class WaveTimer : MonoBehaviour
    {
        public Text Text;
        public Image BG;

        void Update()
        {
            if (Text == null)
            {
                return;
            }

            Location location = Game.Instance != null ? Game.Instance.locationController : null;
            if (location != null && location.LastCloseTime > 0)
            {
                // A waveTime of 120 with the close 100 s ago leaves 20, which is shown in red.
                float timeLeft = Game.Instance.waveTime - (Time.time - location.LastCloseTime);
                Text.color = timeLeft > 30 ? Color.white : Color.red;
                Text.text = LocalUtils.MinSec(timeLeft);

                if (BG != null)
                {
                    BG.color = Color.white;
                }
            }
            else
            {
                Text.text = string.Empty;

                if (BG != null)
                {
                    BG.color = Color.clear;
                }
            }
        }
    }
}
