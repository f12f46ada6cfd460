/*
 * Keeps static flags for the state of the banner and interstitial ads, set by handlers on
 * AdmobAdAgent's static events. OnEnable subscribes the handlers and OnDisable removes them, so
 * the flags change only while the component is enabled. MyAds sets each IsLoading flag before
 * asking for a load and reads the flags to decide when to load, show or hide ads. MainGame reads
 * InterstitialVisible to block input while a full-screen ad is up.
 */
using UnityEngine;
using AdmobLib;

public class AdmobAdListener : MonoBehaviour
{
    public bool debug = true;

    /// <summary>
    /// Static so MyAds and MainGame can read them without a reference to this component; each holds
    /// the last event seen, not a live query of the ad.
    /// </summary>
    public static bool BannerLoaded = false;
    public static bool BannerVisible = false;
    /// <summary>
    /// Set true by MyAds.Update before LoadBannerAd and cleared by the receive, failure, dismiss
    /// and leave handlers; while it is true no second banner load is requested.
    /// </summary>
    public static bool BannerIsLoading = false;

    public static bool InterstitialVisible = false;
    public static bool InterstitialLoaded = false;
    public static bool InterstitialIsLoading = false;

    private static bool _instanceFound = false;

    void Awake()
    {
        AdmobAdAgent.RetainGameObject(ref _instanceFound, this.gameObject, null);
        AdmobAd.Instance();
    }

    /// <summary>
    /// Subscribes all twelve handlers; each one needs a matching removal in OnDisable.
    /// </summary>
    void OnEnable()
    {
        //BANNER ADS
        AdmobAdAgent.OnReceiveAd += new AdmobAdAgent.OnReceiveAd_Delegate(OnReceiveAd);
        AdmobAdAgent.OnFailedToReceiveAd += new AdmobAdAgent.OnFailedToReceiveAd_Delegate(OnFailedToReceiveAd);
        AdmobAdAgent.OnPresentScreen += new AdmobAdAgent.OnPresentScreen_Delegate(OnPresentScreen);
        AdmobAdAgent.OnDismissScreen += new AdmobAdAgent.OnDismissScreen_Delegate(OnDismissScreen);
        AdmobAdAgent.OnLeaveApplication += new AdmobAdAgent.OnLeaveApplication_Delegate(OnLeaveApplication);

        //INTERSTITIAL ADS
        AdmobAdAgent.OnReceiveAdInterstitial += new AdmobAdAgent.OnReceiveAdInterstitial_Delegate(OnReceiveAdInterstitial);
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += new AdmobAdAgent.OnFailedToReceiveAdInterstitial_Delegate(OnFailedToReceiveAdInterstitial);
        AdmobAdAgent.OnPresentScreenInterstitial += new AdmobAdAgent.OnPresentScreenInterstitial_Delegate(OnPresentScreenInterstitial);
        AdmobAdAgent.OnDismissScreenInterstitial += new AdmobAdAgent.OnDismissScreenInterstitial_Delegate(OnDismissScreenInterstitial);
        AdmobAdAgent.OnLeaveApplicationInterstitial += new AdmobAdAgent.OnLeaveApplicationInterstitial_Delegate(OnLeaveApplicationInterstitial);

        AdmobAdAgent.OnAdShown += new AdmobAdAgent.OnAdShown_Delegate(OnAdShown);
        AdmobAdAgent.OnAdHidden += new AdmobAdAgent.OnAdHidden_Delegate(OnAdHidden);
    }

