using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An exit of a location: to the neighbouring sector in its direction, or into a room (room 0 is
/// the way back out).
/// </summary>
public class LocationChange : MonoBehaviour
{
    public enum Direction
    {
        Nowhere,
        North,
        East,
        South,
        West,
    }

    public enum Type
    {
        Location,
        Room,
    }

    public static readonly Dictionary<Direction, Direction> Opposites = new Dictionary<Direction, Direction>
    {
        { Direction.North, Direction.South },
        { Direction.South, Direction.North },
        { Direction.East, Direction.West },
        { Direction.West, Direction.East },
    };

    public Direction direction;
    public Type type;
    public int roomNumber;
    public float position;
}
