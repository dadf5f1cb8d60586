/*
 * Holds one fade's settings: root object, alpha range, duration and excluded canvas renderers.
 */
using UnityEngine;
using DG.Tweening;


public class FadeSettings {

    public GameObject fadeGroupRoot;

    public float startAlpha;


    public float endAlpha;


    public float fadeTime;


    public CanvasRenderer[] fadeExceptions;


    public bool activateRoot;
}
