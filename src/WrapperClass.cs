/*
 * Gates ads behind a played-count threshold, a master switch and the player's VIP level, and
 * passes rewarded-ad outcomes to static callbacks. ShowAd runs these checks and skips
 * interstitials for VIP players. In the test setting it grants non-interstitial rewards at once
 * through OnRewardGrantedHandler, which tracks analytics and invokes OnRewardGranted, so
 * subscribers should set the actions before calling ShowAd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class WrapperClass
{
    public const int NO_ADS_VIP_LEVEL = 1;
    public const int ADS_STARTING_LEVEL = 5; //ads unlock starting from level 5

    static bool _disableAllAds = true;
    public static bool disableAllAds
    {
        get
        {
          // With ADS_STARTING_LEVEL 5, a played count of 4 always disables ads; from 5 on, the
          // result comes from _disableAllAds.
          if (HOUtilities.GetHOPlayedCount() < ADS_STARTING_LEVEL)
          {
              return true;
          }
          else
          {
              return _disableAllAds;
          }
        }
    }

    #region Callback Action
    //show ad complete
    public static Action OnRewardGranted;
    //when user click cancel ad
    public static Action OnRewardDeclined;
    //when no any ads availabe
    public static Action OnRewardUnavailable;
    #endregion

    //check if any ad available for the moment
    public static bool IsAdReady(AdsID id)
    {
      if (disableAllAds)
      {
        return false;
      }

       // In the test setting every id reports ready; otherwise no ad is ever ready.
       if (Elvevan.HM4.Settings.testIapAndAds)
            return true;

        return false;
    }

    //play the ad
    public static void ShowAd(AdsID id)
    {
      if (disableAllAds)
      {
        return;
      }
      var thisVip = SaveManager.playerData.vipLevel;
      
      // Any VIP level of 1 or more blocks only interstitials; rewarded ads still go on.
      if (thisVip >= NO_ADS_VIP_LEVEL && id == AdsID.Interstitial)
      {
        Debug.Log("Don't show interstitial ads because VIP level is more than " + WrapperClass.NO_ADS_VIP_LEVEL);
        return;
      }
      
      
      Debug.Log("Show Ad: " + id);

      if (id == AdsID.Interstitial)
      {
        AppsFlyer.trackRichEvent("interstitial_ad_complete", new Dictionary<string, string>());
      }


      // Only in the test setting, and only for rewarded ids, the reward is granted immediately.
      if (Elvevan.HM4.Settings.testIapAndAds && id != AdsID.Interstitial)
      {
        OnRewardGrantedHandler(id);
      }
    }

    private static void OnRewardGrantedHandler(AdsID id)
    {
        Debug.Log("Reward Granted!");

        Core.Instance.analyticsManager.TrackEvent("rewarded_ad_complete");
        
        // The null check keeps the grant from throwing when nothing has subscribed.
        if (OnRewardGranted != null)
            OnRewardGranted();
    }

    private static void OnRewardDeclinedHandler()
    {
        Debug.Log("Reward declined");
        // The localized notice is shown before subscribers are told.
        Core.Instance.windowManager.ShowInfo(Lean.Localization.LeanLocalization.GetTranslationText("wait_ads_reward"));

        if (OnRewardDeclined != null)
            OnRewardDeclined();
    }

    private static void OnRewardUnavailableHandler()
    {
        Debug.Log("Reward unavailable");
        Core.Instance.windowManager.ShowInfo(Lean.Localization.LeanLocalization.GetTranslationText("no_ads_available"));

        if (OnRewardUnavailable != null)
            OnRewardUnavailable();
    }

    public static void IsGDPRRequired(Action OnGDPRRequired, Action OnGDPRNotRequired)
    {
       
    }

    public static void AcceptGDPROptIn()
    {

    }
}
