/*
 * Every frame, even in edit mode, sizes the orthographic camera so that one world unit spans
 * pixelsToUnits pixels: a screen 1080 pixels high at 100 gives 5.4.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelDensityCamera : MonoBehaviour {
    public float pixelsToUnits = 100;

    // Update is called once per frame
    void Update() {
        var cam = GetComponent<Camera>();
        if (!cam) {
            return;
        }
        cam.orthographicSize = Screen.height / pixelsToUnits / 2;

    }
}
