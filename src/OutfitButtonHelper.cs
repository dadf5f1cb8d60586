/*
 * Gives each OutfitItemButton under buttonsRoot the first active Text found in itself or its
 * children as its price label.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitButtonHelper : MonoBehaviour
{
    public GameObject buttonsRoot;

    public void SetButtonsTextPrice()
    {
        var allButtons = buttonsRoot.GetComponentsInChildren<OutfitItemButton>();

        foreach (var b in allButtons)
            b.itemPriceText = b.GetComponentInChildren<Text>();
    }
}
