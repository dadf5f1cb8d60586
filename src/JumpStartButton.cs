/*
 * Hold-to-charge jump button. While it is held, a sine-shaped charge cycles between 0 and 1,
 * driving the fill image and the player's direction arrow, which is kept at the spine0 limb. On
 * release it sends a jump event with the arrow's direction and uses the charge as force. It fires
 * once, and LevelReset rearms it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class JumpStartButton : CustomButton
{    
    public JumpDirectionArrow jumpDirectionArrow;

    public Image progressImage;


    /// <summary>
    /// Phase starts at -90 degrees, so sin is -1 and getProgress starts at 0.
    /// </summary>
    [HideInInspector] private float jumpProgress = -90 * Mathf.Deg2Rad;
    public float progressRaiseSpeed = 10f;

    [HideInInspector] public JumpStartButtonState jumpStartButtonState;

    public enum JumpStartButtonState
    {
        none,
        pressed,
        released
    }

    public float getProgress
    {
        // Maps the phase into 0..1. At progressRaiseSpeed 10, a full 0-1-0 cycle takes 2π/10,
        // about 0.63 s of holding, so the charge wraps around instead of stopping at full.
        get { return 0.5f * (Mathf.Sin(jumpProgress) + 1); }
    }

    public void Initialize()
    {
        // Replaces any inspector reference with the player's arrow; the press, update and release
        // paths all use it.
        jumpDirectionArrow = GameControllerBase.instance.stickmanPlayer.jumpDirectionArrow;
    }
    
    public void LevelReset()
    {
        jumpStartButtonState = JumpStartButtonState.none;
        progressImage.fillAmount = 0;
        jumpProgress = -90 * Mathf.Deg2Rad;
    }

    void Update()
    {
        // Charges only while this button's own state and the base CustomButton state both report
        // pressed.
        if (jumpStartButtonState == JumpStartButtonState.pressed && customButtonState == CustomButtonState.pressed)
        {           
            jumpProgress += progressRaiseSpeed * Time.deltaTime;
            jumpDirectionArrow.SetDirectionProgress(getProgress);
            jumpDirectionArrow.SetArrowPosition(StickmanSkeletonUtils
                .GetSkeletonLimb(GameControllerBase.instance.stickmanPlayer.physicsAnimationController
                    .animationController.animationLimbs, "spine0").GetLimbTransform().position);
            
            progressImage.fillAmount = getProgress;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // Only the first press after a reset starts charging; later presses do nothing until
        // LevelReset sets the state back to none.
        if (jumpStartButtonState == JumpStartButtonState.none)
        {          
            jumpStartButtonState = JumpStartButtonState.pressed;
            jumpDirectionArrow.gameObject.SetActive(true);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (jumpStartButtonState == JumpStartButtonState.pressed)
        {
            jumpStartButtonState = JumpStartButtonState.released;
            OnJumpRelease();
        }
    }

    void OnJumpRelease()
    {
        Quaternion angleQuaternion = jumpDirectionArrow.GetProgressArrowRotation();
        // The arrow's rotation applied to +X gives the jump direction.
        Vector3 direction = angleQuaternion * Vector3.right;  
        direction = direction.normalized;
        
        jumpDirectionArrow.gameObject.SetActive(false);

        InputManager.instance.TriggerJumpInputEvent(new JumpEventParams
        {
            jumpDirection = direction,
            jumpForce = getProgress
        });
    }
}
