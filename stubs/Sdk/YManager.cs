// Stand-in for the ads, rating and popups SDK's manager: it shows nothing and logs what it was
// asked; a rewarded ad answers as a finished ad.
using UnityEngine;

public class YManager : MonoBehaviour
{
    public enum BannerGravity { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, ApplyFromSite }

    private static YManager _instance;

    /// <summary>Makes the manager: true the first time, false when it is there already.</summary>
    public static bool Create()
    {
        if (_instance) return false;
        _instance = new GameObject("YManager").AddComponent<YManager>();
        Debug.Log("YManager.Create");
        return true;
    }

    private static void Asked(string what) => Debug.Log("YManager." + what);

    public static void InterstitialShow() => Asked("InterstitialShow");
    public static void BannerShow() => Asked("BannerShow");
    public static void BannerHide() => Asked("BannerHide");
    public static void BannerSetBackground(bool isBackground) => Asked($"BannerSetBackground {isBackground}");
    public static void BannerSetBackgroundColor(Color color) => Asked($"BannerSetBackgroundColor {color}");
    public static void BannerSetGravity(BannerGravity gravity) => Asked($"BannerSetGravity {gravity}");
    public static void ToastShow(int showTime, string message) => Asked($"ToastShow {showTime} {message}");
    public static void PopupsShow(string callBackParams, string title, string message, string yes) => Asked($"PopupsShow {title} {yes}");
    public static void PopupsShow(string callBackParams, string title, string message, string yes, string no) => Asked($"PopupsShow {title} {yes} {no}");
    public static void PopupsShow(string callBackParams, string title, string message, string yes, string no, string later) => Asked($"PopupsShow {title} {yes} {no} {later}");
    public static void RateApp() => Asked("RateApp");
    public static void OpenSite() => Asked("OpenSite");
    public static void MoreGames() => Asked("MoreGames");
    public static void AppTryExit() => Asked("AppTryExit");

    /// <summary>Shows no ad and answers as a finished one: method(new object[] { true, key, value }) on the target.</summary>
    public static void RewardShow(GameObject target, string method, string key, string value)
    {
        Asked($"RewardShow {key} {value}");
        target.SendMessage(method, new object[] { true, key, value });
    }
}
