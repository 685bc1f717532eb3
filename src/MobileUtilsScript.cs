using UnityEngine;
 
// Attach this to an empty GameObject. 
// This script creates a simple FPS display in the top-right of the screen.
public class MobileUtilsScript : MonoBehaviour
{
    float deltaTime = 0.0f;
    private const string TEMPLATE = "{0:0.0} ms ({1:0.} fps)";
    public int FontSize = 1;
    public Color Color;
 
    void Update()
    {
        // Moving average: each frame moves 10% toward the latest unscaled frame time, so timeScale
        // does not affect it.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }
 
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();
 
        // Height is 2% of the screen in integer pixels: 1080 gives 21. FontSize multiplies it for
        // the text size.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperRight;
        style.fontSize = h * 2 / 100 * FontSize;
        style.normal.textColor = Color;
 
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
 
        string text = string.Format(TEMPLATE, msec, fps);
        GUI.Label(rect, text, style);
    }
}
