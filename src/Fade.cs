/*
 * Draws a full-screen texture in OnGUI whose alpha moves toward 0 or 1 according to a direction
 * field. The BeginFade coroutine fades to opaque, runs the action while the screen is covered,
 * fades back, and then calls onDone. RaycastBlock stays active during the whole sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class Fade : MonoBehaviour
{
    public float FadeSpeed = 0.8f;
    public Texture2D FadeTexture;
    public GameObject RaycastBlock;
 
    bool _isFade = false;
 
    int _drawDepth = -1000;
    /// <summary>
    /// Alpha 1 with direction -1 means the screen starts covered and fades in on launch.
    /// </summary>
    float _alfa = 1.0f;
    int _fadeDirection = -1;
 
    void OnGUI()
    {
        _alfa += _fadeDirection * FadeSpeed * Time.deltaTime;
        // Clamping keeps alpha within 0..1 even though OnGUI keeps adding to it after a fade ends.
        _alfa = Mathf.Clamp01(_alfa);
 
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, _alfa);
        GUI.depth = _drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FadeTexture);
    }
 
    public IEnumerator BeginFade(System.Action action, System.Action onDone = null)
    {
        RaycastBlock.gameObject.SetActive(true);
        _isFade = true;
        // Alpha is reset to 0 so the cover-up always starts from clear.
        _alfa = 0;
        var time = BeginFade(1);
        yield return new WaitForSeconds(time);
        action();
        time = EndFade();
        yield return new WaitForSeconds(time);
        if (onDone != null) onDone();
        RaycastBlock.gameObject.SetActive(false);
        _isFade = false;
    }
 
    public float BeginFade(int direction)
    {
        _fadeDirection = direction;
        // Returns the seconds needed to cross the full alpha range: FadeSpeed 0.8 gives 1.25 s.
        return 1 / FadeSpeed;
    }
 
    public float EndFade()
    {
        return BeginFade(-1);
    }
}
