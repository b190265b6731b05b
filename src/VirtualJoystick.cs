/*
 * Turns presses and drags on a UI image into a snapped direction for the Player-tagged
 * PlayerController, as movement or as attack input depending on isRightJoystick. Pointer down
 * feeds OnDrag and raises a flag, and pointer up clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public bool isRightJoystick;

    private Image bgImage;
    private Image joystickImg;

    private PlayerController pController;

    private Vector3 inputVector;

    private void Start()
    {
        bgImage = GetComponent<Image>();
        // Requires the knob image as the first child and a Player-tagged object that has a
        // PlayerController.
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        pController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos;
        // Example with a 200 by 200 background and a local point of (50, 100) from its pivot:
        // dividing gives (0.25, 0.5), so inputVector is (0.25, 0, 0.75), with magnitude about 0.79
        // and no clamping.
        if(RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImage.rectTransform, eventData.position, eventData.pressEventCamera, out pos))
        {
            pos.x = (pos.x / bgImage.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgImage.rectTransform.sizeDelta.y);

            inputVector = new Vector3(pos.x * 2 - 0.25f, 0, pos.y * 2 - 0.25f);

            // Longer vectors are cut to length 1, so diagonal drags stay within the unit circle.
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;

            // The knob follows only the horizontal axis: with x at 0.25 and a width of 200, it
            // sits 20 units right of its anchor.
            joystickImg.rectTransform.anchoredPosition = new Vector3(inputVector.x * (bgImage.rectTransform.sizeDelta.x / 2.5f), 0);


            if (!isRightJoystick)
            {
                // Rounding snaps each axis to -1, 0 or 1, so small drags under 0.5 read as no
                // input.
                pController.InputMobileVectorMove = new Vector2(Mathf.RoundToInt(inputVector.x), Mathf.RoundToInt(inputVector.z));
            }
            else
            {
                pController.InputMobileVectorAttack = new Vector2(Mathf.RoundToInt(inputVector.x), Mathf.RoundToInt(inputVector.z));
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Running OnDrag first sends input on the press itself, before any drag.
        OnDrag(eventData);

        if (!isRightJoystick)
        {
            pController.isMobileInput = true;
            
        }
        else
        {
            pController.isAttackMobile = true;
           
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        inputVector = Vector3.zero;
        joystickImg.rectTransform.anchoredPosition = Vector3.zero;

        if (!isRightJoystick)
        {
            pController.isMobileInput = false;
        }
        else
        {
            pController.isAttackMobile = false;
        }
    }
}
