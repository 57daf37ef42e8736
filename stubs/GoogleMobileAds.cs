// Stand-in for the AdMob ad service, not the real plugin: no network and no ads, only a printed line
// for each ad that a player would see shown or hidden.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
        }

        public void Show() => Engine.Log("banner shown");
        public void Hide() => Engine.Log("banner hidden");
    }

    // A loaded interstitial is good for one show; the next needs a new LoadAd.
    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request) => loaded = true;

        public void Show()
        {
            if (loaded)
                Engine.Log("interstitial shown");
            loaded = false;
        }
    }

    public class Reward : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
        }

        /// <summary>
        /// No video plays here, so no reward is ever given.
        /// </summary>
        public void Show()
        {
        }
    }
}
