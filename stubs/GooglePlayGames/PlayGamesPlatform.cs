// Stand-in for Google Play Games (sign-in, leaderboard, achievements), which needs a phone and
// Google's servers. Its player signs in at once; it keeps each leaderboard's best score and each
// achievement's progress, and its screens print what it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
  public class PlayGamesPlatform : ISocialPlatform, ILocalUser
  {
    readonly Dictionary<string, long> scores = new Dictionary<string, long>();
    readonly Dictionary<string, double> progress = new Dictionary<string, double>();
    string defaultLeaderboard;

    public static PlayGamesPlatform Activate()
    {
      PlayGamesPlatform platform = new PlayGamesPlatform();
      Social.Active = platform;
      return platform;
    }

    public ILocalUser localUser => this;
    public bool authenticated { get; private set; }

    public void Authenticate(Action<bool> callback)
    {
      authenticated = true;
      callback(true);
    }

    public void SetDefaultLeaderboardForUI(string leaderboardId) { defaultLeaderboard = leaderboardId; }

    public void ReportScore(long score, string board, Action<bool> callback)
    {
      scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
      callback(true);
    }

    public void ReportProgress(string achievementID, double percent, Action<bool> callback)
    {
      progress[achievementID] = Math.Max(percent, progress.GetValueOrDefault(achievementID));
      callback(true);
    }

    public void ShowLeaderboardUI()
    {
      Console.WriteLine("leaderboard: " + defaultLeaderboard + " best " + scores.GetValueOrDefault(defaultLeaderboard ?? ""));
    }

    public void ShowAchievementsUI()
    {
      Console.WriteLine("achievements: " + string.Join(", ", progress.Select(a => a.Key + " " + a.Value.ToString("0.#") + "%")));
    }
  }
}

// CustomUtils names this namespace; it calls nothing in it
namespace GooglePlayGames.BasicApi.Multiplayer { }
