/*
 * Plain data pairing a target location identifier with a float position.
 */
using MessageSystem;

namespace Model
{
    public class LocationLink
    {
        public string locationId;
        public float position;
    }
}
