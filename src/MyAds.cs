/*
 * Downloads a settings text at start, turns it into switches for banner and full-screen ads, and
 * drives the ad SDK from those switches and AdmobAdListener's flags. Until the download finishes
 * the static defaults apply. MainGame calls the static Update every frame to load, show or hide
 * the banner according to ShowingBannerAds, which TryShowBannerAds and HideBannerAds set.
 */
using UnityEngine;
using System.Collections;

using AdmobLib;

public class MyAds : MonoBehaviour
{
    /// <summary>
    /// Cleared when the request fails, when no lines are parsed, or when the first line is not ON;
    /// TryShowFullScreen and TryShowBannerAds do nothing while it is false.
    /// </summary>
    public static bool ENABLE_ADS = true;
    public static bool NO_INTERNET = false;

    public static bool SHOW_IN_GAME = true;
    public static bool SHOW_FULLSCREEN = true;

    static bool ShowingBannerAds = false;

    /// <summary>
    /// Eligible TryShowFullScreen calls per interstitial, from the fourth settings line; without
    /// that line it stays 0, so every eligible call shows an ad.
    /// </summary>
    static int FullScreenCounter;
    static int CurrentScreenCounter = 0;

    /// <summary>
    /// Where the ad settings are read from at start.
    /// </summary>
    public string address;

    void Start()
    {
        StartCoroutine(InitLoadDataFromURL(address));
    }

    public static System.Collections.IEnumerator InitLoadDataFromURL(string address)
    {
        WWW www = new WWW(address);

        // Resumes once the download has finished or failed.
        yield return www;

        if (www.error == null)
        {
            NO_INTERNET = false;

            string loadedWebsiteText = www.text;
            www.Dispose();

            string builder = string.Empty;
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

            {
                for (int i = 0; i < loadedWebsiteText.Length; i++)
                {
                    if(loadedWebsiteText[i] == '|')
                    {
                        // Skips the '|' and the next two characters: for "|xyON\nOFF\n|" reading
                        // starts at the O and the loop yields the lines "ON" and "OFF".
                        i += 3;

                        while (i < loadedWebsiteText.Length)
                        {
                            var chr = loadedWebsiteText[i];

                            // Allowed characters build the current line, a line break closes it, a
                            // second '|' ends parsing, and anything else is dropped; characters
                            // gathered after the last line break are never added.
                            if ((chr >= 'a' && chr <= 'z') || (chr >= 'A' && chr <= 'Z') ||
                                (chr >= '0' && chr <= '9') || chr == ' ' || chr == '\t' || chr == '/' || chr == '.' || chr == '_' || chr == ':')
                            {
                                builder += chr;
                            }
                            else
                            {
                                if (chr == '\n' || chr == '\r')
                                {
                                    lines.Add(builder);
                                    builder = string.Empty;
                                }
                                else
                                    if (chr == '|')
                                {
                                    break;
                                }
                            }

                            i++;
                        }

                        // Only the first '|' section is read.
                        break;
                    }
                }
            }

            if (lines.Count > 0)
            {
                if (lines.Count >= 1)
                {
                    // The match is exact and case-sensitive, so "on" or "ON " turns ads off.
                    if (lines[0] == "ON")
                    {
                        ENABLE_ADS = true;
                        NO_INTERNET = false;
                    }
                    else
                    {
                        ENABLE_ADS = false;
                        NO_INTERNET = false;
                        Debug.Log("Found the word: \"" + lines[0] + "\"");
                    }
                }
                
                if(lines.Count >= 2)
                {
                    if (lines[1] == "ON")
                    {
                        SHOW_IN_GAME = true;
                        Debug.Log("Found the word(SHOW_IN_GAME)T: \"" + lines[1] + "\"");
                    }
                    else
                    {
                        SHOW_IN_GAME = false;
                        Debug.Log("Found the word(SHOW_IN_GAME): \"" + lines[1] + "\"");
                    }
                }

                if (lines.Count >= 3)
                {
                    if (lines[2] == "ON")
                    {
                        SHOW_FULLSCREEN = true;
                        Debug.Log("Found the word(SHOW_IN_GAME)T: \"" + lines[2] + "\"");
                    }
                    else
                    {
                        SHOW_FULLSCREEN = false;
                        Debug.Log("Found the word(SHOW_FULLSCREEN): \"" + lines[2] + "\"");
                    }
                }

                if (lines.Count >= 4)
                {
                    int count = 0;

                    // A line that is not an integer leaves FullScreenCounter unchanged.
                    if (int.TryParse(lines[3], out count))
                    {
                        FullScreenCounter = count;
                    }
                    Debug.Log("Parsed the num(SHOW_IN_GAME)T: \"" + count + "\"");
                }
            }
            else
            {
                ENABLE_ADS = false;
                NO_INTERNET = false;
                Debug.Log("Zero Lines");
            }
        }
        else
        {
            // The only path that sets NO_INTERNET true.
            Debug.Log("Found Errors : " + www.error);

            ENABLE_ADS = false;
            NO_INTERNET = true;

            www.Dispose();
        }

        Debug.Log(("ADS_ENABLED : " + MyAds.ENABLE_ADS));
    }
    
    public static void Update()
    {
        // Shows a loaded banner that is not visible, otherwise requests one unless a load is
        // pending; the listener's handlers clear the pending flag.
        if(ShowingBannerAds)
        {
            if (AdmobAdListener.BannerLoaded)
            {
                if (!AdmobAdListener.BannerVisible)
                {
                    AdmobAd.Instance().ShowBannerAd();                    
                }
            }
            else
            {
                if (!AdmobAdListener.BannerIsLoading)
                {
                    AdmobAdListener.BannerIsLoading = true;
                    AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SMART_BANNER, AdmobAd.AdLayout.BOT_CENTER, true);
                }
            }
        }
        else
        {
            if (AdmobAdListener.BannerVisible)
            {
                AdmobAd.Instance().HideBannerAd();
            }
        }
    }

    /// <summary>
    /// Returns true only when this call shows an interstitial. The counter drops only on calls that
    /// find an ad loaded and not visible, and a show resets it to FullScreenCounter. With
    /// FullScreenCounter 3, the first eligible call goes 0 to -1 and shows, the next two leave 2
    /// and 1, and the fourth reaches 0 and shows. With no ad loaded, one load is started and false
    /// is returned.
    /// </summary>
    public static bool TryShowFullScreen()
    {
        if (MyAds.ENABLE_ADS)
        {
            if (AdmobAdListener.InterstitialLoaded)
            {
                if (!AdmobAdListener.InterstitialVisible)
                {
                    CurrentScreenCounter--;

                    if(CurrentScreenCounter <= 0)
                    {
                        CurrentScreenCounter = FullScreenCounter;

                        AdmobAd.Instance().ShowInterstitialAd();

                        return true;
                    }
                }
            }
            else
            {
                if (!AdmobAdListener.InterstitialIsLoading)
                {
                    AdmobAdListener.InterstitialIsLoading = true;
                    AdmobAd.Instance().LoadInterstitialAd(true);
                }
            }
        }

        return false;
    }

    public static void HideFullScreen()
    {

    }

    /// <summary>
    /// Only sets the flag that Update acts on, and only while ads are enabled; HideBannerAds clears
    /// it unconditionally.
    /// </summary>
    public static void TryShowBannerAds()
    {
        if(MyAds.ENABLE_ADS)
        {
            ShowingBannerAds = true;
        }
    }

    public static void HideBannerAds()
    {
        ShowingBannerAds = false;
    }
}
