using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Registers the scenes with the host and makes their objects: the scenes are built in code as the
/// editor's scene files would hold them. Sprites are blank placeholders named after what they show.
/// </summary>
public static class SceneBuilder
{
    private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public static void Register()
    {
        Host.RegisterScene("TitleScreen", TitleScreen.Build);
        Host.RegisterScene("Game", GameScene.Build);
    }

    public static Sprite GetSprite(string name)
    {
        if (!sprites.ContainsKey(name))
            sprites[name] = new Sprite { name = name };
        return sprites[name];
    }

    public static GameObject Create(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Create(name, parent, active).AddComponent<T>();
    }

    public static Text AddText(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image AddImage(string name, Transform parent, string sprite, bool active = true)
    {
        Image image = Add<Image>(name, parent, active);
        image.sprite = sprite == null ? null : GetSprite(sprite);
        return image;
    }

    // A button labelled by its own Text, calling onClick as a listener set in the editor.
    public static Button AddButton(string name, Transform parent, string label, UnityAction onClick, bool active = true)
    {
        Button button = Add<Button>(name, parent, active);
        button.gameObject.AddComponent<Text>().text = label;
        if (onClick != null)
            button.onClick.AddPersistentListener(onClick);
        return button;
    }
}
