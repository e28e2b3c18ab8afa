// Stand-in for the Heyzap ads SDK, which only works on a phone against its ad servers. Fetch makes
// one ad ready; showing it prints a line (the ad the player would see) and reports to the listener.
using System;

namespace Heyzap
{
  public static class HeyzapAds
  {
    public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
    public static void Start(string publisherId, int flags) { }
    public static void HideDebugLogs() { }
    public static void HideThirdPartyDebugLogs() { }
    public static void SetGdprConsent(bool consent) { }
    public static void PauseExpensiveWork() { }
    public static void ResumeExpensiveWork() { }
    public static void ShowMediationTestSuite() { Console.WriteLine("ad: mediation test suite"); }
  }

  public class HZBannerShowOptions
  {
    public const string POSITION_BOTTOM = "bottom";
    public string Position;
  }

  public static class HZBannerAd
  {
    public delegate void AdDisplayListener(string adState, string adTag);
    static AdDisplayListener listener;

    public static void SetDisplayListener(AdDisplayListener l) { listener = l; }

    public static void ShowWithOptions(HZBannerShowOptions options)
    {
      Console.WriteLine("ad: banner");
      listener?.Invoke("loaded", "");
    }

    public static void Hide() { Console.WriteLine("ad: banner hidden"); }
    public static void Destroy() { Console.WriteLine("ad: banner removed"); }
  }

  // one kind of ad: Fetch makes one ready, showing it prints it and uses it up
  public class HZAdUnit<TListener> where TListener : Delegate
  {
    protected static TListener listener;
    static bool available;

    public static void SetDisplayListener(TListener l) { listener = l; }
    public static void Fetch() { available = true; }
    public static bool IsAvailable() => available;

    protected static bool Take(string ad)
    {
      if (!available) return false;
      available = false;
      Console.WriteLine("ad: " + ad);
      return true;
    }
  }

  public class HZInterstitialAd : HZAdUnit<HZInterstitialAd.AdDisplayListener>
  {
    public delegate void AdDisplayListener(string adState, string adTag);

    public static void Show()
    {
      if (!Take("interstitial")) return;
      listener?.Invoke("show", "");
      listener?.Invoke("hide", "");
    }
  }

  public class HZIncentivizedAd : HZAdUnit<HZIncentivizedAd.AdDisplayListener>
  {
    public delegate void AdDisplayListener(string adState, string adTag);
    // a test's own call makes the viewer close the next videos before their end
    public static bool closedEarly;

    public static void Show()
    {
      if (Take("rewarded video")) listener?.Invoke(closedEarly ? "incentivized_result_incomplete" : "incentivized_result_complete", "");
    }
  }
}
