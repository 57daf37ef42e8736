/*
 * Keeps one persistent ad component that loads a bottom banner and an interstitial when it starts.
 * It shows interstitials only after a countdown of calls, and saves that countdown in PlayerPrefs
 * so it carries over between sessions. Start has to run before the show or hide methods, because
 * they use the ad objects it creates.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdMobsScripts : MonoBehaviour
{
    public static AdMobsScripts instance;


    public string code_banner;
    public string code_interstitial;
    public string code_video;

    private BannerView ad_banner;
    private InterstitialAd ad_interstitial;
    private RewardBasedVideoAd ad_video;

    public bool isShowInitial;
    public int initial_time;


    private void Awake()
    {
        // The first instance survives scene loads. Any later copy destroys itself, so the static
        // instance always refers to the survivor.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
            Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        // The flag is reset before the check below, so Start always leaves the banner hidden.
        isShowInitial = false;

        ad_video = RewardBasedVideoAd.Instance;

        ReqBanner();
        ReqInterstitial();

        if (isShowInitial == false)
            HideBannerAds();
        else
            ShowBannerAds();

        IsFirstTimePlay();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void IsFirstTimePlay()
    {
        // A first run marks the flag and picks a new countdown. Later runs resume the countdown
        // that was saved.
        if (PlayerPrefs.HasKey("FirstTime"))
        {
            initial_time = PlayerPrefs.GetInt("InitialTime");
        }
        else
        {
            PlayerPrefs.SetInt("FirstTime", 1);
            RandomInterstitialTimes();
        }
    }

    public void RandomInterstitialTimes()
    {
        // The integer overload of Range excludes its maximum, so the countdown is 2, 3 or 4.
        initial_time = UnityEngine.Random.Range(2, 5);
        PlayerPrefs.SetInt("InitialTime", initial_time);
    }

    void ReqBanner()
    {
        ad_banner = new BannerView(code_banner, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        ad_banner.LoadAd(request);
    }

    void ReqInterstitial()
    {
        ad_interstitial = new InterstitialAd(code_interstitial);
        AdRequest request = new AdRequest.Builder().Build();
        ad_interstitial.LoadAd(request);
    }

    void ReqVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        this.ad_video.LoadAd(request, code_video);
    }


    public void ShowBannerAds()
    {
        ad_banner.Show();
        Debug.Log("Banner_Ads_showing");
    }

    public void HideBannerAds()
    {
        ad_banner.Hide();
    }

    public void ShowInterstitialAds()
    {
        // Example: a countdown of 3 saves 2, then 1. The third call reaches 0, shows the ad, loads
        // the next one and picks a new countdown.
        initial_time--;

        if (initial_time <= 0)
        {
            ad_interstitial.Show();
            Debug.Log("Interstitial_Ads_showing");
            ReqInterstitial();
            RandomInterstitialTimes();
        }
        else{
            PlayerPrefs.SetInt("InitialTime", initial_time);
        }
        
    }
    
    void ShowVideoAdsHandler(object sender, GoogleMobileAds.Api.Reward args)
    {
    }

    void ShowVideoAds()
    {
        ad_video.OnAdRewarded += this.AdsVideoReward;
        ad_video.Show();
        Debug.Log("SHOW ADS VIDEO");
    }

    void AdsVideoReward(object sender, Reward rwd)
    {
    }
    
}
