/*
 * Drives the game through its game-over flows on top of the Play base class. Each test seeds
 * PlayerPrefs, launches, usually starts and loses a run, then issues click and wait commands. It
 * then checks the panels, the saved prefs and the console text that the ad, store, share and
 * leaderboard calls print. The Reward property reads the one gem label that gifts, videos and
 * bonus words all share, so any test that reads it must first wait for the reward screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameOverTests : Play
{
  /// <summary>
  /// Reads the count label under reward_Gems, so it is only meaningful after a reward screen has
  /// opened.
  /// </summary>
  string Reward => Text(game.rewardContainer.transform.Find("reward_Gems").Find("countField").gameObject);

  [Fact]
  public void GameOverShowsItsPanelsAndRetryReturnsToTheMenu()
  {
    // With a best of 100, a miss at score 0 is far below half the best, so no revive should come
    // before the game-over panels.
    PlayerPrefs.SetInt("bestScore", 100);
    Launch();
    Start();
    Lose();
    Assert.True(game.videoPanel.activeSelf && game.giftPanel.activeSelf);
    Do("click Retry");
    Assert.True(game.menuContainer.activeSelf);
    Assert.False(game.gameoverContainer.activeSelf || game.videoPanel.activeSelf);
  }

  [Fact]
  public void FreeGiftGivesGemsStartsTheNextIntervalAndOffersOneMoreForAVideo()
  {
    // Counter 0 is the first gift, which the GiftGems rows show is worth 100 gems on an empty
    // purse.
    PlayerPrefs.SetInt("giftProgressCounter", 0);
    Launch();
    Start();
    Lose();
    Do("click OpenGemsReward false", "wait 4");
    Assert.True(game.rewardContainer.activeSelf);
    Assert.Equal("+100", Reward);
    // The 100 gems land in the saved rubies pref as well as on the label, so gems and rubies are
    // one currency.
    Assert.Equal(100, PlayerPrefs.GetInt("rubies"));
    Assert.False(game.giftTimer.Ready());
    Assert.True(game.rewardOneMorePanel.activeSelf);
    // The one-more video adds 20 on top: 100 + 20 gives the 120 checked below.
    Do("click StartVideo", "wait 2.5");
    Assert.Equal("+20", Reward);
    Assert.Equal(120, game.rubies);
    Do("click CloseReward");
    Assert.True(game.giftReminderPanel.activeSelf && !game.giftPanel.activeSelf);
    // The reminder counts down in h:mm:ss, here with under a minute left on the next gift
    // interval.
    Assert.Matches(@"^0:00:[0-5]\d$", Text(game.giftReminderPanel.transform.Find("Timer").gameObject));
  }

  // the gift's gems: half a ball, but the third gift brings a ball near, rounded up to 5
  [Theory]
  [InlineData(0, 0, 100)]
  [InlineData(1, 0, 100)]
  [InlineData(1, 97, 85)]
  [InlineData(1, 190, 70)]
  [InlineData(1, 250, 35)]
  public void GiftGems(int giftProgressCounter, int rubies, int gems)
  {
    PlayerPrefs.SetInt("giftProgressCounter", giftProgressCounter);
    PlayerPrefs.SetInt("rubies", rubies);
    Launch();
    // Claims the gift straight from the menu, without playing a run first.
    Do("click OpenGemsReward false", "wait 2");
    Assert.Equal("+" + gems, Reward);
    // Each row checks the new total as well, for example 97 rubies plus 85 gems must end at 182.
    Assert.Equal(rubies + gems, game.rubies);
  }

  [Fact]
  public void TwoHundredRubiesBuyARandomLockedBallThatIsPutOn()
  {
    PlayerPrefs.SetInt("rubies", 200);
    Launch();
    Start();
    Lose();
    Assert.True(game.ballPanel.activeSelf);
    // The price is taken from the 200 rubies, leaving 0, and one of the locked balls Ball2 to
    // Ball6 becomes the saved ball.
    Do("click OpenBallReward", "wait 2");
    string ball = PlayerPrefs.GetString("ball");
    Assert.Matches("^Ball[2-6]$", ball);
    Assert.Equal(0, game.rubies);
    Do("click CloseReward", "click Retry");
    // Assert.Same checks that the ball uses the shop item's own material object, not just an equal
    // colour.
    Assert.Same(game.shopBallsController.transform.GetChild(0).Find(ball).GetComponent<MeshRenderer>().material, game.ball.GetComponent<Renderer>().material);
  }

  [Fact]
  public void BelowTwoHundredRubiesTheBallReminderShowsWhatIsMissing()
  {
    PlayerPrefs.SetInt("rubies", 150);
    Launch();
    // Plays up to 30 runs and stops as soon as the ball reminder appears, so the test cannot loop
    // forever.
    for (int i = 0; i < 30 && !game.ballReminderPanel.activeSelf; i++)
    {
      Do("click Retry");
      Start();
      Lose();
    }
    Assert.False(game.ballPanel.activeSelf);
    // The reminder shows the rubies held against the 200 price.
    Assert.Equal("150/200", Text(game.ballReminderPanel.transform.Find("Text").gameObject));
  }

  [Fact]
  public void ACollectedBonusWordIsClaimedForRubiesUnlocksATileColourAndStartsTheNextWord()
  {
    // Four of the five BONUS letters are already collected, so one more letter completes the word.
    PlayerPrefs.SetInt("currentBonusWordProgress", 4);
    PlayerPrefs.SetInt("wordsCollected", 4);
    Launch();
    Start();
    Hop(1);
    game.bonusWordLetter.gameObject.SetActive(true);
    // Puts the letter 1.55 above the next tile so that the next landing picks it up.
    game.bonusWordLetter.position = NextTile.position + Vector3.up * 1.55f;
    Hop(1);
    Assert.Equal(5, PlayerPrefs.GetInt("currentBonusWordProgress"));
    Lose();
    Assert.True(game.bonusWordPanel.activeSelf);
    int rubies = game.rubies;
    Do("click BonusWordButtonClick", "wait 4");
    Assert.Equal("+50", Reward);
    Assert.Equal(rubies + 50, game.rubies);
    // Claiming raises the collected words from 4 to 5, the count the Tile2 label in MenuTests asks
    // for, which is why Tile2 is unlocked here.
    Assert.Equal(5, PlayerPrefs.GetInt("wordsCollected"));
    Assert.True(PlayerPrefs.HasKey("Tile2"));
    Assert.True(game.rewardContainer.transform.Find("reward_Gems").Find("ColorUnlocked").gameObject.activeSelf);
    Assert.Equal(0, game.currentBonusWordProgress);
    Assert.False(game.wordTimer.Ready());
    string word = PlayerPrefs.GetString("currentBonusWord");
    // The next word is shown as one "?" per letter, at most six, joined by spaces, so a 4-letter
    // word gives "? ? ? ?".
    string reminder = string.Join(" ", Enumerable.Repeat("?", Math.Min(6, word.Length)));
    Assert.Equal("<color=#AE3D77FF>" + reminder + "</color>", Text(game.bonusWordPanel.transform.GetChild(1).gameObject));
    Assert.True(game.rewardGetWordNowPanel.activeSelf);
    // Watching the video makes the word timer ready at once instead of waiting out its interval.
    Do("click StartVideo", "wait 1");
    Assert.True(game.wordTimer.Ready());
    Assert.True(game.bonusWordPanel.activeSelf && game.gameoverContainer.activeSelf);
  }

  [Fact]
  public void BonusWordProgressText()
  {
    Launch();
    game.currentBonusWordProgress = 2;
    // At progress 2 the first two letters are plain and the rest are wrapped in the given colour
    // tag, while full progress needs no tag at all.
    Assert.Equal("BO<color=#fff>NUS</color>", game.GetBonusTextProgressFormatted("#fff"));
    game.currentBonusWordProgress = 5;
    Assert.Equal("BONUS", game.GetBonusTextProgressFormatted("#fff"));
  }

  [Fact]
  public void AnAwesomeScoreSuggestsSharingAndShareHandsOnThePictureAndText()
  {
    // A best of 30 is beaten by the 45 hops below, which is what makes the share button flash.
    PlayerPrefs.SetInt("bestScore", 30);
    Launch();
    Start();
    Hop(45);
    Lose();
    Do("wait 3");
    Assert.True(game.shareButton.GetComponent<CustomButton>().isFlashing());
    Do("click Share", "wait 2");
    // The group captures the path of the picture that is shared with the text.
    Match shared = Regex.Match(Printed, @"share: I scored 45 points in #Hop Can you beat me\? https://itunes.apple.com/app/hop/id0000000000 \((.*)\)");
    Assert.True(shared.Success);
    // The file at that path must exist and start with the four given bytes.
    Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shared.Groups[1].Value).Take(4));
  }

  [Fact]
  public void BestScoreAndAchievementProgressAreReportedAndShown()
  {
    // A long play history is seeded so that the games achievements report the percentages checked
    // below.
    PlayerPrefs.SetInt("attempts", 100);
    Launch();
    Start();
    Hop(3);
    Lose();
    Do("click ShowLeaderboard", "click ShowAchievements");
    Assert.Contains("leaderboard: YOUR_LEADERBOARD_ID best 3\n", Printed);
    Assert.Contains("YOUR_ACHIEVEMENT_ID_SCORE1 6%", Printed);
    Assert.Contains("YOUR_ACHIEVEMENT_ID_GAMES1 100%", Printed);
    Assert.Contains("YOUR_ACHIEVEMENT_ID_GAMES2 40.4%", Printed);
  }

  [Fact]
  public void BannerAtStartInterstitialAtMostEvery30SecondsAndAVideoForGems()
  {
    Launch();
    Assert.Contains("ad: banner\n", Printed);
    // Pushes the private last-ad time back 30 seconds so that the first loss is allowed an
    // interstitial.
    typeof(CustomUtils).GetField("lastAdsTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.Now.AddSeconds(-30));
    Start();
    Lose();
    Assert.Single(Regex.Matches(Printed, "ad: interstitial"));
    Do("click StartVideo", "wait 2.5");
    Assert.Contains("ad: rewarded video", Printed);
    Assert.Equal("+20", Reward);
    Assert.Equal(20, game.rubies);
    Do("click CloseReward", "click Retry");
    Start();
    Lose();
    // The second loss comes within 30 seconds of the first ad, so the count of interstitials stays
    // at one.
    Assert.Single(Regex.Matches(Printed, "ad: interstitial"));
  }

  [Fact]
  public void RemovingAdsAsksTheStoreAndOnlyAPaidAnswerRemovesThemForGood()
  {
    Launch();
    // With nothing paid, both the purchase and the restore fail and ads stay on.
    Do("click TryRemoveAds", "click TryRestore");
    Assert.True(game.ads);
    Assert.Contains("store: purchase failed: com.telbetor.hop.remove_ads", Printed);
    // Marks the product as paid in the store used by the tests.
    AppStore.paidFor.Add("com.telbetor.hop.remove_ads");
    Do("click TryRemoveAds");
    Assert.False(game.ads);
    Assert.Contains("ad: banner removed", Printed);
    Launch();
    Assert.False(game.ads);
    // The relaunch shows no banner; "ad: banner removed" does not match here because the pattern
    // needs a newline right after "banner".
    Assert.Single(Regex.Matches(Printed, "ad: banner\n"));
  }
}
