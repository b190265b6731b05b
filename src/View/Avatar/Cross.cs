using UnityEngine;

namespace View.Avatar
{
    /// <summary>
    /// The cross-hair of ranged weapons, turned to the aim.
    /// </summary>
    public class Cross : MonoBehaviour
    {
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        public void SetDirection(Vector3 direction)
        {
            float angle = Vector3.Angle(Vector3.right, direction);
            transform.rotation = Quaternion.Euler(0, 0, direction.y > 0 ? angle : -angle);
        }
    }
}
