/*
 * A press-and-hold button whose isPressed flag other code can poll each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InGameRotationButton : CustomButton
{
    [SerializeField] public int direction;
    [SerializeField] public bool isPressed = false;

    /// <summary>
    /// The flag is set when the pointer goes down or enters, and cleared when it is released or
    /// leaves. This means sliding off the button ends the hold.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        isPressed = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        isPressed = false;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        isPressed = false;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        isPressed = true;
    }
}
