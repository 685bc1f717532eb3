// Stand-ins for the ads SDKs' data types that src/'s interfaces name; nothing calls them.
namespace CyraTo.Common
{
    public class EventParamsAd { }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs { }

    public class CustomNativeEventArgs { }
}
