/*
 * Every late update, reloads Resources/Characters/<spriteSheetName> and replaces each child sprite
 * with the loaded sprite of the same name, leaving it unchanged when none matches.
 */
using System;
using UnityEngine;

public class ReSkinAnimation : MonoBehaviour {
    public string spriteSheetName;

    private void LateUpdate() {
        var sprites = Resources.LoadAll<Sprite>("Characters/" + spriteSheetName);
        var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRenderers) {
            // A renderer with no sprite assigned is skipped.
            if (!spriteRenderer.sprite) continue;
            var spriteName = spriteRenderer.sprite.name;
            // Array.Find returns null when nothing matches, which fails the check below.
            var newSprite = Array.Find(sprites, item => item.name == spriteName);
            if (newSprite) {
                spriteRenderer.sprite = newSprite;
            }
        }
    }
}
