/*
 * Shows a whole-second countdown over the five seconds after the player's birthTime, and hides the
 * text when the countdown ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Controller;

public class StartTimeout : MonoBehaviour
{
    public Text Text;

    void Update()
    {
        if (Text != null)
        {
            Model.Character player = Game.Instance.Player();
            // A birth at 10 and a time of 12.3 leave 2.7, which is shown as "2s".
            float timeLeft = player.birthTime + 5 - Time.time;
            if (timeLeft > 0)
            {
                Text.text = string.Format("{0}s", (int)timeLeft);
                Text.gameObject.SetActive(true);
            }
            else
            {
                Text.gameObject.SetActive(false);
            }
        }
    }
}
