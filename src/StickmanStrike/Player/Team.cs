/*
 * Two named values, Left and Right, for telling sides apart.
 */
namespace StickmanStrike.Player
{
    public enum Team
    {
        Left,
        Right,
    }
}
