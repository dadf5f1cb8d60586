// Stand-in for Unity's UI: graphics, images, texts, buttons and the canvas renderer's alpha; nothing is drawn.
using System;
using System.Collections;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        [field: NonSerialized] public float alpha { get; private set; } = 1f;
        public float GetAlpha() => alpha;
        public void SetAlpha(float alpha) => this.alpha = alpha;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        [NonSerialized] Coroutine fade;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public RectTransform rectTransform => transform as RectTransform;

        void Awake() { _ = canvasRenderer; }

        /// <summary>Tweens the CanvasRenderer alpha to alpha over duration (real time when ignoreTimeScale); at once when inactive.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null) StopCoroutine(fade);
            fade = null;
            if (duration <= 0 || !gameObject.activeInHierarchy) canvasRenderer.SetAlpha(alpha);
            else fade = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            for (float t = 0; t < duration;)
            {
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
                yield return null;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>
    /// In this stub Button derives straight from MonoBehaviour and only holds onClick, unlike
    /// Unity, where it derives from Selectable and so also has states such as interactable.
    /// </summary>
    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
