/*
 * Bobs the object up and down around the position recorded at start, by amplitude, following the
 * sine of time.
 */
using UnityEngine;

namespace View
{
    public class WaveAnimation : MonoBehaviour
    {
        public Transform t;
        public Vector3 p;
        public float amplitude;
        void Start()
        {
            t = transform;
            p = t.position;
        }

        void Update()
        {
            t.position = p + Vector3.up * amplitude * Mathf.Sin(Time.time);
        }
    }
}
