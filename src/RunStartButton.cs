/*
 * Hold-to-charge run button. The charge follows the same sine cycle as the jump button, filling
 * the image while the button is held. On release it sends a run start event whose force is the
 * charge. It fires once until LevelReset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RunStartButton : CustomButton
{
    public Image fillImage;

    /// <summary>
    /// The extra 0.5 rad offset makes the charge start near 0.06, that is 0.5 × (1 − cos 0.5),
    /// rather than at 0.
    /// </summary>
    [HideInInspector] private float runProgress = -90 * Mathf.Deg2Rad + 0.5f;
    public float progressRaiseSpeed = 10f;

    public RunStartButtonState runStartButtonState;


    public enum RunStartButtonState
    {
        none,
        pressed,
        released
    }

    public float getProgress
    {
        get { return 0.5f * (Mathf.Sin(runProgress) + 1); }
    }

        

    public void LevelReset()
    {
        runStartButtonState = RunStartButtonState.none;
        fillImage.fillAmount = 0;
        // The fill shows 0 until the next charging Update, even though getProgress already reads
        // about 0.06.
        runProgress = -90 * Mathf.Deg2Rad + 0.5f;
    }

    void Update()
    {
        if (runStartButtonState == RunStartButtonState.pressed && customButtonState == CustomButtonState.pressed)
        {
            runProgress += progressRaiseSpeed * Time.deltaTime;
            fillImage.fillAmount = getProgress;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (runStartButtonState == RunStartButtonState.none)
        {
            runStartButtonState = RunStartButtonState.pressed;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (runStartButtonState == RunStartButtonState.pressed)
        {
            runStartButtonState = RunStartButtonState.released;
            OnRunRelease();
        }
    }

    void OnRunRelease()
    {
        InputManager.instance.TriggerRunStartInputEvent(new RunStartEventParams
        {
            runForce = getProgress
        });
    }
}
