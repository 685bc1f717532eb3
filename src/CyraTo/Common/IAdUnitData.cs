/*
 * Declares ad network and ad unit kind enums with fixed integer codes, plus a source of
 * per-network unit identifiers and app credentials.
 */
namespace CyraTo.Common
{
    public enum AdUnitNetwork
    {
        admob = 0,
        yovoads = 1,
        mobvista = 2, 
        unity = 3,
        facebook = 4,
        chartboost = 5,
        vungle = 6
    }

    public enum AdUnitType
    {
        banner = 0,
        interstitial = 1,
        reward = 2,
        native = 3
    }

    /// <summary>
    /// The Admob and Facebook getters return arrays, so several unit IDs per ad kind can be
    /// supplied, while the other members return a single string.
    /// </summary>
    public interface IAdUnitData
    {
        string[] GetAdmobBanner();
        string[] GetAdmobInterstitial();
        string[] GetAdmobReward();
        string[] GetAdmobNative();

        string[] GetFacebookBanner();
        string[] GetFacebookInterstitial();

        string GetUnityAdsStore();

        string GetChartboostIdApp();
        string GetChartboostSignature();

        string GetStoreIdentifier();
    }

}
