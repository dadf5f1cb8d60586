using UnityEngine;

/// <summary>
/// The run zone's aim arrow, pointing its right axis along the jump direction.
/// </summary>
public class RunJumpDirectionArrow : MonoBehaviour
{
    public void ActivateArrow(bool activate)
    {
        gameObject.SetActive(activate);
    }

    public void SetArrowPosition(Vector2 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public void SetArrowDirection(Vector2 direction)
    {
        transform.right = direction;
    }
}
