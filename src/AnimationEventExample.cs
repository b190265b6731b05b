/*
 * Plays the given clip once on the assigned AudioSource, or logs a message when either is unset.
 */
using UnityEngine;

public class AnimationEventExample : MonoBehaviour {
    public AudioSource audioSource;

    public void PlayAudioClip(AudioClip audioClip) {
        if (audioSource && audioClip) {
            audioSource.PlayOneShot(audioClip);
        } else {
            Debug.Log("Audio source or clip missing");
        }
    }
}
