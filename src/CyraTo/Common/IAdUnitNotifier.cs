/*
 * Contract for relaying ad lifecycle callbacks as .NET events: each On method takes an integer
 * network code and an ad unit index, and each is paired with an event of the same stage that
 * carries EventParamsAd.
 */
namespace CyraTo.Common
{
    using System;

    public interface IAdUnitNotifier
    {
        event EventHandler<EventParamsAd> AdLoaded;
        event EventHandler<EventParamsAd> AdFailedToLoad;
        event EventHandler<EventParamsAd> AdShowing;
        event EventHandler<EventParamsAd> AdShowError;
        event EventHandler<EventParamsAd> AdClosed;
        event EventHandler<EventParamsAd> AdLeavingApp;

        void OnAdLoaded(int _network, int _adUnitIndex);
        void OnAdFailedToLoad(int _network, int _adUnitIndex);
        void OnAdShowing(int _network, int _adUnitIndex);
        void OnAdShowError(int _network, int _adUnitIndex);
        void OnAdClosed(int _network, int _adUnitIndex);
        void OnAdLeavingApp(int _network, int _adUnitIndex);

        event EventHandler<EventParamsAd> AdStarted;
        event EventHandler<EventParamsAd> AdRewarded; 

        void OnAdStarted(int _network, int _adUnitIndex);
        /// <summary>
        /// Only the rewarded callback also takes a key and value string for Admob, and
        /// OnBannerHeight reports a height with no paired event.
        /// </summary>
        void OnAdRewarded(int _network, int _adUnitIndex, string _keyAdmob, string _valueAdmob);
        void OnBannerHeight(int _height);
    }
}
