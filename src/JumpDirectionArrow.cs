using UnityEngine;

/// <summary>
/// The aim of a jump from position: the charge turns the arrow from minAngle to maxAngle degrees.
/// </summary>
public class JumpDirectionArrow : MonoBehaviour
{
    public float minAngle = 10f;
    public float maxAngle = 80f;
    private float progress;

    public void SetDirectionProgress(float directionProgress)
    {
        progress = directionProgress;
        transform.rotation = GetProgressArrowRotation();
    }

    public void SetArrowPosition(Vector3 position)
    {
        transform.position = position;
    }

    public Quaternion GetProgressArrowRotation()
    {
        return Quaternion.Euler(0f, 0f, Mathf.Lerp(minAngle, maxAngle, progress));
    }
}
