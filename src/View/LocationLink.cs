/*
 * Sends itself through MessageManager when Go is called, so receivers read its LocationId,
 * Position and type. The inspector limits LocationId to 0–15.
 */
using MessageSystem;
using UnityEngine;

namespace View
{
    public class LocationLink : MonoBehaviour
    {
        public enum Type
        {
            Left,
            Center,
            Right,
            Concrete
        }

        [Range(0, 15)] 
        public int LocationId;
        public float Position;
        public Type type;

        public void Go()
        {
            MessageManager.Dispatch(this);
        }
    }
}
