// Stand-in for the ad service (PriveLio.Context.AdManager, AdManagerV3, BannerAnchor); plain replacement: no ads are shown,
// the banner is a fixed 100 pixels high.
using UnityEngine;

namespace PriveLio.Context
{
    public static class AdManager
    {
        public static bool Running { get; private set; }

        static AdManager()
        {
            Engine.Resetting += () => Running = false;
        }

        public static void Run()
        {
            Debug.Log("AdManager.Run");
            Running = true;
        }

        public static void Stop()
        {
            Debug.Log("AdManager.Stop");
            Running = false;
        }
    }
}

namespace PriveLio
{
    public static class AdManagerV3
    {
        public const int BannerHeightInPixel = 100;

        public static int GetBannerHeightInPixel()
        {
            return BannerHeightInPixel;
        }
    }

    public static class BannerAnchor
    {
        public static bool BannerActive = true;

        static BannerAnchor()
        {
            Engine.Resetting += () => BannerActive = true;
        }
    }
}
