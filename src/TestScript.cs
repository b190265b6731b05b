using UnityEngine;

public class TestScript : MonoBehaviour
{
    public float LevelOfSomething;
    
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Set in Start, so a value entered in the inspector is overwritten.
        LevelOfSomething = 1.0f;
    }
}
