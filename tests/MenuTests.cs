/*
 * Covers the launch sequence and the main menu: the loading indicator, the counters, and which
 * buttons new and returning players see. It also covers the UI language, the settings toggles and
 * whether they persist, the back key, the outgoing links, the data reset, the cheat field and the
 * what's-new panel. Most tests go through Launch, which loads the scene and closes the what's-new
 * panel. The two tests that watch the loading indicator and that panel call Scene.Load directly,
 * so nothing is closed for them. Each test runs on prefs and a culture reset by the Play
 * constructor.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
  [Fact]
  public void LaunchShowsTheLoadingIndicatorThenTheMenuWithBestAndRubiesInEnglish()
  {
    PlayerPrefs.SetInt("attempts", 5);
    PlayerPrefs.SetInt("bestScore", 7);
    PlayerPrefs.SetInt("rubies", 12);
    // Loads directly instead of calling Launch, so the loading stage and the what's-new panel stay
    // visible for the checks.
    game = Scene.Load();
    Do("wait 1");
    Assert.True(game.loadingIndicator.activeSelf);
    // The indicator is still shown after 1 second and is gone by 3.2 seconds in total.
    Do("wait 2.2");
    Assert.False(game.loadingIndicator.activeSelf);
    Assert.True(game.menuContainer.activeSelf && game.shopButton.activeSelf && game.settingsButton.activeSelf);
    Assert.True(game.menu_GameModeSlider.activeInHierarchy);
    Assert.Equal("7", Text(game.menuBestCounter));
    Assert.Equal("12", Text(game.rubiesCounter));
    // The Tile2 label gives the number of words needed and the word in the current language.
    Assert.Equal("5\nWORDS", Text(game.shopTilesController.transform.GetChild(0).Find("Tile2").GetChild(0).GetChild(0).gameObject));
  }

  [Fact]
  public void BeforeTwoAttemptsTheMenuHidesShopSettingsBestAndModeSwitch()
  {
    // Attempts 0 is a first-time player, and the two runs below are what reveal the shop,
    // settings, best score and mode switch.
    Launch(attempts: 0);
    Assert.False(game.shopButton.activeSelf || game.settingsButton.activeSelf || game.menuBestCounter.activeSelf);
    Assert.False(game.menu_GameModeSlider.activeInHierarchy);
    for (int i = 0; i < 2; i++)
    {
      Start();
      Lose();
      Do("click Retry");
    }
    Assert.True(game.shopButton.activeSelf && game.settingsButton.activeSelf && game.menuBestCounter.activeSelf);
    Assert.True(game.menu_GameModeSlider.activeInHierarchy);
  }

  [Fact]
  public void OnAChineseSystemTextsAndTheSharedScoreAreInChinese()
  {
    // The Play constructor sets en-US again before every test, so this culture change affects only
    // this test.
    CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
    PlayerPrefs.SetInt("bestScore", 42);
    Launch();
    Assert.Equal(CustomLocalizer.Language.CN, game.localizer.GetLang());
    Assert.Equal("5\n单词", Text(game.shopTilesController.transform.GetChild(0).Find("Tile2").GetChild(0).GetChild(0).gameObject));
    Start();
    Lose();
    Do("wait 2", "click Share", "wait 2");
    Assert.Contains("share: 我在#Hop里得了42分！你能超过我吗？https://itunes.apple.com/app/hop/id0000000000 (", Printed);
  }

  [Fact]
  public void SettingsSwitchSoundHapticsAndThemeAndKeepThem()
  {
    Launch();
    Do("click OpenSettings");
    Assert.True(game.settingsContainer.activeSelf);
    Assert.False(game.settingsContainer.transform.Find("settings_GDPR").gameObject.activeSelf);
    AudioClip intro = game.soundManager.sourceDefault.lastPlayed;
    // Sound is turned off before the button sound, so the last clip played stays the intro.
    Do("click soundManager.ToggleSound", "click PlayButtonSound", "click ToggleTaptic", "click SwitchColorScheme false");
    Assert.Same(intro, game.soundManager.sourceDefault.lastPlayed);
    Assert.True(game.soundManager.soundButtonLine.activeSelf);
    Assert.False(TapticPlugin.TapticManager.allowed);
    Assert.Equal(game.defaultDarkColor, game.cam.backgroundColor);
    Do("click CloseSettings");
    Assert.True(game.menuContainer.activeSelf && !game.settingsContainer.activeSelf);

    // The second launch keeps the same prefs, so sound, haptics and the dark theme stay switched
    // as set above, and only the GDPR flag is new.
    TelbetorPromo.countryGdpr = true;
    Launch();
    Do("click PlayButtonSound", "click OpenSettings");
    // Sound is already off at this launch, so nothing has been played at all.
    Assert.Null(game.soundManager.sourceDefault.lastPlayed);
    Assert.False(TapticPlugin.TapticManager.allowed);
    Assert.Equal(game.defaultDarkColor, game.cam.backgroundColor);
    Assert.True(game.settingsContainer.transform.Find("settings_GDPR").gameObject.activeSelf);
    Do("click OpenGDPR");
    Assert.Contains("consent window", Printed);
  }

  [Fact]
  public void BackKeyClosesSettingsAndTheShop()
  {
    Launch();
    // The Escape key acts as the back button.
    Do("click OpenSettings", "key Escape");
    Assert.True(game.menuContainer.activeSelf && !game.settingsContainer.activeSelf);
    Do("click OpenShop", "key Escape");
    Assert.True(game.menuContainer.activeSelf && !game.shopContainer.activeSelf);
  }

  [Fact]
  public void LinksOpenTheirAddressesAndRatingIsKept()
  {
    Launch();
    Do("click RateGame", "click GotoFacebook x", "click GotoTwitter x", "click DownloadFloors floorsPanel");
    // Rating stores ratedGame = 1 in addition to opening the store page.
    Assert.Equal(1, PlayerPrefs.GetInt("ratedGame"));
    Assert.Contains("open url: market://details?id=com.telbetor.hop\n", Printed);
    Assert.Contains("open url: https://www.facebook.com/telbetorgames\n", Printed);
    Assert.Contains("open url: https://www.twitter.com/telbetorgames\n", Printed);
    Assert.Contains("open url: market://details?id=com.telbetor.stairs\n", Printed);
  }

  [Fact]
  public void ResetDataClearsAllProgressAtTheNextLaunch()
  {
    PlayerPrefs.SetInt("rubies", 50);
    PlayerPrefs.SetInt("bestScore", 9);
    Launch();
    Do("click ResetData");
    // The reset quits the app instead of clearing the data in place.
    Assert.True(Application.quitting);
    Launch();
    Assert.Equal(0, game.rubies);
    Assert.Equal(0, game.bestScore);
    // Launch writes attempts 5 before loading, yet 0 is read here, so the clearing happens during
    // the load, after that default was written.
    Assert.Equal(0, PlayerPrefs.GetInt("attempts"));
  }

  [Fact]
  public void CheatFieldSetsRubiesAndWordsCollected()
  {
    Launch();
    // The one argument 300 is written to both the rubies and the words-collected prefs.
    Do("click CheatRubies 300");
    Assert.Equal("300", Text(game.rubiesCounter));
    Assert.Equal(300, PlayerPrefs.GetInt("rubies"));
    Assert.Equal(300, PlayerPrefs.GetInt("wordsCollected"));
  }

  [Fact]
  public void WhatsNewPanelShowsAtLaunchKeepsATapFromStartingAndCloses()
  {
    // Fresh prefs with no attempts key, loaded without Launch, so the what's-new panel is still
    // open.
    game = Scene.Load();
    Do("wait 3.2");
    Assert.True(game.whatsNewPanel.activeSelf && game.whitePanel.activeSelf);
    // A tap while the panel is open does not start a run: the game stays over and the menu stays
    // up.
    Do("tap");
    Assert.True(game.gameOver && game.menuContainer.activeSelf);
    Do("click CloseWhatsNew");
    Assert.False(game.whatsNewPanel.activeSelf || game.whitePanel.activeSelf);
    Assert.True(game.rubiesCounter.activeSelf);
    // Once the panel is closed, the same tap starts play.
    Do("tap");
    Assert.False(game.gameOver);
  }
}
