/*
 * Unity component with empty Start and Update, so it does nothing each frame.
 */
using UnityEngine;
using DG.Tweening;


public class UIUtils : MonoBehaviour {

    void Start() {

    }


    void Update() {

    }
}
