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
    Assert.Equal(2, game.currentColor);
    Lose();
    Assert.NotEqual(first, game.tilesMaterial.color);
    Assert.Equal(20, game.bestScore);
    Assert.Equal("NEW BEST", Text(game.gameplayBestCounter));
    Assert.Equal(20, PlayerPrefs.GetInt("bestScore"));
  }
}
