// Stand-ins for two outside scripts the game names: EasingFunctions (the eased curves ScriptedAnimation
// steps through) and SimpleCCD (the 2D IK solver of the character rigs, which solves nothing here).
using UnityEngine;

public static class EasingFunctions
{
    public enum Ease
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad
    }

    public delegate float Function(float start, float end, float value);

    public static Function GetEasingFunction(Ease ease)
    {
        switch (ease)
        {
            case Ease.EaseInQuad:
                return (start, end, value) => start + (end - start) * value * value;
            case Ease.EaseOutQuad:
                return (start, end, value) => start + (end - start) * value * (2 - value);
            case Ease.EaseInOutQuad:
                return (start, end, value) => start + (end - start) *
                    (value < 0.5f ? 2 * value * value : 1 - 2 * (1 - value) * (1 - value));
            default:
                return (start, end, value) => start + (end - start) * value;
        }
    }
}

public class SimpleCCD : MonoBehaviour
{
    public Transform target;
    public bool isFlipped;
}
