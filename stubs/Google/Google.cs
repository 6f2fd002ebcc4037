// Stand-in for the Google Mobile Ads and Play Games bindings: the types the interfaces name, with nothing behind them.
namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class CustomNativeEventArgs : System.EventArgs { }
    public class AdFailedToLoadEventArgs : System.EventArgs { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}
