// Stand-in for the Unity engine (UnityEngine): events, the UI event system and Social.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Events
{
  public class UnityEvent
  {
    readonly List<Action> listeners = new List<Action>();
    /// <summary>
    /// Takes a plain Action, where Unity's AddListener takes a UnityAction.
    /// </summary>
    public void AddListener(Action call) { listeners.Add(call); }
    public void RemoveAllListeners() { listeners.Clear(); }
    public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
  }

  public class UnityEvent<T>
  {
    readonly List<Action<T>> listeners = new List<Action<T>>();
    public void AddListener(Action<T> call) { listeners.Add(call); }
    public void RemoveAllListeners() { listeners.Clear(); }
    public void Invoke(T arg) { foreach (Action<T> call in listeners.ToArray()) call(arg); }
  }
}

namespace UnityEngine.EventSystems
{
  // no UI event system runs here: current stays null
  public class EventSystem : Behaviour
  {
    public static EventSystem current;
    public GameObject currentSelectedGameObject;
  }
}

namespace UnityEngine.SocialPlatforms
{
  public interface ILocalUser
  {
    bool authenticated { get; }
    void Authenticate(Action<bool> callback);
  }

  public interface ISocialPlatform
  {
    ILocalUser localUser { get; }
    void ReportScore(long score, string board, Action<bool> callback);
    void ReportProgress(string achievementID, double progress, Action<bool> callback);
    void ShowLeaderboardUI();
    void ShowAchievementsUI();
  }
}

namespace UnityEngine
{
  // hands each call on to the active platform, which the platform's Activate sets
  public static class Social
  {
    /// <summary>
    /// Null until a platform's Activate sets it, so a Social call before then throws; Unity instead
    /// falls back to a default platform.
    /// </summary>
    public static ISocialPlatform Active;
    public static ILocalUser localUser => Active.localUser;
    public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
    public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
  }
}
