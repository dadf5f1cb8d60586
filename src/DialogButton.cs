/*
 * Serializable bundle of a dialog button's image, label and Button, set in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DialogButton
{
    public Image buttonImage;
    public Text buttonText;
    public Button buttonComponent;
}
