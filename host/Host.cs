/*
 * Turns typed text commands into engine input and scene calls. Start clears the buttons Build has
 * recorded, resets the engine, subscribes a handler that sets sceneLoaded on every scene load,
 * registers the scene builders, loads Start and runs three frame times. Execute clears
 * sceneLoaded, has Run parse and dispatch one command, and then steps single frames while a load
 * happened. Run sends keys and mouse through EngineHost, or acts on scene objects directly: wired
 * buttons recorded by Build, Toggles, Dropdowns and drag handlers. Show walks the active hierarchy
 * depth-first to print the scene as text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: starts the game at the Start scene and carries out typed commands,
/// running frames after each.
/// </summary>
public static class Host
{
    /// <summary>
    /// Every swipe presses at this point and releases at this point plus its offset.
    /// </summary>
    static readonly Vector2 screenCentre = new Vector2(400f, 300f);
    /// <summary>
    /// Written only by the handler that Start subscribes; Execute reads it to decide whether
    /// another frame is needed.
    /// </summary>
    static bool sceneLoaded;

    public static void Start(string dataFolder)
    {
        // Drops the buttons recorded by an earlier Start, so Click matches only buttons built in
        // this run.
        Build.Reset();
        EngineHost.Reset(dataFolder);
        SceneManager.sceneLoaded += (scene, mode) => sceneLoaded = true;
        Scenes.Register();
        EngineHost.LoadScene("Start");
        // Three frame times of play pass, so the Start scene has had frames before the first
        // command is read.
        EngineHost.Run(3 * EngineHost.FrameTime);
    }

    /// <summary>
    /// Runs the command, then one more frame whenever a scene was just loaded, so the new
    /// scene's Start has run before the next command.
    /// </summary>
    public static string Execute(string line)
    {
        sceneLoaded = false;
        string output = Run(line);
        // A frame run here can load another scene and set the flag again, so the loop repeats
        // until a whole frame passes without a load.
        while (sceneLoaded)
        {
            sceneLoaded = false;
            EngineHost.Frame();
        }
        return output;
    }

    /// <summary>
    /// One command: click Component.Method [object], key KeyCode, swipe dx dy, drag from to,
    /// pick object on|off|option, wait seconds, show. Returns what to print (empty when nothing).
    /// </summary>
    static string Run(string line)
    {
        // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so
        // "click  A.B   x" gives three words.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return "";
        try
        {
            switch (words[0])
            {
                case "click":
                    // The words after the handler are joined with single spaces, so an object name
                    // that contains spaces still matches, with runs of spaces collapsed to one.
                    return words.Length < 2 ? "usage: click Component.Method [object]" : Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                case "key":
                    // ignoreCase is true, so "space" and "Space" both give KeyCode.Space.
                    if (words.Length < 2 || !Enum.TryParse(words[1], true, out KeyCode key))
                        return "unknown key: " + string.Join(" ", words.Skip(1));
                    EngineHost.PressKey(key);
                    EngineHost.Frame();
                    EngineHost.Frame();
                    return "";
                case "swipe":
                    if (words.Length < 3)
                        return "usage: swipe dx dy";
                    // Press in one frame and release in the next: "swipe 100 -50" presses at (400,
                    // 300) and releases at (500, 250).
                    EngineHost.SetMouse(screenCentre, true);
                    EngineHost.Frame();
                    EngineHost.SetMouse(screenCentre + new Vector2(Number(words[1]), Number(words[2])), false);
                    EngineHost.Frame();
                    return "";
                case "pick":
                    return words.Length < 3 ? "usage: pick object on|off|option" : Pick(words[1], words[2]);
                case "drag":
                    return words.Length < 3 ? "usage: drag fromObject toObject" : Drag(words[1], words[2]);
                case "wait":
                    if (words.Length < 2)
                        return "usage: wait seconds";
                    // Number uses the invariant culture, so "0.5" reads the same on any system;
                    // text that is not a number throws and comes back as "error: ...".
                    EngineHost.Run(Number(words[1]));
                    return "";
                case "show":
                    return Show();
                // Program stops at a bare "quit" before Execute is called, so this case is reached
                // by lines such as "quit now", which print nothing.
                case "quit":
                    return "";
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (TargetInvocationException e)
        {
            // Handlers called through MethodInfo.Invoke have their exceptions wrapped in
            // TargetInvocationException; unwrapping it prints the handler's own message.
            return "error: " + (e.InnerException ?? e).Message;
        }
        catch (Exception e)
        {
            return "error: " + e.Message;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// A wired button of that handler is clicked when it can be; with no such button the public
    /// method is called on the first active, enabled component of that type.
    /// </summary>
    static string Click(string handler, string objectName)
    {
        // A dot at position 0 or no dot at all is refused: "Levels.OnLevelClick" splits into
        // Levels and OnLevelClick, while ".Start" gives the usage text.
        int dot = handler.LastIndexOf('.');
        if (dot <= 0)
            return "usage: click Component.Method [object]";
        string component = handler.Substring(0, dot);
        string method = handler.Substring(dot + 1);

        // Types match by their short Name. A given object name may match either the target's
        // GameObject or the wired argument, so "click Levels.OnLevelClick Level3" finds the button
        // wired with the Level3 cell.
        var buttons = Build.WiredButtons.Where(w => w.Target != null && w.Target.GetType().Name == component && w.Method == method
            && (objectName == null || w.Target.gameObject.name == objectName || (w.Argument != null && w.Argument.name == objectName))).ToList();
        if (buttons.Count > 0)
        {
            // When buttons match but none is active, enabled, interactable and visible, the
            // command stops with "not clickable" and does not fall back to a direct call.
            var clickable = buttons.FirstOrDefault(w => w.Button.gameObject.activeInHierarchy && w.Button.enabled && w.Button.interactable && Visible(w.Button.transform));
            if (clickable == null)
                return "not clickable: " + handler + (objectName == null ? "" : " " + objectName);
            clickable.Button.onClick.Invoke();
            EngineHost.Frame();
            return "";
        }

        // FindObjectsOfType returns components on active objects only; the filter also requires
        // the component itself to be enabled.
        var candidates = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.enabled && c.GetType().Name == component).ToList();
        if (candidates.Count == 0)
            return "no active component " + component;
        var info = Build.FindMethod(candidates[0].GetType(), method);
        if (info == null)
            return component + " has no public method " + method;

        MonoBehaviour target = candidates[0];
        object[] arguments = null;
        // With no parameter, the object name chooses which instance runs. With one parameter, the
        // name instead gives the argument, found by GameObject.Find, and the first candidate stays
        // the target.
        if (info.GetParameters().Length == 0 && objectName != null)
        {
            target = candidates.FirstOrDefault(c => c.gameObject.name == objectName);
            if (target == null)
                return "no " + component + " on " + objectName;
        }
        else if (info.GetParameters().Length == 1)
        {
            var argument = objectName == null ? null : GameObject.Find(objectName);
            if (argument == null)
                return handler + " needs an active object";
            // The found GameObject is turned into the parameter's type: the object itself for a
            // GameObject parameter, otherwise its component of that type, and it throws when that
            // component is missing.
            arguments = Build.Arguments(info, argument);
        }
        info.Invoke(target, arguments);
        EngineHost.Frame();
        return "";
    }

    // A CanvasGroup at alpha 0 hides everything under it.
    static bool Visible(Transform transform)
    {
        // The check starts on the button's own transform and goes up to the root.
        for (; transform != null; transform = transform.parent)
        {
            var group = transform.GetComponent<CanvasGroup>();
            // Only an alpha of exactly 0 hides; a group part-way through a fade, such as alpha
            // 0.01, counts as visible.
            if (group != null && group.alpha == 0f)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Turns a Toggle on or off, or picks a Dropdown's option by its index, which raises the
    /// Dropdown's onValueChanged.
    /// </summary>
    static string Pick(string objectName, string choice)
    {
        var go = GameObject.Find(objectName);
        if (go == null)
            return "no active object " + objectName;
        var toggle = go.GetComponent<Toggle>();
        var dropdown = go.GetComponent<Dropdown>();
        // The Toggle is tried first. On an object with both, "on" and "off" go to the Toggle and
        // numbers go to the Dropdown. "2" on a three-option Dropdown picks the third option, while
        // "3" is refused.
        if (toggle != null && (choice == "on" || choice == "off"))
            toggle.isOn = choice == "on";
        else if (dropdown != null && int.TryParse(choice, out int option) && option >= 0 && option < dropdown.options.Count)
            dropdown.value = option;
        else
            return "cannot pick " + choice + " on " + objectName;
        EngineHost.Frame();
        return "";
    }

    static string Drag(string fromName, string toName)
    {
        var from = GameObject.Find(fromName);
        var to = GameObject.Find(toName);
        if (from == null || to == null)
            return "no active object " + (from == null ? fromName : toName);
        // One PointerEventData, with no positions set, is shared by all four calls. The order is
        // begin and drag on the source, drop on the target, then end on the source. Only handlers
        // on the named objects themselves are called, not handlers on their parents.
        var data = new PointerEventData(EventSystem.current);
        foreach (var handler in from.GetComponents<IBeginDragHandler>())
            handler.OnBeginDrag(data);
        foreach (var handler in from.GetComponents<IDragHandler>())
            handler.OnDrag(data);
        foreach (var handler in to.GetComponents<IDropHandler>())
            handler.OnDrop(data);
        foreach (var handler in from.GetComponents<IEndDragHandler>())
            handler.OnEndDrag(data);
        EngineHost.Frame();
        return "";
    }

    /// <summary>
    /// The scene's name, then every active object by its path, with its position when it is a
    /// sprite on the map, a Text's text and an Image's or SpriteRenderer's sprite.
    /// </summary>
    public static string Show()
    {
        var output = new StringBuilder("scene " + EngineHost.ActiveScene);
        foreach (var root in EngineHost.Roots)
            Show(root, "", output);
        return output.ToString();
    }

    static void Show(GameObject go, string parentPath, StringBuilder output)
    {
        // An inactive object ends its branch, so its children are left out even when they are
        // active themselves.
        if (!go.activeSelf)
            return;
        // Paths join names with "/", giving lines such as Canvas/Levels/LevelsGrid/Level1/Stars.
        string path = parentPath + go.name;
        output.Append('\n').Append(path);
        // UI objects carry a RectTransform, so only world objects with a SpriteRenderer print a
        // position.
        if (!(go.transform is RectTransform) && go.GetComponent<SpriteRenderer>() != null)
        {
            var position = go.transform.position;
            output.Append(" (").Append(Format(position.x)).Append(", ").Append(Format(position.y)).Append(')');
        }
        // Components print in their order on the object; each component adds at most one field.
        foreach (var component in go.GetComponents<Component>())
        {
            if (component is Text text && text.enabled)
                output.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
            else if (component is Image image && image.enabled && image.sprite != null)
                output.Append(" sprite=").Append(image.sprite.name);
            else if (component is SpriteRenderer renderer && renderer.enabled && renderer.sprite != null)
                output.Append(" sprite=").Append(renderer.sprite.name);
        }
        for (int i = 0; i < go.transform.childCount; i++)
            Show(go.transform.GetChild(i).gameObject, path + "/", output);
    }

    // Up to two decimals; adding 0.0 turns -0 into 0.
    static string Format(float value) => (Math.Round(value, 2) + 0.0).ToString("0.##", CultureInfo.InvariantCulture);
}
