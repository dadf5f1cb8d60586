/*
 * Fades this object's UI in or out through the shared UIFader, leaving the renderers in
 * fadeExceptions out of the fade.
 */
using UnityEngine;

public class SkinCanvasManager : MonoBehaviour {

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;
    




    public void FadeAlpha(bool inOrOut) {
        UIFader fader = SinglentonMonoBehaviour<UIFader>.instance;
        FadeSettings settings = new FadeSettings();
        settings.fadeGroupRoot = gameObject;
        // True fades from 0 to 1 and activates the root; false fades from 1 to 0 with activateRoot
        // false; both take 0.3 s.
        settings.startAlpha = inOrOut ? 0 : 1;
        settings.endAlpha = inOrOut ? 1 : 0;
        settings.fadeTime = inOrOut ? 0.3f : 0.3f;
        settings.fadeExceptions = fadeExceptions;
        settings.activateRoot = inOrOut;
        fader.Fade(settings);
    }

}
