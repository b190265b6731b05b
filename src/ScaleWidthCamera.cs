/*
 * Every frame, even in edit mode, fits targetWidth pixels across the screen: 640 on a 1920x1080
 * screen gives height 360 and size 1.8.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleWidthCamera : MonoBehaviour {
    public int targetWidth = 640;
    public float pixelsToUnits = 100;

    // Update is called once per frame
    void Update() {
        var cam = GetComponent<Camera>();
        if (!cam) {
            return;
        }
        var targetHeight = Mathf.RoundToInt((float) targetWidth / Screen.width * Screen.height);
        cam.orthographicSize = targetHeight / pixelsToUnits / 2;

    }
}
