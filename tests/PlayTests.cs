/*
 * Tests the run itself, driving the ball through the Play helpers. A landing at offset 0 hits a
 * tile's centre, offset 1 lands off-centre but still on the tile, and Miss uses offset 5. Each
 * test checks the score and the counters, the perfect-hop bonus, ruby pickups, stages mode, and
 * the revive offer together with its outcomes.
 */
using UnityEngine;
using Xunit;

public class PlayTests : Play
{
  [Fact]
  public void EndlessPlayScoresEachTileSpeedsUpChangesColourAndKeepsANewBest()
  {
    Launch();
    Start();
    Assert.False(game.gameOver);
    Color first = game.tilesMaterial.color;
    Hop(20);
    Assert.Equal(20, game.score);
    Assert.Equal("20", Text(game.scoreCounter));
    Assert.True(game.ballSpeed > game.defaultBallSpeed);
    // After 20 tiles the tile colour has moved on to index 2.
    Assert.Equal(2, game.currentColor);
    Lose();
    Assert.NotEqual(first, game.tilesMaterial.color);
    Assert.Equal(20, game.bestScore);
    // Beating a best of 0 shows NEW BEST and saves the score.
    Assert.Equal("NEW BEST", Text(game.gameplayBestCounter));
    Assert.Equal(20, PlayerPrefs.GetInt("bestScore"));
  }

  [Fact]
  public void SixPerfectHopsStartTheBonusWithRisingSoundAndAPlainLandingEndsIt()
  {
    Launch();
    Start();
    // Six centred landings in a row start the perfect bonus, with the 1.5 pitch on one source.
    Hop(6);
    Assert.True(game.ballPerfectParticles.isPlaying);
    Assert.Contains(game.perfectRings, ring => ring.gameObject.activeSelf);
    Assert.Contains(game.soundManager.pitchSources, source => source.pitch == 1.5f);
    // An off-centre landing still scores but ends the bonus.
    Hop(1, 1f);
    Assert.False(game.gameOver);
    Assert.False(game.ballPerfectParticles.isPlaying);
  }

  [Fact]
  public void LandingOnATileWithARubyCollectsIt()
  {
    Launch();
    Start();
    // Reuses a ruby already on the next tile, or else an inactive one, and puts it on the next
    // tile.
    Transform ruby = game.rubiesPool.Find(r => r.parent == NextTile) ?? game.rubiesPool.Find(r => !r.gameObject.activeSelf);
    ruby.gameObject.SetActive(true);
    ruby.parent = NextTile;
    Hop(1);
    Assert.False(ruby.gameObject.activeSelf);
    Assert.Equal(1, game.rubies);
    Assert.Equal("1", Text(game.rubiesCounter));
    Assert.Equal(1, PlayerPrefs.GetInt("rubies"));
  }

  [Fact]
  public void StagesModeShowsTheStageCompletesItAtTheFinishAndAMissFailsIt()
  {
    Launch();
    Do("click ToggleGameMode");
    Start();
    // In stages mode the counter shows the stage number, not the score.
    Assert.Equal("1", Text(game.scoreCounter));
    // Hop stops at the finish, before all 99 landings, once the stage ends the run.
    Hop(99);
    Assert.True(game.finishSign.activeSelf);
    Do("wait 3");
    Assert.Equal(2, PlayerPrefs.GetInt("stage"));
    Assert.True(game.gameoverContainer.activeSelf);
    Do("click Retry");
    Start();
    Assert.Equal("2", Text(game.scoreCounter));
    Lose();
    // A failed stage keeps the stage reached, 2, instead of going back.
    Assert.Equal(2, PlayerPrefs.GetInt("stage"));
  }

  [Fact]
  public void AcceptedReviveShowsAVideoAndPutsTheBallBackOnTheTrack()
  {
    PlayerPrefs.SetInt("bestScore", 4);
    Launch();
    Start();
    // A score of 2 is half of the best of 4, which is enough for the revive offer.
    Hop(2);
    Miss();
    Do("wait 1.2", "click StartVideo", "wait 1");
    Assert.Contains("ad: rewarded video", Printed);
    Assert.False(game.reviveContainer.activeSelf);
    Assert.True(game.tapToPlay.activeSelf);
    Start();
    Hop(1);
    Assert.False(game.gameOver);
    Assert.True(game.score > 2);
  }

  // a miss at half the best or more offers a revive; skipping it, running out or a cancelled video ends the game
  [Theory]
  [InlineData(1, null)]
  [InlineData(2, "click HideRevive")]
  [InlineData(2, "wait 6")]
  [InlineData(2, "cancel")]
  public void ReviveRule(int score, string action)
  {
    // With a best of 4, a score of 1 is under half and gets no offer, while a score of 2 is
    // exactly half and does.
    PlayerPrefs.SetInt("bestScore", 4);
    Launch();
    Start();
    Hop(score);
    Miss();
    Do("wait 2.6");
    Assert.Equal(action != null, game.reviveContainer.activeSelf);
    if (action == "cancel")
    {
      // A video closed early counts as cancelled, so the run ends as if the revive was skipped.
      Heyzap.HZIncentivizedAd.closedEarly = true;
      action = "click StartVideo";
    }
    if (action != null) Do(action);
    Do("wait 2");
    Assert.False(game.reviveContainer.activeSelf);
    Assert.True(game.gameoverContainer.activeSelf);
  }
}
