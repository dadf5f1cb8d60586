/*
 * Colours a row of indicator images from an ability's per-level progress codes and shows its
 * price. Clicks are passed to AbilitiesCanvas with a direction, for the property named by
 * propertyName.
 */
using UnityEngine.UI;
using UnityEngine;

public class AbilityIndicator : AbilityPropertyDrawer
{
    public override void ShowProgress(int[] values)
    {
        for (int i = 0; i < indicators.Length; i++)
        {
            // Code 2 means used and 1 means unlocked; any other value means locked. values needs
            // at least as many entries as indicators.
            indicators[i].color = values[i] == 2 ? usedColor : (values[i] == 1 ? unlockedColor : lockedColor);
        }
    }
    
    public void HandleClick(int direction)
    {
        abilitiesCanvas.ClickProperty(abilitiesCanvas.GetAbilityProperty(propertyName), direction); 
    }

    public AbilitiesCanvas abilitiesCanvas;
    public string propertyName;
    public Text priceText;
    public Image[] indicators;
    public Color lockedColor;
    public Color unlockedColor;
    public Color usedColor;

    public override void SetPrice(string text)
    {
        priceText.text = text;
    }
}
