// The example's host: builds the scene, runs the player loop at 60 frames a second of game time
// and turns typed commands into the player's input (clicks, sliders, touches, keys).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Host
{
    /// <summary>
    /// Game time advances in fixed steps of one sixtieth of a second per frame, so Wait and every
    /// acting command move the game by whole frames, not by wall-clock time.
    /// </summary>
    public const float FrameTime = 1.0f / 60.0f;
    /// <summary>
    /// Number parsing and vehicle formatting use the invariant culture, so "0.5" is read and
    /// printed with a dot whatever the system locale.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public bool Quit { get { return Engine.QuitRequested; } }

    /// <summary>Clears the engine, builds the scene and starts the loop.</summary>
    public void Start()
    {
        // The engine is reset before Build so the scene goes into an empty engine, and Begin runs
        // only after every object Build creates exists.
        Engine.Reset();
        SceneBuilder.Build();
        Engine.Begin();
    }

    public void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: 0.5 s / (1/60) gives 30 frames and 0.01 s rounds to
        // 1. Anything under half a frame, or a negative time, gives 0 frames, and nothing runs.
        int frames = Mathf.RoundToInt(seconds / FrameTime);
        // Quit is checked before each frame, so a quit during the wait skips the frames that
        // remain.
        for (int i = 0; i < frames && !Quit; i++) Engine.Frame(FrameTime);
    }

    static string PathOf(Transform t)
    {
        // Recurses up to the root and joins names with "/", e.g.
        // "UI/StartWindow/Panel/StartButton".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>The object whose path ends with name; among several, the one active in the hierarchy.</summary>
    public GameObject Find(string name, out string error)
    {
        // Every object returned by FindAll is scanned on each call, inactive ones included.
        List<GameObject> matches = new List<GameObject>();
        foreach (GameObject go in GameObject.FindAll())
        {
            string path = PathOf(go.transform);
            // A match is either the full path or a suffix that begins at a "/" boundary.
            // "StartButton" and "Panel/StartButton" both match "UI/StartWindow/Panel/StartButton",
            // but "Button" does not.
            if (path == name || path.EndsWith("/" + name)) matches.Add(go);
        }
        error = null;
        if (matches.Count == 0)
        {
            error = "unknown object: " + name;
            return null;
        }
        if (matches.Count == 1) return matches[0];
        // Among several matches, exactly one active object wins. No active match, or two or more,
        // falls through to the ambiguous error, which lists every matching path.
        List<GameObject> active = matches.FindAll(go => go.activeInHierarchy);
        if (active.Count == 1) return active[0];
        error = "ambiguous object: " + name + " (" + string.Join(", ", matches.ConvertAll(go => PathOf(go.transform))) + ")";
        return null;
    }

    GameObject FindActive(string name, out string error)
    {
        GameObject go = Find(name, out error);
        // A unique object that exists but is inactive is refused here. If Find found nothing, its
        // own error is passed back unchanged.
        if (go != null && !go.activeInHierarchy)
        {
            error = "refused: " + name + " is inactive";
            return null;
        }
        return go;
    }

    /// <summary>
    /// A malformed number throws FormatException, which Execute turns into "bad number".
    /// </summary>
    static float Number(string s) { return float.Parse(s, Invariant); }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public string Execute(string line)
    {
        // The line is split on spaces and tabs with empty pieces dropped. A blank line returns ""
        // without running a frame.
        string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string error = null;
        GameObject go;
        // The remaining words are joined with single spaces, so names with spaces such as "Main
        // Camera" work; runs of spaces in a name collapse to one. With no argument words, name is
        // "".
        string name = string.Join(" ", words, 1, words.Length - 1);
        try
        {
            switch (words[0])
            {
                case "click":
                    go = FindActive(name, out error);
                    if (go == null) return error;
                    // With DontRequireReceiver, an object without an OnClick handler raises no
                    // error. The command still succeeds and runs its frame.
                    go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    break;
                case "slide":
                    float ignored;
                    // Two values are assumed only when there are more than three words and the
                    // second-to-last word parses as a number. "slide DriveSlider 0.5" has 3 words
                    // and gives one value; "slide Cross 0.2 -0.4" gives two; "slide Drive Slider
                    // 0.5" gives one because "Slider" is not a number.
                    int values = words.Length > 3 && float.TryParse(words[words.Length - 2], NumberStyles.Float, Invariant, out ignored) ? 2 : 1;
                    // The trailing value words are stripped from the name before the object is
                    // looked up.
                    name = string.Join(" ", words, 1, words.Length - 1 - values);
                    go = FindActive(name, out error);
                    if (go == null) return error;
                    // The object is found before the value is parsed, so an unknown name is
                    // reported ahead of a bad number.
                    float value = Number(words[words.Length - values]);
                    if (values == 2)
                    {
                        UITouchCrossSlider cross = go.GetComponent<UITouchCrossSlider>();
                        if (cross == null) return "not a cross slider: " + name;
                        // A cross slider takes its x from the second-to-last word and its y from
                        // the last.
                        cross.value = new Vector2(value, Number(words[words.Length - 1]));
                    }
                    else
                    {
                        UITouchSlider slider = go.GetComponent<UITouchSlider>();
                        if (slider == null) return "not a slider: " + name;
                        slider.value = value;
                    }
                    break;
                case "action":
                    // Enum.Parse is case-sensitive here. An unknown action name throws
                    // ArgumentException ("unknown name"), and a missing one throws
                    // IndexOutOfRangeException ("missing argument").
                    ActionType type = (ActionType)Enum.Parse(typeof(ActionType), words[1]);
                    if (words.Length > 2) GameManager.SetAction(type, Number(words[2]));
                    else GameManager.SetAction(type);
                    break;
                case "tap":
                    go = FindActive(name, out error);
                    if (go == null) return error;
                    // The object's world position is projected to screen pixels. z is the depth in
                    // front of the camera, so z <= 0 means the point is at or behind the camera
                    // plane.
                    Vector3 screen = MainCamera().WorldToScreenPoint(go.transform.position);
                    if (screen.z <= 0) return "refused: " + name + " is behind the camera";
                    // Touch 0 is placed on the projected point with a zero third vector.
                    UICamera.SetTouch(0, new Vector2(screen.x, screen.y), Vector2.zero);
                    break;
                case "drag":
                    // Touch 0 is placed at screen centre, with the two numbers as its third
                    // vector.
                    UICamera.SetTouch(0, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), new Vector2(Number(words[1]), Number(words[2])));
                    break;
                case "pinch":
                    float half = Number(words[1]) * 0.5f;
                    // Two touches sit 100 + half pixels either side of the centre, with opposite
                    // third vectors ±(half, 0). For "pinch 40", half is 20: touch 0 goes at
                    // centre+120 with (20,0) and touch 1 at centre−120 with (−20,0).
                    UICamera.SetTouch(0, new Vector2(Screen.width * 0.5f + 100 + half, Screen.height * 0.5f), new Vector2(half, 0));
                    UICamera.SetTouch(1, new Vector2(Screen.width * 0.5f - 100 - half, Screen.height * 0.5f), new Vector2(-half, 0));
                    break;
                case "key":
                    Engine.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    // Returns before the shared trailing frame, so only the waited frames run.
                    return "";
                case "show":
                    return Show();
                case "inspect":
                    go = Find(name, out error);
                    // Uses Find rather than FindActive, so inactive objects can still be
                    // inspected.
                    return go == null ? error : Inspect(go);
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (IndexOutOfRangeException)
        {
            // Any command that indexes past the supplied words, such as "drag 5", lands here.
            return "missing argument: " + line.Trim();
        }
        catch (FormatException)
        {
            return "bad number: " + line.Trim();
        }
        catch (ArgumentException)
        {
            return "unknown name: " + line.Trim();
        }
        // Only commands that reach a break get here (click, slide, action, tap, drag, pinch, key).
        // Each runs exactly one frame, so its input is processed before the next command. Commands
        // that fail return earlier and run no frame.
        Engine.Frame(FrameTime);
        return "";
    }

    static Camera MainCamera()
    {
        return GameObject.FindWithTag("MainCamera").camera;
    }

    /// <summary>Active windows with their labels, the info label, GUI labels and the current vehicle.</summary>
    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        GameObject ui = GameObject.Find("UI");
        if (ui != null)
        {
            foreach (Transform child in ui.transform)
            {
                // Only direct children of "UI" are listed as windows. An inactive or faded child
                // is skipped together with its contents.
                if (!child.gameObject.activeInHierarchy || Faded(child)) continue;
                UILabel label = child.GetComponent<UILabel>();
                sb.AppendLine("[" + child.name + "]" + (label != null ? " " + label.text : ""));
                ShowContents(child, child, sb);
            }
        }
        foreach (string label in GUI.labels) sb.AppendLine("gui: " + label);
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Vehicle"))
        {
            Vehicle vehicle = go.GetComponent<Vehicle>();
            if (vehicle == null || !GameManager.IsCurrentVehicle(vehicle)) continue;
            GameVehicle gameVehicle = go.GetComponent<GameVehicle>();
            // Speed is printed with one decimal, ratio with two, and heading as the yaw in
            // degrees.
            sb.AppendLine(string.Format(Invariant, "vehicle: {0} speed {1:F1} km/h ratio {2:F2} position {3} heading {4:F1}",
                gameVehicle.vehicleType, vehicle.velocity, vehicle.finalRatio, go.transform.position, go.transform.eulerAngles.y));
        }
        // TrimEnd drops the final newline, so a scene with nothing to show yields "".
        return sb.ToString().TrimEnd();
    }

    /// <summary>A window whose panel is faded out (alpha 0) cannot be seen.</summary>
    static bool Faded(Transform window)
    {
        // The panel is the window itself if it has a UIPanel; otherwise it is a child named
        // "Panel", the layout Window in SceneUI builds.
        Transform panelTransform = window.GetComponent<UIPanel>() != null ? window : window.FindChild("Panel");
        UIPanel panel = panelTransform != null ? panelTransform.GetComponent<UIPanel>() : null;
        // Only an alpha of exactly 0 counts. A window that is partly faded, or has no panel, is
        // still listed.
        return panel != null && panel.alpha == 0;
    }

    static void ShowContents(Transform root, Transform t, StringBuilder sb)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            // The path is made relative to the window by removing the window path and its "/".
            // "UI/StartWindow/Panel/StartButton" becomes "Panel/StartButton", a suffix Find
            // accepts.
            string path = PathOf(child).Substring(PathOf(root).Length + 1);
            UILabel label = child.GetComponent<UILabel>();
            // A label takes precedence. Otherwise the object is marked as a button if it has a
            // button message, either slider type, or any script with an OnClick method.
            if (label != null) sb.AppendLine("  " + path + ": " + label.text);
            else if (child.GetComponent<UIButtonMessage>() != null || child.GetComponent<UITouchSlider>() != null
                || child.GetComponent<UITouchCrossSlider>() != null || HasClick(child.gameObject))
                sb.AppendLine("  " + path + " (button)");
            // The recursion runs after the inactive check, so a whole inactive subtree is left
            // out.
            ShowContents(root, child, sb);
        }
    }

    static bool HasClick(GameObject go)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            // Looks for a public or non-public instance OnClick on each script's runtime type,
            // through reflection.
            if (mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) return true;
        }
        return false;
    }

    /// <summary>Path, active state, world pose and the public fields of the object's components.</summary>
    public static string Inspect(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        Transform t = go.transform;
        // There are three states: active in the hierarchy; active itself but under an inactive
        // parent; inactive itself.
        sb.AppendLine(PathOf(t) + (go.activeInHierarchy ? " (active)" : go.activeSelf ? " (inactive parent)" : " (inactive)"));
        sb.AppendLine(string.Format(Invariant, "  position {0} euler {1} scale {2}", t.position, t.eulerAngles, t.localScale));
        foreach (Component c in go.GetComponents<Component>())
        {
            // The Transform is skipped because its pose is already printed on the line above.
            if (c is Transform) continue;
            sb.AppendLine("  " + c.GetType().Name);
            // Only public instance fields are listed; properties and non-public fields are not.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value = f.GetValue(c);
                UnityEngine.Object unityObject = value as UnityEngine.Object;
                // Unity objects print their name and arrays their length, e.g. "[2]". Other values
                // go through Convert.ToString, which turns null into an empty string.
                string text = unityObject != null ? unityObject.name : value is Array ? "[" + ((Array)value).Length + "]" : Convert.ToString(value, Invariant);
                sb.AppendLine("    " + f.Name + " = " + text);
            }
        }
        return sb.ToString().TrimEnd();
    }
}
