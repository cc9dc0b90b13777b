/*
 * Shows up to ten debug lines on screen, and creates its own "Debug" object on the first DrawText.
 */
using UnityEngine;

public class DebugOutput : MonoBehaviour
{
    const int kMaxTextLines = 10;

    static DebugOutput debugComponent = null;

    int outputCount = 0;
    string[] outputText = new string[kMaxTextLines];

	void OnGUI()
	{
        for (int i = 0; i < outputCount; i++) {
            // Rows are 16 pixels apart, starting at y 16.
            GUI.Label(new Rect(10, 16 * (i + 1), 300, 20), outputText[i]);
        }
    }

    public static void DrawText(string text)
    {
        if (!debugComponent) {
            GameObject obj = new GameObject("Debug");
            debugComponent = obj.AddComponent<DebugOutput>();
        }
        
        int count = debugComponent.outputCount;

        // When all ten slots are full, the lines shift up one and the oldest is dropped; the new
        // text takes slot nine and the count stays at ten.
        if (count > kMaxTextLines-1) {
            count--;
            for (int i = 0; i < count; i++) {
                debugComponent.outputText[i] = debugComponent.outputText[i+1];
            }
            debugComponent.outputText[count] = text;
        } else {
            debugComponent.outputText[count++] = text;
            debugComponent.outputCount = count;
        }
    }
}
