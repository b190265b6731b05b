/*
 * Sets Time.timeScale; Toggle turns any positive scale into 0 and 0 back into 1.
 */
using UnityEngine;

public class SetTimescale : MonoBehaviour {

    public void Toggle()
    {
        Time.timeScale = Time.timeScale > 0 ? 0 : 1;
    }

    public void Set(float value)
    {
        Time.timeScale = value;
    }
}
