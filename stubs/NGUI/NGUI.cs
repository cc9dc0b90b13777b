// Stand-in for the NGUI user-interface library (global namespace, NGUI's class names): widgets
// keep their text, colour and sprite; nothing is drawn. The host feeds clicks and touches.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1.0f;
}

/// <summary>Scales its object from 'from' to 'to' over 'duration' seconds while enabled, then disables itself.</summary>
public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.one;
    public float duration = 1.0f;

    bool started;
    float startTime;

    public void Reset()
    {
        started = false;
        transform.localScale = from;
    }

    void Update()
    {
        if (!started)
        {
            started = true;
            startTime = Time.time;
        }
        float factor = duration > 0 ? Mathf.Clamp01((Time.time - startTime) / duration) : 1.0f;
        transform.localScale = Vector3.Lerp(from, to, factor);
        if (factor >= 1.0f)
        {
            started = false;
            enabled = false;
        }
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

/// <summary>Sends functionName to target when its object is clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Raises onCustomInput each frame with the touches the host has set for that frame.</summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public int id = -1;
        public GameObject pressed;
        public Vector2 delta;
        public Vector2 position;
    }

    public delegate void OnCustomInput();
    public static OnCustomInput onCustomInput;

    static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();

    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch touch;
        return touches.TryGetValue(id, out touch) ? touch : new MouseOrTouch();
    }

    /// <summary>Host: puts a finger down for the next frame.</summary>
    public static void SetTouch(int index, Vector2 position, Vector2 delta)
    {
        touches[index] = new MouseOrTouch { id = index, position = position, delta = delta };
    }

    void Update()
    {
        if (onCustomInput != null) onCustomInput();
        touches.Clear();
    }
}

/// <summary>Reads a text asset as lines of "key = value".</summary>
public class ByteReader
{
    readonly string text;

    public ByteReader(TextAsset asset)
    {
        text = Encoding.UTF8.GetString(asset.bytes).TrimStart('\uFEFF');
    }

    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//")) continue;
            int split = line.IndexOf('=');
            if (split < 0) continue;
            string key = line.Substring(0, split).Trim();
            dictionary[key] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
        }
        return dictionary;
    }
}
