// Small makers for the host's scene builders: objects, blank placeholders (no art), UI elements.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A prefab: an object that is an asset, kept out of every scene.</summary>
    public static GameObject Prefab(string name) { return Engine.MakeAsset(new GameObject(name)); }

    public static Sprite Blank(string name) { return new Sprite { name = name }; }

    public static AudioClip Silence(string name, float seconds = 3f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

    /// <summary>A UI element: its rect is w x h around (x, y) in its parent's space.</summary>
    public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        RectTransform rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.localPosition = new Vector3(x, y, 0);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>A screen-space canvas covering the screen.</summary>
    public static Canvas Canvas(string name, Transform parent, bool enabled)
    {
        RectTransform rt = UI(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        if (parent != null) rt.SetParent(parent, true);
        Canvas canvas = rt.gameObject.AddComponent<Canvas>();
        canvas.enabled = enabled;
        return canvas;
    }

    public static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, float w = 200, float h = 50)
    {
        Text t = UI(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        Image image = UI(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        image.sprite = Blank(name);
        return image;
    }

    /// <summary>A button with an image and a child label "Text"; the clicks go to the listeners in order.</summary>
    public static Button Button(string name, Transform parent, string label, float x, float y, params UnityAction[] onClick)
    {
        Image image = Image(name, parent, x, y, 200, 80);
        Button button = image.gameObject.AddComponent<Button>();
        Label("Text", image.transform, label, 0, 0, 200, 80);
        foreach (UnityAction a in onClick) button.onClick.AddListener(a);
        return button;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>An image that catches no touches (decoration, bars, icons).</summary>
    public static Image Picture(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        Image image = Image(name, parent, x, y, w, h);
        image.raycastTarget = false;
        return image;
    }

    /// <summary>A UI prefab: a rect w x h that is an asset, kept out of every scene.</summary>
    public static RectTransform UIPrefab(string name, float w = 600, float h = 200)
    {
        RectTransform rt = UI(name, null, 0, 0, w, h);
        Engine.MakeAsset(rt.gameObject);
        return rt;
    }

    /// <summary>Sets a field as the editor's inspector does, private [SerializeField] ones included.</summary>
    public static void Field(object target, string name, object value)
    {
        System.Reflection.FieldInfo f = target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        if (f == null) throw new ArgumentException(target.GetType().Name + " has no field " + name);
        f.SetValue(target, value);
    }
}
