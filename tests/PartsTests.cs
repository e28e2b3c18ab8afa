/*
 * Tests the shop, the item unlocking, the timers and the sound manager on their own. Item finds a
 * shop entry's material by name under the shop's first child, so a selected ball or tile can be
 * compared with what the game shows. The timer tests read the saved gift end time as a DateTime
 * binary string. They check that pausing, quitting and reloading the app never move that end time.
 * The sound test follows how pitched sounds are spread over a fixed set of sources.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class PartsTests : Play
{
  Material Item(ShopController shop, string name) => shop.transform.GetChild(0).Find(name).GetComponent<MeshRenderer>().material;

  [Fact]
  public void ShopPutsOnAndKeepsAChosenUnlockedItemAndRefusesALockedOne()
  {
    // A pref value of 1 is what marks an item as unlocked.
    PlayerPrefs.SetInt("Ball2", 1);
    Launch();
    Do("click OpenShop");
    Assert.True(game.shopContainer.activeSelf && game.shopBallsController.gameObject.activeSelf);
    // Ball3 is locked, so selecting it is refused and the saved ball stays Default.
    Do("click shopBallsController.SelectItem Ball3");
    Assert.Equal("Default", PlayerPrefs.GetString("ball"));
    Do("click shopBallsController.SelectItem Ball2");
    Assert.Equal("Ball2", PlayerPrefs.GetString("ball"));
    Assert.Same(Item(game.shopBallsController, "Ball2"), game.ball.GetComponent<Renderer>().material);
    // Random picks only among the unlocked items, here Default or Ball2.
    Do("click shopBallsController.SelectItem Random");
    Assert.Contains(game.ball.GetComponent<Renderer>().material, new[] { Item(game.shopBallsController, "Default"), Item(game.shopBallsController, "Ball2") });
    Do("click SwitchShopTabs shopTilesButton");
    Assert.True(game.shopTilesController.gameObject.activeSelf && !game.shopBallsController.gameObject.activeSelf);
    PlayerPrefs.SetInt("Tile5", 1);
    // Waits half a second before the tile material takes the new colour.
    Do("click shopTilesController.SelectItem Tile5", "wait 0.5");
    Assert.Equal("Tile5", PlayerPrefs.GetString("tile"));
    Assert.Equal(Item(game.shopTilesController, "Tile5").color, game.tilesMaterial.color);
    Do("click CloseShop");
    Assert.True(game.menuContainer.activeSelf && !game.shopContainer.activeSelf);
    Launch();
    Do("wait 0.5");
    // After a relaunch the saved tile colour is applied again.
    Assert.Equal(Item(game.shopTilesController, "Tile5").color, game.tilesMaterial.color);
  }

  [Fact]
  public void ShopCountsUnlockedItemsAndPicksOnlyLockedOnesToUnlock()
  {
    Launch();
    ShopController balls = game.shopBallsController;
    // Only Default is unlocked on fresh prefs.
    Assert.Equal(1, balls.unlocked);
    for (int i = 0; i < 20; i++) Assert.Matches("^Ball[2-6]$", balls.GetRandomLocked());
    for (int i = 2; i <= 5; i++) PlayerPrefs.SetInt("Ball" + i, 1);
    // With Ball2 to Ball5 unlocked, Ball6 is the only locked ball left to pick.
    Assert.Equal("Ball6", balls.GetRandomLocked());
    balls.Unlock("Ball6");
    Assert.Equal(6, balls.unlocked);
    Assert.False(balls.HasAvailableLockedItems());
    // Unlocking also puts the item on, so Ball6 becomes the saved ball.
    Assert.Equal("Ball6", PlayerPrefs.GetString("ball"));
  }

  [Fact]
  public void GiftCountdownGoesOnAcrossPauseAndRestart()
  {
    Launch();
    Start();
    Lose();
    Do("click OpenGemsReward false", "wait 2", "click CloseReward");
    string countdown = Text(game.giftReminderPanel.transform.Find("Timer").gameObject);
    // Right after the gift is claimed, 10 to 29 seconds remain.
    Assert.Matches(@"^0:00:[12]\d$", countdown);
    Do("pause");
    // The end time is stored as the binary form of a DateTime.
    DateTime end = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("giftTimer")));
    Assert.InRange((end - DateTime.Now).TotalSeconds, 15, 20);
    Do("resume", "quit");
    game = Scene.Load();
    Do("wait 1", "pause", "resume", "quit");
    Launch();
    Do("wait 1.1");
    Assert.False(game.giftTimer.Ready());
    // None of the pauses, resumes, quits and reloads has moved the stored end time.
    Assert.Equal(end.ToBinary().ToString(), PlayerPrefs.GetString("giftTimer"));
  }

  [Fact]
  public void TimerShowsItsTwoFormatsAndCallsBackWhenReady()
  {
    Launch();
    game.giftTimer.Reset(3725);
    // 3725 seconds is 1 h 2 min 5 s, shown as 1:02:05, or 1:02:04 if a second has passed.
    Assert.Matches("^1:02:0[45]$", game.giftTimer.observers[0].textField.text);
    game.wordTimer.Reset(65);
    // Under an hour the format drops the hours and pads the minutes to two digits: 65 seconds
    // shows 01:05.
    Assert.Matches("^01:0[45]$", game.wordTimer.observers[0].textField.text);
    game.wordTimer.Reset(1);
    game.wordTimer.observers[0].textField.gameObject.SetActive(true);
    // Both real time and game time pass before the check, so the 1-second timer has run out on
    // either clock.
    Thread.Sleep(1100);
    Do("wait 1.1");
    Assert.True(game.wordTimer.Ready());
    // A ready timer hides its own text field.
    Assert.False(game.wordTimer.observers[0].textField.gameObject.activeSelf);
  }

  [Fact]
  public void SoundManagerPlaysPitchedSoundsOnFreeSourcesAndNothingWhenSilent()
  {
    Launch();
    CustomSoundManager sound = game.soundManager;
    sound.PlaySound(CustomSoundEntry.HOP);
    Assert.Same(sound.sounds[(int)CustomSoundEntry.HOP], sound.sourceDefault.lastPlayed);
    float[] pitches = { 1.1f, 1.2f, 1.3f, 1.4f };
    foreach (float pitch in pitches) sound.PlaySound(CustomSoundEntry.CLOCK, pitch);
    // There are three pitch sources, and the fourth sound takes the first one again: 1.1, 1.2, 1.3
    // becomes 1.4, 1.2, 1.3.
    Assert.Equal(new[] { 1.4f, 1.2f, 1.3f }, sound.pitchSources.ConvertAll(s => s.pitch));
    sound.SetSound(false);
    sound.PlaySound(CustomSoundEntry.FAIL);
    Assert.Same(sound.sounds[(int)CustomSoundEntry.HOP], sound.sourceDefault.lastPlayed);
    // Turning sound off is saved as sound = 0, and the fail sound is not played.
    Assert.Equal(0, PlayerPrefs.GetInt("sound"));
  }
}