    /// <summary>
    /// Each removal builds a new delegate, which still matches the one added in OnEnable because
    /// delegate equality compares target and method; without it the static events would keep
    /// calling this component after it is disabled.
    /// </summary>
    void OnDisable()
    {
        //BANNER ADS
        AdmobAdAgent.OnReceiveAd -= new AdmobAdAgent.OnReceiveAd_Delegate(OnReceiveAd);
        AdmobAdAgent.OnFailedToReceiveAd -= new AdmobAdAgent.OnFailedToReceiveAd_Delegate(OnFailedToReceiveAd);
        AdmobAdAgent.OnPresentScreen -= new AdmobAdAgent.OnPresentScreen_Delegate(OnPresentScreen);
        AdmobAdAgent.OnDismissScreen -= new AdmobAdAgent.OnDismissScreen_Delegate(OnDismissScreen);
        AdmobAdAgent.OnLeaveApplication -= new AdmobAdAgent.OnLeaveApplication_Delegate(OnLeaveApplication);

        //INTERSTITIAL ADS
        AdmobAdAgent.OnReceiveAdInterstitial -= new AdmobAdAgent.OnReceiveAdInterstitial_Delegate(OnReceiveAdInterstitial);
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= new AdmobAdAgent.OnFailedToReceiveAdInterstitial_Delegate(OnFailedToReceiveAdInterstitial);
        AdmobAdAgent.OnPresentScreenInterstitial -= new AdmobAdAgent.OnPresentScreenInterstitial_Delegate(OnPresentScreenInterstitial);
        AdmobAdAgent.OnDismissScreenInterstitial -= new AdmobAdAgent.OnDismissScreenInterstitial_Delegate(OnDismissScreenInterstitial);
        AdmobAdAgent.OnLeaveApplicationInterstitial -= new AdmobAdAgent.OnLeaveApplicationInterstitial_Delegate(OnLeaveApplicationInterstitial);

        AdmobAdAgent.OnAdShown -= new AdmobAdAgent.OnAdShown_Delegate(OnAdShown);
        AdmobAdAgent.OnAdHidden -= new AdmobAdAgent.OnAdHidden_Delegate(OnAdHidden);
    }

    void OnReceiveAd()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnReceiveAd() Fired.");

        // Setting Loaded while clearing IsLoading lets the next MyAds.Update call ShowBannerAd.
        BannerLoaded = true;
        BannerIsLoading = false;
    }

    void OnFailedToReceiveAd(string err)
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + err);

        // Loaded keeps its value, so if no banner was loaded, the next MyAds.Update finds both
        // flags false and requests a new one.
        BannerIsLoading = false;
    }

    void OnPresentScreen()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnPresentScreen() Fired.");

        BannerVisible = true;
    }

    void OnDismissScreen()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnDismissScreen() Fired.");

        // All three flags are cleared so the next MyAds.Update loads a fresh banner rather than
        // showing the dismissed one.
        BannerLoaded = false;
        BannerVisible = false;
        BannerIsLoading = false;
    }

    void OnLeaveApplication()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnLeaveApplication() Fired.");

        BannerLoaded = false;
        BannerVisible = false;
        BannerIsLoading = false;
    }


    void OnReceiveAdInterstitial()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnReceiveAdInterstitial() Fired.");

        // The next eligible TryShowFullScreen call can now count down and show this ad.
        InterstitialLoaded = true;
        InterstitialIsLoading = false;
    }

    void OnFailedToReceiveAdInterstitial(string err)
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);

        // With Loaded still false, the next TryShowFullScreen call starts a new load.
        InterstitialIsLoading = false;
    }

    void OnPresentScreenInterstitial()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnPresentScreenInterstitial() Fired.");

        // While true, MainGame.Update disables input every frame and TryShowFullScreen shows
        // nothing.
        InterstitialVisible = true;
    }

    void OnDismissScreenInterstitial()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnDismissScreenInterstitial() Fired.");

        // Clearing Loaded makes the next TryShowFullScreen call load a new interstitial, and
        // clearing Visible ends the input block in MainGame.
        InterstitialVisible = false;
        InterstitialLoaded = false;
        InterstitialIsLoading = false;
    }

    void OnLeaveApplicationInterstitial()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired.");

        InterstitialVisible = false;
        InterstitialLoaded = false;
        InterstitialIsLoading = false;
    }

    void OnAdShown()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnAdShown() Fired.");

        // Only visibility changes: MyAds.Update calls ShowBannerAd while this is false and
        // HideBannerAd while it is true.
        BannerVisible = true;
    }

    void OnAdHidden()
    {
        if (debug) Debug.Log(GetType().ToString() + " - OnAdHidden() Fired.");

        // If a banner is still loaded and wanted, the next MyAds.Update shows it again.
        BannerVisible = false;
    }
}
