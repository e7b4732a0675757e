using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers that keep each scene object to a line or two: objects, components with their
/// serialized fields, UI pieces, and blank placeholders for the missing art and sound.
/// </summary>
public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    // Adds a component and fills its serialized fields from the properties of an anonymous object.
    public static T Add<T>(GameObject go, object fields = null) where T : Component
    {
        T component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    public static T Set<T>(T target, object fields)
    {
        if (fields == null) return target;
        foreach (var p in fields.GetType().GetProperties()) Host.SetField(target, p.Name, p.GetValue(fields));
        return target;
    }

    public static Text Text(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Obj(name, parent, active: active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null, bool active = true)
    {
        Image image = Obj(name, parent, active: active).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    // A button wired to a script's public method, as a scene wires it.
    public static Button Button(string name, Transform parent, Action onClick, string label = null, bool active = true)
    {
        Image image = Image(name, parent, null, active);
        Button button = image.gameObject.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        if (label != null) Text(name + " Label", image.transform, label);
        return button;
    }

    public static GameObject Prefab(GameObject go)
    {
        return Host.MakePrefab(go);
    }

    // Blank placeholders for the missing art and sound.
    public static Sprite Sprite(string name, int width = 16, int height = 16)
    {
        Texture2D texture = new Texture2D(width, height) { name = name };
        return UnityEngine.Sprite.Create(texture, new Rect(0, 0, width, height), Vector2.zero);
    }

    public static AudioClip Clip(string name, float seconds = 0.5f)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static Material Mat(string name, bool tinted = false)
    {
        Material material = new Material(name);
        if (tinted) material.SetColor("_TintColor", Color.white);
        return material;
    }
}
