using UnityEngine;
using UnityEngine.UI;

public class UIHealthbar : MonoBehaviour
{
    public float smoothTime = 0.3f;
    public float value = 1.0f;
    public float targetValue = 1.0f;

    /// <summary>
    /// Smoothing stops once the value is within this distance of the target.
    /// </summary>
    public float percistence = 0.01f;
    public RectTransform healthbarStrip;

    private float smoothDamp;

    private Vector2 startSizeDelta;

    private bool calculate;

    void Awake()
    {
        startSizeDelta = healthbarStrip.sizeDelta;
    }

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
                // The smoothing time is multiplied by deltaTime, so it shrinks with frame time,
                // not a fixed 0.3 seconds.
                value = Mathf.SmoothDamp(value, targetValue, ref smoothDamp, smoothTime * Time.deltaTime);
                healthbarStrip.sizeDelta = new Vector2(startSizeDelta.x * value, startSizeDelta.y);
                // Below 0.01 the strip image is hidden; nothing here turns it back on.
                if (value < 0.01f)
                    healthbarStrip.GetComponent<Image>().enabled = false;
            }
        }
    }

    public void SetValueHard(float _value)
    {
        calculate = false;
        value = _value;
        healthbarStrip.sizeDelta = new Vector2(startSizeDelta.x * value, startSizeDelta.y);
    }

    public void SetValue(float _value)
    {
        // Clamped to 0..1, so overflowing damage or healing cannot push the strip past its bounds.
        targetValue = Mathf.Clamp01(_value);
        calculate = true;
    }
}
