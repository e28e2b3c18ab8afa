/*
 * Turns one typed line into a player action and moves the game on by whole frames of FRAME
 * seconds. Run splits the line and then does one of two things. Finger and key commands go to
 * Input. A click finds a public method on GameScript, or on one of its fields, by reflection and
 * invokes it. Frames is the only caller of Engine.RunFrame in this file, and it stops once
 * Application.quitting is true. Show builds one status line from GameScript fields, PlayerPrefs
 * and on-screen texts, and runs no frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

// The player's actions, as the engine would report them to the game. Each command but show runs
// at least one frame of 1/60 s.
public static class Commands
{
  /// <summary>
  /// The fixed step given to Engine.RunFrame for every frame; wait turns seconds into frames by
  /// dividing by it.
  /// </summary>
  public const float FRAME = 1f / 60f;
  // the example runs the frames as a phone would, 60 a second; the tests run them at once
  public static bool realTime;

  public static void Run(GameScript game, string line)
  {
    // At most three pieces: the command, its first argument and the rest of the line with its
    // spaces kept, so "click A b c" passes "b c". A command that needs an argument but has none
    // fails at words[1] with IndexOutOfRangeException.
    string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) return;
    // Read once, before the command, so press, release and tap act where the mouse already is and
    // drag moves from there.
    Vector3 finger = Input.mousePosition;
    switch (words[0])
    {
      case "wait":
        // Rounded up to whole frames: wait 0.01 is 0.6 of a frame and runs 1; zero or a negative
        // time runs none.
        Frames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / FRAME));
        break;
      case "press":
        Finger(finger, true);
        break;
      case "release":
        Finger(finger, false);
        break;
      case "tap":
        Finger(finger, true);
        Finger(finger, false);
        break;
      case "drag":
        // Moves the finger that many pixels along x and keeps it down; no release follows.
        Finger(finger + Vector3.right * float.Parse(words[1], CultureInfo.InvariantCulture), true);
        break;
      case "key":
        Input.PressKey(Enum.Parse<KeyCode>(words[1]));
        Frames(1);
        break;
      case "click":
        Click(game, words[1], words.Length > 2 ? words[2] : null);
        Frames(1);
        break;
      case "pause":
      case "resume":
        Engine.Pause(words[0] == "pause");
        Frames(1);
        break;
      case "show":
        Console.WriteLine(Show(game));
        break;
      case "quit":
        Application.Quit();
        break;
      default:
        throw new ArgumentException("unknown command: " + words[0]);
    }
  }

  public static void Frames(int count)
  {
    for (int i = 0; i < count && !Application.quitting; i++)
    {
      Engine.RunFrame(FRAME);
      if (realTime) Thread.Sleep(1000 / 60);
    }
  }

  static void Finger(Vector3 position, bool down)
  {
    Input.SetMouse(position, down);
    Frames(1);
  }

  // what a UI button wired to that method does: on GameScript, or on the GameScript field named before the dot
  static void Click(GameScript game, string call, string arg)
  {
    object target = game;
    int dot = call.IndexOf('.');
    // dot > 0, so a leading dot is not read as an empty field name; shopBallsController.SelectItem
    // calls SelectItem on the object in that field.
    if (dot > 0)
    {
      target = Field(game, call.Substring(0, dot));
      call = call.Substring(dot + 1);
    }
    if (!Pressable(game, call)) throw new ArgumentException("the button for " + call + " can't be pressed yet");
    // The first public method of that name whose parameters fit the argument. With an argument it
    // needs at least one parameter, and every parameter after the first must have a default.
    // Without an argument, every parameter must have a default.
    MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == call && m.GetParameters().Length >= (arg == null ? 0 : 1)
      && m.GetParameters().Skip(arg == null ? 0 : 1).All(p => p.HasDefaultValue));
    if (method == null) throw new MissingMethodException("no button calls " + call);
    // The argument fills the first parameter after conversion by Value; the rest take their
    // defaults.
    object[] values = method.GetParameters().Select((p, i) => i == 0 && arg != null ? Value(game, p.ParameterType, arg) : p.DefaultValue).ToArray();
    method.Invoke(target, values);
  }

  // the revive's buttons take no press until they are shown: the accept one is interactable once its
  // countdown runs, the skip one once it has grown in
  static bool Pressable(GameScript game, string call)
  {
    if (!game.reviveContainer.activeSelf) return true;
    if (call == "StartVideo") return game.reviveAcceptButton.GetComponent<Button>().interactable;
    // HideRevive waits until the skip button's x scale is positive; any other method passes.
    return call != "HideRevive" || game.reviveSkipButton.transform.localScale.x > 0;
  }

  static object Value(GameScript game, Type type, string arg)
  {
    // A GameObject argument names a GameScript field, and that field's object is passed.
    if (type == typeof(GameObject)) return Field(game, arg);
    if (type == typeof(string)) return arg;
    // Other types are parsed with the invariant culture, so 1.5 is written with a dot; text that
    // does not fit throws FormatException.
    return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
  }

  static object Field(GameScript game, string name)
  {
    FieldInfo field = typeof(GameScript).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
    if (field == null) throw new ArgumentException("GameScript has no field " + name);
    return field.GetValue(game);
  }

  // one line of what the screen shows
  public static string Show(GameScript game)
  {
    string word = (string)Field(game, "currentBonusWord");
    List<string> open = new List<string>();
    foreach (string name in new[] { "loadingIndicator", "menuContainer", "gameContainer", "reviveContainer", "gameoverContainer", "rewardContainer",
      "shopContainer", "settingsContainer", "sharePic", "whatsNewPanel", "videoPanel", "ratePanel", "giftPanel", "giftReminderPanel", "ballPanel",
      "ballReminderPanel", "likePanel", "floorsPanel", "bonusWordPanel", "rewardOneMorePanel", "rewardGetWordNowPanel" })
    {
      // activeInHierarchy, so a panel counts only when its parents are active too; names are
      // shortened, bonusWordPanel to bonusWord.
      if (((GameObject)Field(game, name)).activeInHierarchy) open.Add(name.Replace("Container", "").Replace("Panel", ""));
    }
    if (game.rewardContainer.activeSelf)
    {
      Transform gems = game.rewardContainer.transform.Find("reward_Gems");
      Transform shown = gems.gameObject.activeSelf ? gems.Find("countField") : game.rewardContainer.transform.Find("reward_Ball").Find("text");
      open.Add("(reward " + shown.GetComponent<Text>().text + ")");
    }
    if (game.ballReminderPanel.activeInHierarchy) open.Add("(" + game.ballReminderPanel.transform.Find("Text").GetComponent<Text>().text + ")");
    // tilesPool[1] at score 0 and tilesPool[2] after, so the pool needs at least three tiles.
    Transform next = game.tilesPool[game.score == 0 ? 1 : 2];
    return string.Format(CultureInfo.InvariantCulture,
      "score {0} best {1} rubies {2} attempts {3} | mode {4} stage {5} | words {6} word {7} {8}/{9} | sound {10} haptics {11} theme {12} ads {13} | ball {14} tile {15} | open: {16} | gift {17} word {18} | ball x {19:0.00} z {20:0.00} | next tile x {21:0.00} z {22:0.00}",
      game.score, game.bestScore, game.rubies, game.attempts, Field(game, "gameMode"), PlayerPrefs.GetInt("stage", 1),
      game.wordsCollected, word, game.currentBonusWordProgress, word.Length,
      OnOff(PlayerPrefs.GetInt("sound", 1) == 1), OnOff(game.tapticEnabled), PlayerPrefs.GetInt("useNightTheme", 0) == 1 ? "night" : "day", OnOff(game.ads),
      PlayerPrefs.GetString("ball", "Default"), PlayerPrefs.GetString("tile", "DefaultTile"), string.Join(" ", open),
      Countdown(game.giftTimer), Countdown(game.wordTimer),
      game.ballTransform.position.x, game.ballTransform.position.z, next.position.x, next.position.z);
  }

  static string OnOff(bool on) => on ? "on" : "off";

  static string Countdown(CustomTimer timer) => timer.Ready() ? "ready" : timer.observers[0].textField.text;
}
