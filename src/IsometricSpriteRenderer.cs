/*
 * Every frame, even in edit mode, sets sorting order to -10 times y, truncated: y 2.57 gives -25.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IsometricSpriteRenderer : MonoBehaviour {
    // Update is called once per frame
    void Update() {
        var sprite = GetComponent<SpriteRenderer>();
        if (!sprite) {
            return;
        }
        sprite.sortingOrder = (int)(transform.position.y * -10);

    }
}
