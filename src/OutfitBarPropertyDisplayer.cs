/*
 * Shows a float as a horizontal bar by resizing propertyValueRect's width relative to the width it
 * had when first set, while keeping its height. Initialize runs lazily on the first
 * SetPropertyValue to capture that full width.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitBarPropertyDisplayer : OutfitPropertyDisplayer
{
    public string propertyName;
    public float value;
    public int separationsAmount;
    public RectTransform propertyValueRect;
    public Vector3 startSizeDelta;
    public FloatPropertyDrawerMode mode;
    public enum FloatPropertyDrawerMode
    {
        percistent, integer
    }

    bool initialized;

    public void Initialize()
    {
        startSizeDelta = propertyValueRect.sizeDelta;
        initialized = true;
    }

    public override string PropertyName()
    {
        return propertyName;
    }

    public override void ShowProperty(bool show)
    {
        propertyValueRect.GetComponent<Image>().enabled = !show;
    }

    public override void SetPropertyValue(float _value)
    {
        if (!initialized)
        {
            Initialize();
        }

        value = _value;
        if (mode == FloatPropertyDrawerMode.percistent)
        {
            // Values outside 0..1 are clamped, so the bar never grows past its starting width.
            Vector2 targetSize = startSizeDelta * Mathf.Clamp01(value);
            targetSize.y = propertyValueRect.sizeDelta.y;
            propertyValueRect.sizeDelta = targetSize;
        }
        else if (mode == FloatPropertyDrawerMode.integer)
        {
            // Snaps to the nearest of separationsAmount steps: value 0.37 with 5 steps gives 0.37
            // / 0.2 = 1.85, rounded to 2, so the bar is 2 / 5 = 0.4 of full width.
            Vector2 targetSize = startSizeDelta * Mathf.Clamp01(Mathf.RoundToInt(value / (1f / separationsAmount)) / (float)separationsAmount);
            targetSize.y = propertyValueRect.sizeDelta.y;
            propertyValueRect.sizeDelta = targetSize;
        }
    }
}
