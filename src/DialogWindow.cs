/*
 * Dialog layout kinds, per-button text, colour and click action, and a static DialogWindow
 * instance reference.
 */
using UnityEngine;
using UnityEngine.UI;

public enum DialogType
{
    dt_single,
    dt_double
}

public struct DialogButtonSettings
{
    public string buttonText;
    public Color buttonColor;
    public System.Action action;
}

public class DialogWindow : MonoBehaviour
{
    public static DialogWindow instance;
}
