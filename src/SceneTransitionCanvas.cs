/*
 * Provides a lazily created overlay that survives scene loads and plays enable or disable
 * transition animations; LoadScene turns the transition on, waits sceneLoadingDelay and then
 * switches scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransitionCanvas : MonoBehaviour {

    public const float sceneLoadingDelay = 0.5f;

    private static SceneTransitionCanvas _instance;
    public Animator animator;
    bool enabled;




    public static SceneTransitionCanvas instance {
        get {
            // Created on first access from the Resources prefab and kept across scene loads; later
            // accesses reuse the same component.
            if (!_instance) {
                Transform instance = GameObject.Instantiate(Resources.Load<Transform>("UI/SceneTransitionCanvas"));
                DontDestroyOnLoad(instance.gameObject);
                _instance = instance.GetComponent<SceneTransitionCanvas>();
            }
            return _instance;
        }
    }

    public void EnableTransition() {
        enabled = true;
        animator.Play("transition-enable");
    }

    public void DisableTransition() {
        enabled = false;
        animator.Play("transition-disable");
    }

    public void LoadScene(string name) {
        StartCoroutine(loadScene(name));
    }

    IEnumerator loadScene(string name) {
        instance.EnableTransition();
        // Gives the enable animation half a second before SceneManager replaces the scene.
        yield return new WaitForSeconds(sceneLoadingDelay);
        SceneManager.LoadScene(name);
    }

}
