/*
 * Moves a world-space bar with its target and scales the bar's width by a value from 0 to 1.
 * SetValue clamps the target value, and Update then eases toward it with SmoothDamp until it is
 * within percistence. SetValueHard sets the width at once and stops easing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldHealthbar : MonoBehaviour
{
  [Header("Tracking")]
  public Transform followTarget;
  public Transform healthbarBackground;
  public Vector3 followOffset;

  [Header("Healthbar")]
  public Transform t;
  public float smoothTime = 0.3f;
  public float value = 1;
  public float targetValue = 1;
  public float percistence = .01f;

  public SpriteRenderer aboveSpriteRenderer;
  public SpriteRenderer belowSpriteRenderer;

  private float smoothDamp;
  private Vector3 startLocalScale;
  private bool calculate = false;

  private void Awake()
  {
    t = GetComponent<Transform>();
    startLocalScale = t.localScale;
  }

  private void Update()
  {
    if (calculate)
    {
      // Once the value is within the threshold, easing stops and the width stays at its last step.
      if (Mathf.Abs(targetValue - value) < percistence)
      {
        calculate = false;
      }
      else
      {
        value = Mathf.SmoothDamp(value, targetValue, ref smoothDamp, smoothTime);
        t.localScale = new Vector2(startLocalScale.x * value, startLocalScale.y);
      }
    }

    // Subtracting half the starting scale shifts the bar; for example, a scale of (2, 0.2, 1)
    // moves it by (-1, -0.1, -0.5) from the target plus followOffset.
    t.position = followTarget.position + followOffset - startLocalScale * 0.5f;
    healthbarBackground.position = t.position;
  }

  public void SetValueHard(float _value)
  {
    calculate = false;
    value = _value;
    t.localScale = new Vector2(startLocalScale.x * value, startLocalScale.y);
  }

  public void ShowHealthbar(bool show)
  {
    aboveSpriteRenderer.enabled = show;
    belowSpriteRenderer.enabled = show;
  }

  public void SetValue(float _value)
  {
    targetValue = Mathf.Clamp01(_value);
    calculate = true;
  }
}
