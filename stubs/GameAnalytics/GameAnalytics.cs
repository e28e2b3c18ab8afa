// Stand-in for the GameAnalytics SDK: plain, it reports nowhere.
namespace GameAnalyticsSDK
{
  public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

  public static class GameAnalytics
  {
    /// <summary>
    /// Nothing is set up here, whereas the real SDK starts its session.
    /// </summary>
    public static void Initialize() { }
    public static void NewDesignEvent(string eventName) { }
    public static void NewDesignEvent(string eventName, float eventValue) { }
    public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) { }
    public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) { }
    public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score) { }
  }
}
