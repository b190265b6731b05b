/*
 * Pulses the warning text's alpha while the current sector is not Open, and keeps the text fully
 * transparent otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Controller;
using Model;

namespace UI
{
    public class ZoneWarning : MonoBehaviour
    {
        public Text Text;

        void Update()
        {
            Sector currentSector = Controller.Game.Instance.GetCurrentSector();

            float alpha = 0f;

            if (currentSector.state != Sector.State.Open)
            {
                // Alpha swings from 0 to 1 and back about every 1.26 s.
                alpha = 0.5f + Mathf.Sin(Time.time * 5) / 2 ;
            }
            
            var c = Text.color;
            c.a = alpha;

            Text.color = c;
        }
    }
}
