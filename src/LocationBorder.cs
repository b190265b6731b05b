using UnityEngine;
using View;

/// <summary>
/// One end of a location; the camera stays between the two while they are enabled.
/// </summary>
public class LocationBorder : MonoBehaviour
{
    public enum Type
    {
        Left,
        Right,
    }

    public Type type;
    public LocationChange.Direction direction;

    void OnEnable()
    {
        MainCamera.RegisterBorder(this);
    }

    void OnDisable()
    {
        MainCamera.UnregisterBorder(this);
    }
}
