/*
 * Shows one named numeric property as a text value next to an icon, implementing the displayer
 * base class, with values formatted to two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitTextPropertyDisplayer : OutfitPropertyDisplayer {

    public string propertyName;

    public Text propertyValueText;
    public Image propertyIcon;




    public override string PropertyName() {
        return propertyName;
    }

    public override void ShowProperty(bool show) {
        propertyValueText.enabled = !show;
        propertyIcon.enabled = !show;
    }

    public override void SetPropertyValue(float value) {
        // F2 rounds to two decimals, for example 3.14159 becomes "3.14", using the current
        // culture's decimal separator.
        propertyValueText.text = value.ToString("F2");
    }

}
