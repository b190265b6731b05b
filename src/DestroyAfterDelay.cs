using UnityEngine;

/// <summary>
/// Destroys its whole GameObject once Delay seconds have passed since Start.
/// </summary>
public class DestroyAfterDelay : MonoBehaviour
{
    public float Delay = 1;

    private float StartTime;
    
    // Start is called before the first frame update
    void Start()
    {
        StartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > StartTime + Delay)
        {
            Destroy(this.gameObject);
        }
    }
}
