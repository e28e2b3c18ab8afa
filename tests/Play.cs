using System;
using System.Globalization;
using System.IO;
using Heyzap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh game on empty prefs, as a player would, and plays it through the example's commands.
public abstract class Play : IDisposable
{
  protected GameScript game;
  readonly TextWriter console = Console.Out;
  readonly StringWriter printed = new StringWriter();

  protected Play()
  {
    PlayerPrefs.Load(null);
    HZIncentivizedAd.closedEarly = false;
    AppStore.paidFor.Clear();
    TelbetorPromo.countryGdpr = false;
    CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    Console.SetOut(printed);
  }

  public void Dispose() { Console.SetOut(console); }

  protected string Printed => printed.ToString();

  // starts the app (again, on the same prefs), waits for the menu and closes the what's-new panel; a returning player by default
  protected void Launch(int attempts = 5)
  {
    if (!PlayerPrefs.HasKey("attempts")) PlayerPrefs.SetInt("attempts", attempts);
    game = Scene.Load();
    Do("wait 3.2", "click CloseWhatsNew");
  }

  protected void Do(params string[] lines)
  {
    foreach (string line in lines) Commands.Run(game, line);
  }

  protected Transform NextTile => game.tilesPool[game.score == 0 ? 1 : 2];

  // taps to start and holds the finger down
  protected void Start() { Do("tap", "press"); }

  // drags each frame so that the ball lands offset away from the next tile's centre, for that many landings
  protected void Hop(int landings, float offset = 0f)
  {
    int score = game.score + landings;
    for (int frame = 0; frame < 10000 && game.score < score && !game.gameOver; frame++)
      Do(string.Format(CultureInfo.InvariantCulture, "drag {0}", (game.targetX - NextTile.position.z - offset) / 0.025f));
  }

  protected void Miss()
  {
    Hop(1, 5f);
    Assert.True(game.gameOver);
  }

  // misses, skips the revive if offered, and waits for the game-over screen
  protected void Lose()
  {
    Miss();
    Do("wait 2.6");
    if (game.reviveContainer.activeSelf) Do("click HideRevive");
    Do("wait 2");
    Assert.True(game.gameoverContainer.activeSelf);
  }

  protected static string Text(GameObject o) => o.GetComponent<UnityEngine.UI.Text>().text;
}
