/*
 * Component that holds a round's current state, from Init through Over, with no logic of its own.
 */
using UnityEngine;

namespace Assets.Scripts.StickmanStrike
{
    public class Round : MonoBehaviour
    {
        public enum State
        {
            Init,
            Start,
            Play,
            Over
        }

        public State state;
    }
}
