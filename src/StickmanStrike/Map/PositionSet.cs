/*
 * Marks a team's spawn slots; Size counts the set's child transforms, and Map compares that count
 * with the team sizes.
 */
using UnityEngine;

namespace StickmanStrike.Map
{
    public class PositionSet : MonoBehaviour
    {
        public StickmanStrike.Player.Team Side;
        public Transform[] Positions;

        public int Size => transform.childCount;
    }
}
