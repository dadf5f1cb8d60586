/*
 * Hold-to-aim button for a jump angle. While it is held, progress sweeps back and forth across
 * 0..1, and angleChangeCurve shapes it into an angle between minAngle and maxAngle. On release
 * that angle goes to the run zone trigger, and the state then stays released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RunJumpDirectionButton : CustomButton
{
    public float minAngle = -30f;
    public float maxAngle = 70f;
    public float currentAngleProgress;
    public AnimationCurve angleChangeCurve;
    public float angle { get { return Mathf.Lerp(minAngle, maxAngle, angleChangeCurve.Evaluate(currentAngleProgress)); } }
    public float angleChangeSpeed = 7f;
    public Image fillImage;
    public RunStartButtonState runStartButtonState;


    public enum RunStartButtonState
    {
        none,
        pressed,
        released
    }

    void Start()
    {
        // Starts at the progress that 30 degrees would have on a linear scale; with the defaults,
        // (30 - -30) / (70 - -30) = 0.6.
        currentAngleProgress = (30 - minAngle) / (maxAngle - minAngle);
    }

    void Update()
    {
        if (runStartButtonState == RunStartButtonState.pressed && customButtonState == CustomButtonState.pressed)
        {   
            currentAngleProgress += angleChangeSpeed * Time.deltaTime;
            if (currentAngleProgress > 1)
            {
                // Leaving the range flips the speed's sign, and the clamp below pulls progress
                // back to the edge, giving a back-and-forth sweep. At speed 7, one full sweep
                // takes about 0.14 s.
                angleChangeSpeed *= -1;
            }
            else if (currentAngleProgress < 0)
            {
                angleChangeSpeed *= -1;
            }

            currentAngleProgress = Mathf.Clamp(currentAngleProgress, 0, 1);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // Only a press from the none state starts aiming, so the button works once.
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
            OnRelease();
        }
    }


    void OnRelease()
    {
        GameControllerBase.instance.runZoneTrigger.OnJumpDirectionChoose(angle);
    }


}
