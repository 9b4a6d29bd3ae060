// Stand-ins for the analytics, video ad and banner ad plug-ins: each prints what it is asked.
// A video ad is always ready and always watched to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// The data is ignored and nothing is sent, while Unity Analytics sends the event with its
        /// parameters.
        /// </summary>
        public static void CustomEvent(string name, IDictionary<string, object> data)
        {
            Console.WriteLine("[Analytics] " + name);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[Ads] Video ad " + placementId + " watched");
            if (options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public AdSize(int width, int height)
        {
        }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        /// <summary>
        /// Loads nothing, whereas the real BannerView requests an ad here.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            Console.WriteLine("[Ads] Banner shown");
        }

        public void Hide()
        {
            Console.WriteLine("[Ads] Banner hidden");
        }
    }
}
