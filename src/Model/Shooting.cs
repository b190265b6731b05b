using UnityEngine;

namespace Model
{
    /// <summary>
    /// One shot: a zero point or direction means that field is unused.
    /// </summary>
    public class Shooting
    {
        public Character shooter;
        public Vector3 point;
        public Vector3 direction;

        public Shooting()
        {
        }

        public Shooting(Character shooter, Vector3 point, Vector3 direction)
        {
            this.shooter = shooter;
            this.point = point;
            this.direction = direction;
        }
    }
}
