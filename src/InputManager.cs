/*
 * Singleton that passes jump, run-start and run-jump input to delegates assigned by other code,
 * and converts positions between screen pixels and the canvas reference resolution. The
 * CanvasScaler and the pixel-to-canvas ratio are looked up on first use and cached, so later
 * screen size changes are not picked up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputManager : SinglentonMonoBehaviour<InputManager>
{
    public delegate void JumpInputEvent(JumpEventParams input);
    public JumpInputEvent OnJumpInputEvent;

    public delegate void RunStartInputEvent(RunStartEventParams runStartInputParams);
    public RunStartInputEvent OnRunStartInputEvent;

    public delegate void RunJumpInputEvent(JumpEventParams input);
    public RunJumpInputEvent OnRunJumpInputEvent;

    private CanvasScaler _defaultCanvasScaler;
    private CanvasScaler defaultCanvasScaler 
    { 
        get 
        { 
            if(_defaultCanvasScaler == null)
            {
                // Uses the first CanvasScaler found in the scene.
                _defaultCanvasScaler    = UnityEngine.Object.FindObjectOfType<CanvasScaler>();
                // The ratio is reference size divided by screen size; a 1080 reference width on a
                // 2160-pixel-wide screen gives 0.5.
                _canvasToScreenModifier = new Vector2(defaultCanvasScaler.referenceResolution.x / Screen.width, 
                    defaultCanvasScaler.referenceResolution.y / Screen.height);
            }
            return _defaultCanvasScaler;
        }
    }

    private Vector2 _canvasToScreenModifier;
    private Vector2 canvasToScreenModifier
    {
        get
        {
            if(_defaultCanvasScaler == null)
            {
                // Reading the property runs the lazy lookup that fills the ratio field.
                _ = defaultCanvasScaler;
            }
            return _canvasToScreenModifier;
        }
    }

    public bool PointerIsOverUIElement()
    {
        // Depends on an EventSystem in the scene through EventSystem.current.
        return EventSystem.current.IsPointerOverGameObject();
    }

    public void TriggerRunJumpInputEvent(JumpEventParams runJumpInput)
    {
        // The delegate is null with no subscribers; because the fields are public, any code can
        // also replace them outright.
        if (OnRunJumpInputEvent != null)
        {
            OnRunJumpInputEvent(runJumpInput);
        }
    }

    public void TriggerRunStartInputEvent(RunStartEventParams runStartInputParams)
    {
        if(OnRunStartInputEvent != null)
        {
            OnRunStartInputEvent(runStartInputParams);
        }
    }

    public void TriggerJumpInputEvent(JumpEventParams jumpInput)
    {
        if (OnJumpInputEvent != null)
        {
            OnJumpInputEvent(jumpInput);
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public Vector2 GetCanvasPositionFromScreenPosition(Vector2 screenPos)
    {
        // Screen X 1000 with a ratio of 0.5 gives canvas X 500; the inverse method below divides
        // by the same ratio.
        return new Vector2(screenPos.x * canvasToScreenModifier.x, screenPos.y * canvasToScreenModifier.y);
    }

    public Vector2 GetScreenPositionFromCanvasPosition(Vector2 canvasPosition)
    {
        return new Vector2( canvasPosition.x / canvasToScreenModifier.x, canvasPosition.y / canvasToScreenModifier.y);
    }
}
