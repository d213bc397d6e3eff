/*
 * Shows Unity Ads in response to integer flags kept in PlayerPrefs. Each frame Update treats any
 * of four keys set to 1 as a request: it shows the ad type chosen in the Inspector for that event
 * and then resets the key to 0. Start clears all four keys first, so a flag left over from an
 * earlier session does not trigger an ad at launch. showAds routes each request to ShowUnityADS or
 * ShowUnityRewardVideo, and each of those shows an ad only when the ad service reports it is
 * ready. A fully watched rewarded video doubles the stored "Score".
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// Which ad type each event plays; these are set in the Inspector, and any of them may be
    /// either enum value.
    /// </summary>
    public AdCompany pauseAd, gameOverAd, levelClearAd, rewardVideo;

    [HideInInspector]
    static int adNumber=0;
    private static AdsManager instance;
    public enum AdCompany {UnityVideo, UnityRewardVideo }

    private menu_ads MenuAds;

    /// <summary>
    /// A false return means no ad was ready. Update clears the flag either way, so a request made
    /// while nothing is ready is dropped, not retried.
    /// </summary>
    private void showAds(AdCompany gamePlayAd)
    {
        switch (gamePlayAd)
        {
            case AdCompany.UnityVideo:

                if (!ShowUnityADS())
                {
                }
                break;
            case AdCompany.UnityRewardVideo:
                if (!ShowUnityRewardVideo())
                {
                }
                break;
           
            default:
                Debug.Log("Error");
                break;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.SetInt("adss_gameover", 0);
        PlayerPrefs.SetInt("adss_pause", 0);
        PlayerPrefs.SetInt("adss_clear", 0);
        PlayerPrefs.SetInt("adss_rewardVideo", 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Each flag is checked on its own, so several flags set in the same frame show several ads
        // in one Update. Resetting a flag after the call makes each request fire once.
        if (PlayerPrefs.GetInt("adss_gameover") == 1)
        {
            showAds(gameOverAd);
            PlayerPrefs.SetInt("adss_gameover", 0);
        }

        if (PlayerPrefs.GetInt("adss_clear") == 1)
        {
            showAds(levelClearAd);
            PlayerPrefs.SetInt("adss_clear", 0);
        }

        if (PlayerPrefs.GetInt("adss_pause") == 1)
        {
            showAds(pauseAd);
            PlayerPrefs.SetInt("adss_pause", 0);
        }
            if (PlayerPrefs.GetInt("adss_rewardVideo") == 1)
        {
            showAds(rewardVideo);
            PlayerPrefs.SetInt("adss_rewardVideo", 0);
        }
    }

   
  

    public bool ShowUnityADS()
    {
        // Returns true as soon as Show is called, not when the ad ends; the result callback runs
        // later.
        if (Advertisement.IsReady())
        {
            Advertisement.Show("video", new ShowOptions()
            {
                resultCallback = result =>
                {
                    switch (result)
                    {
                        case ShowResult.Finished:
                            break;
                        case ShowResult.Skipped:
                            break;
                        case ShowResult.Failed:
                            break;
                    }
                }
            });

            return true;
        }
        return false;
    }


    /// <summary>
    /// Same ready-check-then-show pattern, but it uses the "rewardedVideo" placement and grants a
    /// reward on completion.
    /// </summary>
    public bool ShowUnityRewardVideo()
    {
        // Check if UnityAds ready before calling Show method:
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", new ShowOptions()
            {
                resultCallback = result =>
                {
                    switch (result)
                    {
                        case ShowResult.Finished:
                            // Only a Finished result pays out. For example, a Score of 150 becomes
                            // 300. Only the stored pref changes, so any code that has already read
                            // Score has to read it again.
                            PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") * 2);
                            break;
                        case ShowResult.Skipped:
                            break;
                        case ShowResult.Failed:
                            break;
                    }
                }
            });
            return true;
        }  
        return false;
    }



}
