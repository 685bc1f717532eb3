/*
 * Static global settings; ScreenDifference is computed once, at type initialization, from
 * BorderFit.PositionX and ScreenSize.
 */
using UnityEngine;
 
public static class GeneralSettings
{ 
    public static bool IsBlockInput = false;
    public static float ScreenSize = 1.78f;
    public static float ScreenDifference = Mathf.Abs(BorderFit.PositionX) / ScreenSize;
}
