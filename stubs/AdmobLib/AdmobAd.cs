// Plain stand-in for the AdMob ad plug-in (AdmobLib): it serves blank ads. A load raises the received event, a show
// the shown or present event, a hide the hidden event; a full-screen ad stays until the player closes it.
using UnityEngine;

namespace AdmobLib
{
    public class AdmobAdAgent
    {
        public delegate void OnReceiveAd_Delegate();
        public delegate void OnFailedToReceiveAd_Delegate(string err);
        public delegate void OnPresentScreen_Delegate();
        public delegate void OnDismissScreen_Delegate();
        public delegate void OnLeaveApplication_Delegate();
        public delegate void OnReceiveAdInterstitial_Delegate();
        public delegate void OnFailedToReceiveAdInterstitial_Delegate(string err);
        public delegate void OnPresentScreenInterstitial_Delegate();
        public delegate void OnDismissScreenInterstitial_Delegate();
        public delegate void OnLeaveApplicationInterstitial_Delegate();
        public delegate void OnAdShown_Delegate();
        public delegate void OnAdHidden_Delegate();

        public static OnReceiveAd_Delegate OnReceiveAd;
        public static OnFailedToReceiveAd_Delegate OnFailedToReceiveAd;
        public static OnPresentScreen_Delegate OnPresentScreen;
        public static OnDismissScreen_Delegate OnDismissScreen;
        public static OnLeaveApplication_Delegate OnLeaveApplication;
        public static OnReceiveAdInterstitial_Delegate OnReceiveAdInterstitial;
        public static OnFailedToReceiveAdInterstitial_Delegate OnFailedToReceiveAdInterstitial;
        public static OnPresentScreenInterstitial_Delegate OnPresentScreenInterstitial;
        public static OnDismissScreenInterstitial_Delegate OnDismissScreenInterstitial;
        public static OnLeaveApplicationInterstitial_Delegate OnLeaveApplicationInterstitial;
        public static OnAdShown_Delegate OnAdShown;
        public static OnAdHidden_Delegate OnAdHidden;

        /// <summary>Keeps the first listener object; a later one is destroyed.</summary>
        public static void RetainGameObject(ref bool instanceFound, GameObject listener, GameObject[] children)
        {
            if (instanceFound) Object.Destroy(listener);
            instanceFound = true;
        }
    }

    public class AdmobAd
    {
        public enum BannerAdType { SMART_BANNER }
        public enum AdLayout { BOT_CENTER }

        static AdmobAd instance;

        bool bannerLoaded;
        bool interstitialLoaded;

        public bool BannerShowing { get; private set; }
        public bool InterstitialShowing { get; private set; }

        public static AdmobAd Instance()
        {
            if (instance == null) instance = new AdmobAd();
            return instance;
        }

        public void LoadBannerAd(BannerAdType type, AdLayout layout, bool startHidden)
        {
            bannerLoaded = true;
            AdmobAdAgent.OnReceiveAd?.Invoke();
        }

        public void ShowBannerAd()
        {
            if (!bannerLoaded) return;
            BannerShowing = true;
            AdmobAdAgent.OnAdShown?.Invoke();
        }

        public void HideBannerAd()
        {
            if (!BannerShowing) return;
            BannerShowing = false;
            AdmobAdAgent.OnAdHidden?.Invoke();
        }

        public void LoadInterstitialAd(bool startHidden)
        {
            interstitialLoaded = true;
            AdmobAdAgent.OnReceiveAdInterstitial?.Invoke();
        }

        public void ShowInterstitialAd()
        {
            if (!interstitialLoaded) return;
            interstitialLoaded = false;
            InterstitialShowing = true;
            AdmobAdAgent.OnPresentScreenInterstitial?.Invoke();
        }

        /// <summary>The player closes the full-screen ad.</summary>
        public void CloseInterstitialAd()
        {
            if (!InterstitialShowing) return;
            InterstitialShowing = false;
            AdmobAdAgent.OnDismissScreenInterstitial?.Invoke();
        }
    }
}
