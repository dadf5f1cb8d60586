/*
 * Creates uGUI objects in code, all through Node. Node makes a RectTransform child of parent with
 * both anchors at its lower left corner, size w by h and a CanvasRenderer. Because the pivot stays
 * at its default centre, x and y place the node's centre. The other helpers add an Image, Text or
 * Button on top of a Node.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Nodes are anchored at their parent's lower left corner: in a full-screen panel, positions are 1920x1080 canvas units.
public static class UIBuilder
{
    public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        RectTransform rt = (RectTransform)go.transform;
        rt.SetParent(parent, false);
        rt.anchorMin = rt.anchorMax = Vector2.zero;
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        go.AddComponent<CanvasRenderer>();
        return go;
    }

    public static GameObject Panel(string name, Transform parent, bool hidden = false)
    {
        // Centre (960, 540) and size 1920x1080 exactly cover a parent of 1920x1080 units; a hidden
        // panel starts inactive.
        GameObject go = Node(name, parent, 960, 540, 1920, 1080);
        go.SetActive(!hidden);
        return go;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0)
    {
        return Node(name, parent, x, y).AddComponent<Image>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Node(name, parent, 0, 0, 300, 60).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
    {
        // The button is 200x80 with an Image on the same object; a null onClick adds no listener.
        GameObject go = Node(name, parent, x, y, 200, 80);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    // A pointer-driven button: an Image with the handler component T.
    public static T Custom<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        return Image(name, parent, x, y).gameObject.AddComponent<T>();
    }

    public static Sprite Sprite(string name)
    {
        // Each call makes a new 1x1 texture, with the pivot at the sprite's centre.
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }
}
