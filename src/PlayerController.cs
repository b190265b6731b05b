using UnityEngine;

/// <summary>
/// The input VirtualJoystick writes for the player.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public Vector2 InputMobileVectorMove;
    public Vector2 InputMobileVectorAttack;
    public bool isMobileInput;
    public bool isAttackMobile;
}
