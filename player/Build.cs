// What the scene builders share: making objects, UI, buttons wired to a handler, prefabs, sprites.
using System;
using UnityEngine;
using UnityEngine.UI;

static class B
{
    /// <summary>A plain object under parent (or at the root).</summary>
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A plain object at a position.</summary>
    public static GameObject At(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>A UI object (it has a RectTransform) under parent.</summary>
    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A screen-space canvas with its raycaster.</summary>
    public static GameObject Canvas(string name, int sortingOrder = 0)
    {
        GameObject go = UI(name, null, typeof(Canvas), typeof(GraphicRaycaster));
        go.GetComponent<Canvas>().sortingOrder = sortingOrder;
        ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return go;
    }

    /// <summary>A button whose click calls method (with arg) on target, as a persistent call does.</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object arg = null)
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(Button));
        Button b = go.GetComponent<Button>();
        if (target != null) b.onClick.AddCall(target, method, arg);
        return b;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = UI(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null)
    {
        Image i = UI(name, parent, typeof(Image)).GetComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    /// <summary>An animator whose listed triggers or states lead to clips without events.</summary>
    public static Animator Anim(GameObject go, params string[] clips)
    {
        Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        foreach (string c in clips) a.AddClip(c);
        return a;
    }

    public static Sprite Spr(string name) { return Sprite.Placeholder(name); }

    /// <summary>A prefab: an object kept out of the scene, only cloned by Instantiate.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Engine.MakeAsset(new GameObject(name));
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>BlockClicks on its own canvas above the scene's, with a full-screen invisible target.</summary>
    public static BlockClicks BlockClicks()
    {
        GameObject c = Canvas("BlockClicks", 1000);
        GameObject target = UI("BlockAll", c.transform, typeof(RaycastTarget));
        ((RectTransform)target.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return c.AddComponent<BlockClicks>();
    }

    /// <summary>Sets a UI object's place (centre, relative to its parent) and size in screen pixels.</summary>
    public static GameObject Rect(GameObject go, float x, float y, float w, float h)
    {
        RectTransform rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return go;
    }
}
