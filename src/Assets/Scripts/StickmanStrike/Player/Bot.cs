/*
 * Player subclass for computer-controlled participants; it adds nothing to the base.
 */
namespace Assets.Scripts.StickmanStrike.Player
{
    public class Bot: global::StickmanStrike.Player.Player
    {
        
    }
}
