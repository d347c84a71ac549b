// Stand-in for the Heyzap ads SDK: each advert or banner shown is a printed line.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static string publisherId;
        public static void Start(string publisherId, int options) => HeyzapAds.publisherId = publisherId;
    }

    public class HZAd<T>
    {
        static bool ready;

        public static void Fetch() => ready |= HeyzapAds.publisherId != null;
        public static bool IsAvailable() => ready;

        public static void Show()
        {
            // Prints the ad type's name where the SDK would display an advert.
            if (ready) Console.WriteLine("advert: " + typeof(T).Name);
            ready = false;
        }
    }

    public class HZInterstitialAd : HZAd<HZInterstitialAd> { }

    public class HZVideoAd : HZAd<HZVideoAd> { }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) => Console.WriteLine("banner: " + options.Position);
    }
}
