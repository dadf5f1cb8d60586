/*
 * Button subclass that logs each pointer event to the console after running the base CustomButton
 * handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TEMPCustomButton : CustomButton
{
    #region Pointer Interfaces

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        Debug.Log("DOWN");
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        Debug.Log("ENTER");
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        // On exit, the pointer's current raycast hit is checked: if it is still this button, the
        // exit is logged as UP, otherwise as EXIT.
        if (eventData.pointerCurrentRaycast.gameObject == gameObject)
        {
                Debug.Log("UP");
        }
        else
        {
            Debug.Log("EXIT");
        }   
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        Debug.Log("UP");
    }

    #endregion
}
