using UnityEngine;
using UnityEngine.EventSystems;

public enum CustomButtonState
{
    none,
    pressed
}

/// <summary>
/// Base of the hold buttons: customButtonState is pressed from pointer down until pointer up.
/// </summary>
public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public CustomButtonState customButtonState;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        customButtonState = CustomButtonState.pressed;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        customButtonState = CustomButtonState.none;
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
    }
}
