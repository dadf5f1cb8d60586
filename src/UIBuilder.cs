using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes' UI objects: nodes with a RectTransform, images, texts and buttons.
/// Positions are canvas units from the lower left corner of a 1920x1080 canvas.
/// </summary>
public static class UIBuilder
{
    public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        RectTransform rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        go.AddComponent<CanvasRenderer>();
        return go;
    }

    /// <summary>
    /// A node that starts hidden, as the scene's closed screens and panels do.
    /// </summary>
    public static GameObject Hidden(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = Node(name, parent, x, y);
        go.SetActive(false);
        return go;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        return Node(name, parent, x, y, w, h).AddComponent<Image>();
    }

    public static Text Text(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        Text t = Node(name, parent, x, y, 300, 60).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, string label, UnityAction onClick, float x = 0, float y = 0)
    {
        GameObject go = Node(name, parent, x, y, 200, 80);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        if (label != null) Text("Label", go.transform, label);
        return b;
    }

    /// <summary>
    /// A pointer-driven button: an Image with a handler component T.
    /// </summary>
    public static T Custom<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        GameObject go = Node(name, parent, x, y);
        go.AddComponent<Image>();
        return go.AddComponent<T>();
    }

    public static Sprite Sprite(string name)
    {
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }
}
