/*
 * Animates a bar's width toward a target fraction of its starting width, or sets it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHealthbar : MonoBehaviour
{
    public float smoothTime = 0.3f;
    public float value = 1.0f;
    public float targetValue = 1.0f;

    public float percistence = 0.01f;
    public RectTransform healthbarStrip;

    private float smoothDamp;

    private Vector2 startSizeDelta;

    private bool calculate;

    void Awake()
    {
        startSizeDelta = healthbarStrip.sizeDelta;
    }

    /// <summary>
    /// Each frame, SmoothDamp moves value toward targetValue and stops once they are within
    /// percistence. For example, going to 0, the bar halts just under 0.01 with the image already
    /// hidden.
    /// </summary>
    void Update()
    {
        if (calculate)
        {
            if (Mathf.Abs(targetValue - value) < percistence)
            {
                calculate = false;
            }
            else
            {
                value = Mathf.SmoothDamp(value, targetValue, ref smoothDamp, smoothTime);
                healthbarStrip.sizeDelta = new Vector2(startSizeDelta.x * value, startSizeDelta.y);
                // Below 0.01 the strip image is hidden, and shown again once the value climbs back.
                healthbarStrip.GetComponent<Image>().enabled = value >= 0.01f;
            }
        }
    }

    /// <summary>
    /// Not clamped and leaves targetValue unchanged; an animation already running is cancelled.
    /// </summary>
    public void SetValueHard(float _value)
    {
        calculate = false;
        value = _value;
        healthbarStrip.sizeDelta = new Vector2(startSizeDelta.x * value, startSizeDelta.y);
        healthbarStrip.GetComponent<Image>().enabled = value >= 0.01f;
    }

    public void SetValue(float _value)
    {
        // The target is clamped to 0–1, so 1.5 animates to full width.
        targetValue = Mathf.Clamp01(_value);
        calculate = true;
    }
}
