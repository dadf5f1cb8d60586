/*
 * Draggable stunt card in the shop: a press starts a drag either from the list (to cell) or from a
 * cell it already occupies (from cell), Update eases the button toward the pointer every frame,
 * and on release control passes back to the manager, which resolves the drop. Return movements run
 * as one coroutine tracked in motionCoroutine, and freezePositionTracking lets other code pause
 * the pointer following. The lock overlay and the stunt image colour mirror the locked, unlocked
 * and equipped states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopStuntButton : CustomButton {

    public StuntShopManager manager;
    public float dragSpeed = 10;
    public float returnToPositionSpeed = 50;

    protected StuntButtonState buttonState;

    public Image stuntImage;
    public StuntDragState dragState;
    public RectTransform buttonDragRoot;
    public string stuntName = "none";

    public AnimationCurve returnToPositionMotionCurve;

    public StuntButtonStatesColors statesColor;

    public Image lockImage;
    public Image notificationImage;

    // for anchored position instead of transform position
    private bool startAnchoredPositionInitialized;
    /// <summary>
    /// Anchored position captured by InitializeOnStart; ReturnToStartPosition moves the button back
    /// here.
    /// </summary>
    private Vector2 startAnchoredPosition;

    /// <summary>
    /// Target used by ReturnToCellPosition and InstantlyReturnToCellPosition.
    /// </summary>
    public Vector2 startCellPosition;
    /// <summary>
    /// Pointer position minus the button position at grab time; it is subtracted while following so
    /// the grabbed point stays under the pointer instead of the pivot jumping to it.
    /// </summary>
    private Vector2 dragStartOffset;

    /// <summary>
    /// Non-null while a return animation runs; the return methods use it to choose between starting
    /// a new motion and snapping.
    /// </summary>
    public Coroutine motionCoroutine;
    [HideInInspector]
    public bool freezePositionTracking;




    // initializing anchored start position
    public void InitializeOnStart() {
        // The flag keeps later calls from overwriting the first captured position, for example
        // after the button has been dragged elsewhere.
        if (!startAnchoredPositionInitialized) {
            startAnchoredPosition = buttonDragRoot.anchoredPosition;
            startAnchoredPositionInitialized = true;
        }
    }

    // set state of button
    public void SetButtonState(StuntButtonState state) {
        buttonState = state;
        switch(state) {
            case StuntButtonState.locked:
                SetLocked();
                break;
            case StuntButtonState.unlocked:
                SetUnlocked();
                break;
            case StuntButtonState.equiped:
                SetEquiped();
                break;
        }
    }

    

    public void SetEquiped() {
        lockImage.gameObject.SetActive(false);
        stuntImage.color = statesColor.equipedColor;
    }

    public void SetUnlocked() {
        lockImage.gameObject.SetActive(false);
        stuntImage.color = statesColor.unlockedColor;
    }

    public void SetLocked() {
        lockImage.gameObject.SetActive(true);
        stuntImage.color = statesColor.lockedColor;
    }

    public void ReturnToStartPosition() {
        // The first call starts an animated return; a call while one is running stops it and snaps
        // straight to the start position instead.
        if (motionCoroutine == null) {
            motionCoroutine = StartCoroutine(returnToStartPosition(buttonDragRoot, buttonDragRoot.anchoredPosition, startAnchoredPosition, returnToPositionSpeed, returnToPositionMotionCurve));
        }
        else {
            StopCoroutine(motionCoroutine);
            motionCoroutine = null;
            buttonDragRoot.anchoredPosition = startAnchoredPosition;
        }
    }

    private IEnumerator returnToStartPosition(RectTransform target, Vector2 startPosition, Vector2 endPosition, float returnSpeed, AnimationCurve motionCurve) {
        // Progress x rises from 0 at returnSpeed divided by the distance per second, so it reaches
        // 1 after distance / returnSpeed seconds: 200 units at speed 50 take 4 s. The curve
        // reshapes progress before the Lerp.
        yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0,
            x => x < 1,
            x => x = x + (Time.deltaTime / Vector2.Distance(startPosition, endPosition)) * returnSpeed,
            x => {
                target.anchoredPosition = Vector2.Lerp(startPosition, endPosition, motionCurve.Evaluate(x));
            });
        // Sets the exact end position after the loop, then clears the handle so the next return
        // call animates again.
        target.anchoredPosition = endPosition;
        motionCoroutine = null;
    }

    /// <summary>
    /// Same toggle as ReturnToStartPosition but aimed at startCellPosition; it shares
    /// motionCoroutine, so calling it during a return to start cancels that motion and snaps the
    /// button to the cell.
    /// </summary>
    public void ReturnToCellPosition() {
        if (motionCoroutine == null) {
            motionCoroutine = StartCoroutine(returnToStartPosition(buttonDragRoot, buttonDragRoot.anchoredPosition, startCellPosition, returnToPositionSpeed, returnToPositionMotionCurve));
        }
        else {
            StopCoroutine(motionCoroutine);
            motionCoroutine = null;
            buttonDragRoot.anchoredPosition = startCellPosition;
        }
    }

    public void InstantlyReturnToCellPosition() {
        buttonDragRoot.anchoredPosition = startCellPosition;
    }

    public void ActivateNotification(bool activate) {
        notificationImage.gameObject.SetActive(activate);
    }

    private void Update() {
        // While dragging, each frame closes a Time.deltaTime * dragSpeed fraction of the gap to
        // the pointer (about 0.17 at 60 fps with speed 10), so the button trails the pointer
        // smoothly.
        if (dragState == StuntDragState.is_dragging_to_cell) {
            if (!freezePositionTracking) {
                buttonDragRoot.anchoredPosition = Vector2.Lerp(buttonDragRoot.anchoredPosition, (SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition)) - dragStartOffset, Time.deltaTime * dragSpeed);
                // Release is either a mouse-up or the first touch ending or being cancelled; the
                // manager then resolves the drop.
                if(CheckTouchUp() || Input.GetMouseButtonUp(0)) {
                    if (dragState == StuntDragState.is_dragging_to_cell) {
                        manager.EndDragStuntButton(this);
                    }
                }
            }
        }
        else if(dragState == StuntDragState.is_dragging_from_cell) {
            if (!freezePositionTracking) {
                buttonDragRoot.anchoredPosition = Vector2.Lerp(buttonDragRoot.anchoredPosition, (SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition)) - dragStartOffset, Time.deltaTime * dragSpeed);
                if (Input.GetMouseButtonUp(0) || CheckTouchUp()) {
                    if (dragState == StuntDragState.is_dragging_from_cell) {
                        // Raycast targets are switched back on before the manager handles a drop
                        // from a cell.
                        EnableRaycastTargets(true);
                        manager.EndDragStuntButtonFromCell(this);
                    }
                }
            }
        }
    }

    private bool CheckTouchUp() {
        // Only the first touch is checked.
        if(Input.touchCount > 0) {
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled) {
                return true;
            }
        }
        return false;
    }
    
    public void StartDragSettedToCell() {
        // The offset is taken before the state change, so the first Update frame keeps the grab
        // point under the pointer.
        dragStartOffset = SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition) - buttonDragRoot.anchoredPosition;
        EnableRaycastTargets(false);
        dragState = StuntDragState.is_dragging_from_cell;
        manager.SetDragedStuntButtonFromCell(this);
    }

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerDown(eventData);

        // A fresh press starts a drag only if the manager allows it, a button already in a cell
        // starts the from-cell drag, and a press in any other state only refreshes the info.
        if (dragState == StuntDragState.none) {
            if (manager.CanBeDragged(this)) {
                dragStartOffset = SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition) - buttonDragRoot.anchoredPosition;
                // Raycasts are turned off on the child graphics so the dragged button stops taking
                // pointer hits while it follows the pointer.
                EnableRaycastTargets(false);
                dragState = StuntDragState.is_dragging_to_cell;
                manager.SetDragedStuntButton(this);
            }
            else {
                DragActionRejection();
            }
        }
        else if (dragState == StuntDragState.seted_to_cell) {
            StartDragSettedToCell();
        }
        // Runs on every press, rejected ones included.
        manager.UpdateStuntInfo(stuntName);
    }

    public void DragActionRejection() {
    }

    public void EnableRaycastTargets(bool enable) {
        // Only active child graphics are affected, because this overload skips inactive objects.
        var images = GetComponentsInChildren<Graphic>();
        foreach (var image in images) {
            image.raycastTarget = enable;
        }
    }

}
