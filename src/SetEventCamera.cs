/*
 * Points the attached Canvas at the main camera on start, if present.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetEventCamera : MonoBehaviour
{
    void Start()
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas) canvas.worldCamera = Camera.main;
    }
}
