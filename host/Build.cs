using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers for the scene builders: objects, placeholder sprites, texts, images and buttons
/// wired to the scripts' handlers (as a scene file wires them).
/// </summary>
public static class Build
{
    public class WiredButton
    {
        public Button Button;
        public MonoBehaviour Target;
        public string Method;
        public UnityEngine.Object Argument;
    }

    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static readonly List<WiredButton> wired = new List<WiredButton>();

    /// <summary>
    /// Buttons wired by the builders whose button still exists.
    /// </summary>
    public static IEnumerable<WiredButton> WiredButtons
    {
        get
        {
            wired.RemoveAll(w => w.Button == null);
            return wired.ToArray();
        }
    }

    public static void Reset() => wired.Clear();

    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Ui(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Prefab(string name) => EngineHost.CreatePrefab(name);

    public static void Layer(GameObject go, string layer)
    {
        int index = LayerMask.NameToLayer(layer);
        if (index < 0)
            throw new ArgumentException("unknown layer " + layer);
        go.layer = index;
    }

    public static Sprite Sprite(string name)
    {
        if (!sprites.TryGetValue(name, out var sprite))
            sprites[name] = sprite = UnityEngine.Sprite.Create(name);
        return sprite;
    }

    public static Text Text(Transform parent, string name, string text)
    {
        var label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Image(Transform parent, string name, string sprite)
    {
        var image = Ui(name, parent).AddComponent<Image>();
        image.sprite = sprite == null ? null : Sprite(sprite);
        return image;
    }

    /// <summary>
    /// A UI object with an Image and a Button whose click calls target's public method.
    /// </summary>
    public static Button Button(Transform parent, string name, MonoBehaviour target, string method, UnityEngine.Object argument = null)
    {
        var go = Ui(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        Wire(button, target, method, argument);
        return button;
    }

    /// <summary>
    /// Wires a click to target's public method; a method with one parameter gets argument's
    /// component of that type (or the argument itself when it already is one).
    /// </summary>
    public static void Wire(Button button, MonoBehaviour target, string method, UnityEngine.Object argument = null)
    {
        var info = FindMethod(target.GetType(), method);
        if (info == null)
            throw new ArgumentException(target.GetType().Name + " has no public method " + method);
        button.onClick.AddListener(() => info.Invoke(target, Arguments(info, argument)));
        wired.Add(new WiredButton { Button = button, Target = target, Method = method, Argument = argument });
    }

    public static MethodInfo FindMethod(Type type, string method)
    {
        foreach (var info in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            if (info.Name == method && info.GetParameters().Length <= 1)
                return info;
        return null;
    }

    /// <summary>
    /// The call's arguments: none, or the argument's component of the parameter's type.
    /// </summary>
    public static object[] Arguments(MethodInfo info, UnityEngine.Object argument)
    {
        var parameters = info.GetParameters();
        if (parameters.Length == 0)
            return null;
        var type = parameters[0].ParameterType;
        if (argument == null || type.IsInstanceOfType(argument))
            return new object[] { argument };
        var go = argument is Component c ? c.gameObject : argument as GameObject;
        if (go == null)
            throw new ArgumentException("no " + type.Name + " for " + info.Name);
        if (type == typeof(GameObject))
            return new object[] { go };
        var component = go.GetComponent(type);
        if (component == null)
            throw new ArgumentException(go.name + " has no " + type.Name);
        return new object[] { component };
    }
}
