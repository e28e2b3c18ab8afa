using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using Heyzap;
using GameAnalyticsSDK;
using DG.Tweening;

public class GameScript : MonoBehaviour {
  public enum RewardType
  {
    BALL,
    GEMS
  }

  private string currentBall;
  private string currentTile;

  // Initial variables
  public GameObject ball;
  public Transform ballTransform;
  public Transform shadowTargetTile;
  public GameObject ballShadow;
  public Transform ballShadowTransform;
  public Camera cam;
  public GameObject camHolder;
  public Transform camHolderTransform;
  public Camera overlayCam;
  public CustomSoundManager soundManager;
  public CustomLocalizer localizer;
  public Transform perfect;
  public List<Transform> perfectRings;
  public List<Transform> tilesPool;
  public List<Transform> rubiesPool;
  public ParticleSystem receiveRubiesParticles;
  public ParticleSystem ingameRubiesParticles;
  public ParticleSystem confettiParticles;
  public ParticleSystem ballPerfectParticles;
  public float defaultBallSpeed = 10f;
  public float defaultTileGap = 8f;
  public float tileGap = 8f;
  public float defaultTweenTime = 0.295f;
  public float tweenTime;
  public int tilesToSpeedChange;
  public float lastX;
  public float targetX;
  public float progress;
  public bool mouseDown;
  public float ballSpeed;
  public Vector3 defaultCameraPos;
  public Vector3 defaultLightPos;
  public Vector3 defaultBallPos;
  public int TILE_SIZE = 2;
  public Material tilesMaterial;
  public Material rewardBoxMaterial1;
  public Material rewardBoxMaterial2;
  public Material rewardBoxMaterial3;
  public List<Color> colors;
  public int currentColor;
  public int score;
  public int bestScore;
  public int attempts;
  public bool gameOver = true;
  private bool suggestToRate;
  private bool suggestToOpenShop;
  public bool gotAwesomeScore;
  private bool ratedGame;
  private bool bannerLoaded;

  // Settings
  public bool ads = true; // allow ads
  public bool tapticEnabled = true;
  public int gameOversPerAd = 2;
  public int gameOversCount;
  public int rubiesPerBall = 200;
  public int rubiesPerVideo = 20;
  public int secondsPerGiftReset = 60;
  public int secondsPerSocialActivity = 4;
  public int attemptsPerReadyPlayer = 2;
  public int scorePerReadyPlayer = 4;
  public string STORE_LINK = "https://itunes.apple.com/app/hop/id0000000000";
  public int APP_ID = 0;
  public string ANDROID_STORE_LINK = "https://play.google.com/store/apps/details?id=com.telbetor.hop";
  public string ANDROID_APP_ID = "com.telbetor.hop";
  public int rubies;
  public int giftProgressCounter = -1;
  public List<int> giftsTime;
  public Dictionary<string, bool> achievements = new Dictionary<string, bool>
      {
        {"games1", false},
        {"games2", false},
        {"games3", false},
        {"balls1", false},
        {"balls2", false},
        {"balls3", false},
        {"perfect1", false},
        {"perfect2", false},
        {"perfect3", false},
        {"score1", false},
        {"score2", false},
        {"score3", false}
      };
  public Dictionary<string, int> achievementsTargets = new Dictionary<string, int>
      {
        {"games1", 50},
        {"games2", 250},
        {"games3", 3000},
        {"balls1", 5},
        {"balls2", 15},
        {"balls3", 40},
        {"perfect1", 5},
        {"perfect2", 10},
        {"perfect3", 50},
        {"score1", 50},
        {"score2", 250},
        {"score3", 1000}
      };

  // UI stuff
  public GameObject sharePic;
  public GameObject flash; // for transitions
  public GameObject whitePanel;
  public GameObject rubiesCounter;
  public Transform rubiesCounterTransform;
  // REWARD
  public GameObject rewardContainer;
  public GameObject rewardOneMorePanel;
  public GameObject rewardGetWordNowPanel;
  public GameObject rewardBox;
  // SETTINGS
  public GameObject settingsContainer;
  public GameObject tapticButton;
  // SHOP
  public ShopController shopBallsController;
  public ShopController shopTilesController;
  public GameObject shopContainer;
  public GameObject shopBallsButton;
  public GameObject shopTilesButton;
  // MENU
  public GameObject menuContainer;
  public GameObject tapToPlay;
  public GameObject gameLogo;
  public GameObject shopButton;
  public GameObject settingsButton;
  public GameObject menuBestCounter;
  public GameObject menuAttemptsCounter;
  // GAME
  public GameObject gameContainer;
  public GameObject scoreCounter;
  public GameObject gameplayBestCounter;
  // REVIVE
  public GameObject reviveContainer;
  public GameObject reviveSkipButton;
  public GameObject reviveAcceptButton;
  public GameObject reviveAcceptProgress;
  // GAMEOVER
  public GameObject gameoverContainer;
  public GameObject gameoverButtons;
  public GameObject shareButton;
  public RectTransform retryButton;
  public GameObject videoPanel;
  public GameObject ratePanel;
  public GameObject giftPanel;
  public GameObject ballPanel;
  public GameObject ballReminderPanel;
  public GameObject giftReminderPanel;
  public GameObject likePanel;
  public GameObject floorsPanel;
  public GameObject bonusWordPanel;
  public Transform bonusWordLetter;
  public GameObject whatsNewPanel;

  // BONUS STUFF
  private string currentBonusWord = "BONUS";
  private string[] bonusWords = new string[] { "BONUS", "QWERTY", "PPAP", "BOTTLE", "2K16", "HOP", "GAME", "COOL", "YOLO", "KEK", "LOL", "ROFL", "ARCADE", "ROCK", "ASAP", "LMAO", "HELLO", "LIKE", "FOLLOW", "BRB", "404", "505", "1337", "322", "HTML", "WWW", "GOOGLE", "CHAT", "WORD", "APPLE", "TROLL", "GEEK", "SELFIE", "TWEET", "SRSLY", "JPEG", "OOPS", "WOOT", "OMG", "NOOB", "HASHTAG", "PIXEL", "EXIT", "COOKIE", "UNIX", "ONLINE", "DDOS", "WIFI", "LOVE", "1703", "4EVER", "FRIEND", "SWAG", "STYLE", "GLHF", "MEME", "SPAM", "PROOF", "BANANA", "BBQ", "FLAPPY", "DAB", "ORLY", "LUXURY", "RICH", "DOLLAR", "PERFECT", "GIFT", "VAPE", "SPORT", "GOLF", "EMOJI", "2048", "JUMP", "BOUNCE", "CONAN", "TAXI", "ZOO", "COLOR", "PIANO", "DRIFT", "SPEED", "BYTE", "BOOK", "TELBETOR", "CHERRY", "RUBY", "COIN", "HAPPY", "GOOD", "RECORD", "CODE", "SCRIPT", "VIDEO", "NEWS", "WEB", "FACE", "BREAK", "COFFEE", "TEA", "PUMPKIN", "JUJU", "BEAT", "FLIP", "25TH", "THANKS", "2018", "SANTA", "TURKEY", "RUSH", "RACE", "1980", "ESKETIT", "MASK", "DISCO", "KING", "QUEEN", "ACE", "TENNIS", "FREE", "DASH", "PLAY", "PAUSE", "DONALD" };
  public int currentBonusWordProgress;
  public RectTransform bonusWordGameplay;
  public int wordsCollected;
  public bool playedBefore;
  private bool suggestToOpenTilesTab;
  private bool useNightTheme;

  public Color defaultBlueDarkColor;
  public Color defaultDarkColor;
  public Color defaultDarkColor2;
  public Sprite day;
  public Sprite night;

  public GameObject loadingIndicator;

  private float designFOV = 60;
  [HideInInspector]
  public float fov;

  public class UnityEventInt : UnityEvent<int> { }
  public UnityEventInt onAppResume = new UnityEventInt();

  private Dictionary<string, int> colorTilesConfig = new Dictionary<string, int>
  {
    { "Tile2", 5 },
    { "Tile3", 15 },
    { "Tile4", 30 },
    { "Tile5", 40 },
    { "Tile6", 50 },
    { "Tile7", 60 },
    { "Tile8", 70 },
    { "Tile9", 80 },
    { "Tile10", 100 },
    { "Tile11", 120 },
    { "Tile12", 140 },
    { "Tile13", 160 },
    { "Tile14", 180 },
    { "Tile15", 200 }
  };

  private DateTime timeStamp;
  public CustomTimer giftTimer;

  // REWARD STUFF
  public UnityEvent onRewardClosed = new UnityEvent();
  private GameObject rewardCallerContainer;

  // ANIMATION STUFF
  public AnimationCurve customEase;
  public AnimationCurve tileGrowEase;
  public AnimationCurve fadeCurve;

  // BONUS STUFF
  private int comboCounter;
  public int bonusComboCount = 6;
  private int bestComboCounter;
  private bool tileSizeMaxed;
  public float defaultStartScale = 3.5f;
  private float scaleMultiplier;
  public CustomTimer wordTimer;
  public int rubiesPerWord = 50;
  public int timePerWord = 30;
  private Texture2D tex;
  private bool reviveUsed;

  // GAME MODE STUFF
  public GameObject menu_GameModeSlider;
  public GameObject menu_GameModeEndlessContainer;
  public GameObject menu_GameModeLevelsContainer;
  private GameMode gameMode;
  public enum GameMode
  {
    ENDLESS,
    LEVELS
  }
  public GameObject finishSign;
  private int tilesInStage = 3;
  private bool stageComplete;
  public List<Color> stageColors;

  public ParticleSystem stageFinishedParticles;

  void Awake()
  {
    Input.multiTouchEnabled = false;

    Application.targetFrameRate = 60;

    if (PlayerPrefs.GetInt("reset", 0) == 1)
    {
      PlayerPrefs.DeleteAll();
      PlayerPrefs.SetInt("reset", 0);
    }

    bool hasKey = PlayerPrefs.HasKey("promptedForGDPR");
    PlayerPrefs.SetInt("promptedForGDPR", 1);

    ads = PlayerPrefs.GetInt("ads", 1) == 1;
    if (ads)
    {
      TelbetorPromo.RequestTelbetorPromo(() =>
      {
        ToggleUIInput(false);
      }, () =>
      {
        ToggleUIInput(true);
        HZBannerAd.ShowWithOptions(null);
      });
      TelbetorPromo.FetchTelbetorSquare();
    }

    CustomUtils.InitGameCenter();
    BaseTenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
    if (!hasKey || TelbetorPromo.IsTelbetorGdprOptin()) GameAnalytics.Initialize();
    if (hasKey && TelbetorPromo.IsTelbetorCountryGdpr())
    {
      if (TelbetorPromo.IsTelbetorGdprOptin())
      {
        instance.OptIn();
        HeyzapAds.SetGdprConsent(true);
      } else
      {
        instance.OptOut();
        HeyzapAds.SetGdprConsent(false);
      }
    }
    instance.Connect();
    CustomUtils.InitAds(OnBannerLoaded, OnVideoCompleted, OnVideoFailed, OnInterstitielClosed);
  }

  void Start()
  {
    ContinueAdInit();

    flash.SetActive(true);
    flash.GetComponent<Image>().color = PlayerPrefs.GetInt("useNightTheme", 0) == 1 ? defaultDarkColor : Color.white;
    loadingIndicator.SetActive(true);
    loadingIndicator.GetComponent<Image>().color = PlayerPrefs.GetInt("useNightTheme", 0) == 0 ? defaultDarkColor2 : Color.white;
    loadingIndicator.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack).SetDelay(2.5f).OnComplete(StartAfterLoading);
    loadingIndicator.transform.DOLocalMoveY(-120f, 2.5f).SetEase(Ease.OutBounce);
  }

  void OnBannerLoaded()
  {
    bannerLoaded = true;

    #region HAXX || shitfix for 414*896 devices anchoring
    if (TelbetorPromo.displayed) HZBannerAd.Hide();
    if (!ads) RemoveAds();
    #endregion
  }

  void StartAfterLoading()
  {
    loadingIndicator.SetActive(false);

    // Increase tweens capacity
    DOTween.SetTweensCapacity(1000, 100);

    localizer.Init(CustomNative.GetLocale());

    playedBefore = PlayerPrefs.HasKey("ball");
    currentBall = PlayerPrefs.GetString("ball", "Default");
    UpdateBall(currentBall);
    currentTile = PlayerPrefs.GetString("tile", "DefaultTile");
    UpdateTile(currentTile);
    PlayerPrefs.SetInt("Default", 1);
    PlayerPrefs.SetInt("Random", 1);
    PlayerPrefs.SetInt("DefaultTile", 1);
    PlayerPrefs.SetInt("RandomTile", 1);
    shopBallsController.InitWith(currentBall);
    shopTilesController.InitWith(currentTile);

    rubies = PlayerPrefs.GetInt("rubies", 0);
    bestScore = PlayerPrefs.GetInt("bestScore", 0);
    attempts = PlayerPrefs.GetInt("attempts", 0);
    soundManager.SetSound(PlayerPrefs.GetInt("sound", 1) == 1);
    giftProgressCounter = PlayerPrefs.GetInt("giftProgressCounter", -1);
    useNightTheme = PlayerPrefs.GetInt("useNightTheme", 0) == 1;
    currentBonusWordProgress = PlayerPrefs.GetInt("currentBonusWordProgress", 0);
    currentBonusWord = PlayerPrefs.GetString("currentBonusWord", bonusWords[0]);
    wordsCollected = PlayerPrefs.GetInt("wordsCollected", 0);
    ApplyRuby(0);

    ratedGame = PlayerPrefs.GetInt("ratedGame", 0) != 0;

    giftTimer.Init();
    wordTimer.Init();

    rewardBox.GetComponent<MeshRenderer>().material = rewardBoxMaterial1;
    rewardBox.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().material = rewardBoxMaterial2;
    foreach (Transform child in rewardBox.transform.GetChild(0))
    {
      child.gameObject.GetComponent<MeshRenderer>().material = rewardBoxMaterial3;
    }

    CustomUtils.ClearNotifications();

    stageColors = new List<Color>();
    for (int i = 0; i < colors.Count; i++)
    {
      stageColors.Add(colors[i]);
    }

    ResetGame();
    InitMenu();
    soundManager.PlaySound(CustomSoundEntry.INTRO);
    SwitchColorScheme(true);
    PatchTileColorsShop(colorTilesConfig);
    if (suggestToOpenShop) shopButton.GetComponent<CustomButton>().startFlash(0.5f);

    #region HAXX || fix potato phones shitty aspect ration dude, scale the fucking thing already
    float IPHONE_X = 0.5633803f;
    float measuredAspectRatio = (1f * Screen.width) / Screen.height;
    if (measuredAspectRatio > IPHONE_X)
    {
      gameContainer.transform.parent.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
    }
    #endregion

    #region FOV RECALCULATION (adapt mobile aspect ratio to fit fully (as tablets), and then fit them in the horizontal space by setting FOV accordingly)
    AdjustFOV();
    #endregion

    tex = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
  }

  #region FOV RECALCULATION (adapt mobile aspect ratio to fit fully (as tablets), and then fit them in the horizontal space by setting FOV accordingly)
  public void AdjustFOV()
  {
    float designAspectRatio = (9f / 16f);
    float measuredAspectRatio = (1f * Screen.width) / Screen.height;

    if (measuredAspectRatio < designAspectRatio)
    {
      float vertFov = designFOV * Mathf.Deg2Rad;
      float finalFov = 2 * Mathf.Atan(Mathf.Tan(vertFov / 2) * designAspectRatio);
      cam.fieldOfView = 2 * Mathf.Atan(Mathf.Tan(finalFov / 2) / measuredAspectRatio) * Mathf.Rad2Deg;
    }
    else
    {
      cam.fieldOfView = designFOV;
    }
    fov = cam.fieldOfView;
  }
  #endregion

  public void SwitchColorScheme(bool init)
  {
    if (!init)
    {
      useNightTheme = !useNightTheme;
      PlayerPrefs.SetInt("useNightTheme", useNightTheme ? 1 : 0);
    }

    GameAnalytics.NewDesignEvent("Misc:" + (useNightTheme ? "NightTheme" : "DefaultTheme"));

    menuContainer.transform.Find("menu_NightDay").GetChild(0).gameObject.GetComponent<Image>().sprite = useNightTheme ? day : night;
    RefreshButtonColor(menuContainer.transform.Find("menu_NightDay").gameObject);

    cam.backgroundColor = useNightTheme ? defaultDarkColor : Color.white;
    RenderSettings.fogColor = useNightTheme ? defaultDarkColor : Color.white;

    sharePic.GetComponent<Image>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    sharePic.transform.GetChild(0).GetChild(0).GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    sharePic.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    sharePic.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;

    Color tapToPlayColor = useNightTheme ? Color.white : defaultBlueDarkColor;
    tapToPlayColor.a = 33f / 255f;
    tapToPlay.GetComponent<Image>().color = tapToPlayColor;
    tapToPlay.transform.GetChild(0).GetComponent<Image>().color = useNightTheme ? Color.white : defaultDarkColor;
    tapToPlay.transform.GetChild(0).GetChild(0).GetComponent<Text>().color = useNightTheme ? Color.white : defaultDarkColor;

    scoreCounter.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    gameplayBestCounter.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    bonusWordGameplay.gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;

    foreach (Transform child in gameoverButtons.transform)
    {
      RefreshButtonColor(child.gameObject);
    }

    RefreshButtonColor(ballPanel.transform.Find("Button").gameObject);
    ballPanel.transform.Find("Button").GetChild(0).GetChild(0).GetComponent<Text>().color = useNightTheme ? defaultDarkColor2 : Color.white;
    ballPanel.transform.Find("Button").GetChild(0).gameObject.GetComponent<Image>().color = Color.white;

    RefreshButtonColor(giftPanel.transform.Find("Button").gameObject);
    RefreshButtonColor(ratePanel.transform.Find("Button").gameObject);
    RefreshButtonColor(likePanel.transform.Find("Button").gameObject);
    RefreshButtonColor(bonusWordPanel.transform.Find("Button").gameObject);
    bonusWordPanel.transform.Find("Button").GetChild(0).GetChild(0).GetComponent<Text>().color = useNightTheme ? defaultDarkColor2 : Color.white;
    bonusWordPanel.transform.Find("Button").GetChild(0).gameObject.GetComponent<Image>().color = Color.white;
    RefreshButtonColor(videoPanel.transform.Find("Button").gameObject);
    videoPanel.transform.Find("Button").GetChild(0).GetChild(1).GetComponent<Text>().color = useNightTheme ? defaultDarkColor2 : Color.white;

    gameLogo.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    menuBestCounter.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    menuBestCounter.transform.GetChild(0).GetComponent<Image>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    gameplayBestCounter.transform.GetChild(0).GetComponent<Image>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    RefreshButtonColor(shopButton);
    RefreshButtonColor(settingsButton);
    rubiesCounter.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;

    RefreshButtonColor(shopBallsButton);
    RefreshButtonColor(shopTilesButton);
    RefreshButtonColor(shopContainer.transform.Find("shop_Close").gameObject);
    shopContainer.transform.Find("shop_ButtonsHidePanel").gameObject.GetComponent<Image>().color = useNightTheme ? Color.white : defaultDarkColor2;
    shopContainer.transform.Find("shop_Label").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultDarkColor2;
    shopTilesController.transform.GetChild(1).gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultDarkColor2;

    Color whitePanelColor = useNightTheme ? defaultDarkColor : Color.white;
    whitePanelColor.a = 197f / 255f;
    whitePanel.GetComponent<Image>().color = whitePanelColor;

    settingsContainer.transform.Find("settings_Info").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    settingsContainer.transform.Find("settings_Info2").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    RefreshButtonColor(settingsContainer.transform.Find("settings_Close").gameObject);
    RefreshButtonColor(settingsContainer.transform.Find("settings_Sound").gameObject);
    settingsContainer.transform.Find("settings_Sound").GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = useNightTheme ? defaultDarkColor2 : Color.white;
    settingsContainer.transform.Find("settings_Sound").GetChild(0).GetChild(0).gameObject.GetComponent<Shadow>().effectColor = !useNightTheme ? defaultDarkColor2 : Color.white;
    RefreshButtonColor(settingsContainer.transform.Find("settings_Restore").gameObject);
    settingsContainer.transform.Find("settings_NoAds").gameObject.GetComponent<CustomButton>().defaultColor = useNightTheme ? Color.white : defaultDarkColor2;
    settingsContainer.transform.Find("settings_NoAds").gameObject.GetComponent<CustomButton>().resetFlash();
    settingsContainer.transform.Find("settings_NoAds").GetChild(0).gameObject.GetComponent<Text>().color = useNightTheme ? defaultDarkColor2 : Color.white;
    soundManager.enabledColor = useNightTheme ? Color.white : defaultDarkColor2;

    RefreshButtonColor(rewardContainer.transform.Find("reward_Close").gameObject);
    rewardContainer.transform.Find("reward_Title").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    RefreshButtonColor(rewardOneMorePanel.transform.Find("Button").gameObject);
    RefreshButtonColor(rewardGetWordNowPanel.transform.Find("Button").gameObject);
    rewardGetWordNowPanel.transform.Find("Button").GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = useNightTheme ? defaultDarkColor2 : Color.white;
    rewardContainer.transform.Find("reward_Ball").Find("text").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    rewardContainer.transform.Find("reward_Gems").Find("countField").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    rewardContainer.transform.Find("reward_Gems").Find("NextWordTime").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    rewardContainer.transform.Find("reward_Gems").Find("NextWordTime").GetChild(0).gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    rewardContainer.transform.Find("reward_Gems").Find("NextWordTime").GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = useNightTheme ? Color.white : defaultBlueDarkColor;

    rewardContainer.transform.Find("reward_Gems").Find("ColorUnlocked").gameObject.GetComponent<Text>().color = useNightTheme ? Color.white : defaultBlueDarkColor;    

    perfect.gameObject.GetComponent<SpriteRenderer>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    perfectRings.ForEach(obj =>
    {
      obj.gameObject.GetComponent<SpriteRenderer>().color = useNightTheme ? Color.white : defaultBlueDarkColor;
    });

    bonusWordLetter.gameObject.GetComponent<TextMesh>().color = useNightTheme ? defaultBlueDarkColor : Color.white;
    bonusWordLetter.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = useNightTheme ? Color.white : defaultBlueDarkColor;

    RefreshButtonColor(reviveSkipButton);
    reviveAcceptButton.GetComponent<Image>().color = useNightTheme ? Color.white : defaultDarkColor2;
    reviveAcceptButton.GetComponent<Shadow>().effectColor = useNightTheme ? new Color(0.8f, 0.8f, 0.8f, 1f) : defaultDarkColor;
    reviveAcceptButton.transform.GetChild(1).GetComponent<Image>().color = useNightTheme ? Color.white : defaultDarkColor2;
    reviveAcceptButton.transform.GetChild(2).GetComponent<Image>().color = !useNightTheme ? Color.white : defaultDarkColor2;
    reviveAcceptButton.transform.GetChild(3).GetComponent<Text>().color = !useNightTheme ? Color.white : defaultDarkColor2;

    RefreshButtonColor(tapticButton);
    tapticButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = useNightTheme ? defaultDarkColor2 : Color.white;
    ToggleTaptic(true);

    menu_GameModeSlider.GetComponent<Image>().color = !useNightTheme ? defaultDarkColor2 : Color.white;
    Color levelsColor = (gameMode == GameMode.LEVELS) ? (useNightTheme ? defaultDarkColor2 : Color.white) : new Color(0.8f, 0.8f, 0.8f);
    menu_GameModeLevelsContainer.transform.GetChild(0).GetComponent<Text>().color = levelsColor;
    menu_GameModeLevelsContainer.GetComponent<Image>().color = levelsColor;
    Color endlessColor = (gameMode == GameMode.ENDLESS) ? (useNightTheme ? defaultDarkColor2 : Color.white) : new Color(0.8f, 0.8f, 0.8f);
    menu_GameModeEndlessContainer.transform.GetChild(0).GetComponent<Text>().color = endlessColor;
    menu_GameModeEndlessContainer.GetComponent<Image>().color = endlessColor;

    RefreshButtonColor(settingsContainer.transform.Find("settings_GDPR").gameObject);
    settingsContainer.transform.Find("settings_GDPR").GetChild(0).GetChild(0).GetComponent<Text>().color = useNightTheme ? defaultDarkColor2 : Color.white;
  }

  private void RefreshButtonColor(GameObject button)
  {
    button.GetComponent<CustomButton>().defaultColor = useNightTheme ? Color.white : defaultDarkColor2;
    button.GetComponent<CustomButton>().resetFlash();

    GameObject child = button.transform.GetChild(0).gameObject;
    if (child.GetComponent<Image>() != null) child.GetComponent<Image>().color = useNightTheme ? defaultDarkColor2 : Color.white;
    if (child.GetComponent<Text>() != null) child.GetComponent<Text>().color = useNightTheme ? defaultDarkColor2 : Color.white;
  }

  private void PatchTileColorsShop(Dictionary<string, int> tilesList)
  {
    foreach (KeyValuePair<string, int> tile in tilesList)
    {
      Transform tileShopEntry = shopTilesController.transform.GetChild(0).Find(tile.Key);
      tileShopEntry.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = tile.Value + "\n" + localizer.GetLocalizedString("words").ToUpper();
      if (!PlayerPrefs.HasKey(tile.Key) && wordsCollected >= tile.Value)
      {
        suggestToOpenShop = true;
        suggestToOpenTilesTab = true;
        PlayerPrefs.SetInt(tile.Key, 1);
      }
    }
  }

  private string CheckTileColorsAvailableToUnlock(Dictionary<string, int> tilesList)
  {
    foreach (KeyValuePair<string, int> tile in tilesList)
    {
      if (!PlayerPrefs.HasKey(tile.Key) && wordsCollected >= tile.Value)
      {
        return tile.Key;
      }
    }
    return null;
  }

  public void CloseWhatsNew()
  {
    rubiesCounter.SetActive(true);
    whatsNewPanel.SetActive(false);
    #region AVOID FLASH
    whitePanel.SetActive(false);
    Color whitePanelColor = whitePanel.GetComponent<Image>().color;
    whitePanelColor.r = whitePanelColor.g = whitePanelColor.b = (useNightTheme ? defaultDarkColor.r : 1f);
    whitePanel.GetComponent<Image>().color = whitePanelColor;
    #endregion
    whatsNewPanel.transform.GetChild(1).gameObject.GetComponent<CustomButton>().resetFlash();
  }

  public void ContinueAdInit()
  {
    if (!bannerLoaded && ads)
    {
      CustomUtils.ShowBanner();
    }
  }

  void OnApplicationPause(bool pause)
  {
    if (pause)
    {
      timeStamp = DateTime.Now;
    }
    else
    {
      CustomUtils.ClearNotifications();

      onAppResume.Invoke((int)(DateTime.Now - timeStamp).TotalSeconds);
      onAppResume.RemoveAllListeners();

      if (CustomUtils.IsInterstitielReady())
      {
        double seconds = (DateTime.Now - timeStamp).TotalSeconds;
        GameAnalytics.NewDesignEvent("UserCameBackFromForeground", (int)seconds);
      }
    }
  }

  public void PlayButtonSound()
  {
    soundManager.PlaySound(CustomSoundEntry.BUTTON);
  }

  public void PlayButtonSound2()
  {
    soundManager.PlaySound(CustomSoundEntry.BUTTON_2);
  }

  public void TryRestore()
  {
    GetComponent<CustomIAP>().Restore();
  }

  public void TryRemoveAds()
  {
    GameAnalytics.NewDesignEvent("RemoveAds:Try");
    GetComponent<CustomIAP>().Purchase("com.telbetor.hop.remove_ads");
  }

  public void RemoveAds()
  {
    ads = false;
    PlayerPrefs.SetInt("ads", 0);
    GameAnalytics.NewDesignEvent("RemoveAds:Success");
    CustomUtils.DestroyBanner();
    TelbetorPromo.RemoveTelbetorSquare();
  }

  public void StartVideo()
  {
    if (CustomUtils.IsRewardedVideoReady())
    {
      GameAnalytics.NewDesignEvent("VideoAds:Accept");

      // Cancel auto off
      if (reviveContainer.activeSelf)
      {
        DOTween.Kill(reviveAcceptButton.transform);
        GameAnalytics.NewDesignEvent("VideoAds:AcceptRevive");
      }
      else if (!rewardContainer.activeSelf)
      {
        GameAnalytics.NewDesignEvent("VideoAds:AcceptGameover");
      }
      else if (rewardOneMorePanel.activeSelf)
      {
        GameAnalytics.NewDesignEvent("VideoAds:AcceptOneMore");
      }
      else if (rewardGetWordNowPanel.activeSelf)
      {
        GameAnalytics.NewDesignEvent("VideoAds:AcceptGetWordNow");
      }

      GC.Collect();
      CustomUtils.ShowRewardedVideo();
    }
  }

  public void OnVideoCompleted()
  {
    if (settingsContainer.activeSelf) return;
    if (reviveContainer.activeSelf)
    {
      GameAnalytics.NewDesignEvent("VideoAds:SuccessRevive");
      Revive();
    }
    else if (!rewardContainer.activeSelf) // Menu or gameplay ad
    {
      if (videoPanel.activeSelf)
      {
        videoPanel.SetActive(false);
        GameAnalytics.NewDesignEvent("VideoAds:SuccessGameover");
      }
      OpenGemsReward(true);
    }
    else if (rewardOneMorePanel.activeSelf)
    {
      rewardContainer.SetActive(false);
      GameAnalytics.NewDesignEvent("VideoAds:SuccessOneMore");
      OpenGemsReward(true);
    }
    else if (rewardGetWordNowPanel.activeSelf)
    {
      GameAnalytics.NewDesignEvent("VideoAds:SuccessGetWordNow");
      wordTimer.Reset(0);
      onRewardClosed.RemoveAllListeners();
      CloseReward();
      WordReady();
    }
  }

  public void OnVideoFailed()
  {
    if (reviveContainer.activeSelf) HideRevive();
  }

  public void GiftReady()
  {
    if (giftReminderPanel.activeSelf && gameoverContainer.activeSelf)
    {
      giftReminderPanel.SetActive(false);
      ShowPanel(giftPanel, giftReminderPanel.GetComponent<RectTransform>().anchoredPosition.y, 0.2f);
    }
  }

  public void OpenGemsReward(bool fromVideo)
  {
    if (!fromVideo)
    {
      giftProgressCounter++;
      if (giftProgressCounter == giftsTime.Count)
      {
        giftProgressCounter = giftsTime.Count - 1;
      }
      PlayerPrefs.SetInt("giftProgressCounter", giftProgressCounter);
      giftTimer.Reset(giftsTime[giftProgressCounter]);
      TrySetupGiftsNotification();
      GameAnalytics.NewDesignEvent("Gift:Accept:" + giftProgressCounter);
    }
    OpenReward(RewardType.GEMS, fromVideo ? "video" : string.Empty);
  }

  private void TrySetupGiftsNotification()
  {
    if (giftProgressCounter >= giftsTime.Count - 2)
    {
      onRewardClosed.AddListener(() =>
      {
        DOVirtual.DelayedCall(1.2f, () =>
        {
          SetupNotification(localizer.GetLocalizedString("free_gift"), giftsTime[giftProgressCounter], localizer.GetLocalizedString("earn"));
        });
      });
    }
  }

  private void SetupNotification(string bodyText, int delay, string actionText = "")
  {
    CustomUtils.ScheduleNotification();
  }

  public void OpenBallReward()
  {
    GameAnalytics.NewDesignEvent("NewBall:Accept");
    ballPanel.SetActive(false);
    ApplyRuby(-rubiesPerBall);
    if (!ratedGame)
    {
      suggestToRate = true;
      suggestToOpenShop = true;
    }
    OpenReward(RewardType.BALL);
  }

  public void RandomizeArray<T>(T[] arr)
  {
    for (int i = arr.Length - 1; i > 0; i--)
    {
      int rnd = UnityEngine.Random.Range(0, i + 1);

      T temp = arr[i];
      arr[i] = arr[rnd];
      arr[rnd] = temp;
    }
  }

  public void RandomizeList<T>(List<T> list)
  {
    int n = list.Count;
    for (int i = n - 1; i > 0; i--)
    {
      int rnd = UnityEngine.Random.Range(0, i + 1);
      var value = list[i];
      list[i] = list[rnd];
      list[rnd] = value;
    }
  }

  public void PaintRewardBox()
  {
    Color[] colorArray = new Color[]{colors[UnityEngine.Random.Range(0, colors.Count)], new Color32(76, 76, 76, 255), Color.white};
    RandomizeArray(colorArray);
    rewardBoxMaterial1.color = colorArray[0];
    rewardBoxMaterial2.color = colorArray[1];
    rewardBoxMaterial3.color = colorArray[2];
  }

  public void OpenReward(RewardType type, string info = "")
  {
    if (!overlayCam.gameObject.activeSelf) overlayCam.gameObject.SetActive(true);
    receiveRubiesParticles.gameObject.SetActive(true);
    confettiParticles.gameObject.SetActive(true);
    whitePanel.SetActive(true);
    rewardBox.SetActive(true);
    PaintRewardBox();
    rewardBox.transform.position = new Vector3(-5f, 16f);
    DOTween.Kill(rewardBox.transform);
    rewardBox.transform.localScale = new Vector3(5f, 5f, 5f);
    soundManager.PlaySound(CustomSoundEntry.GIFT_OPEN);
    DOVirtual.DelayedCall(0.2f / 0.55f, () =>
    {
      TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Heavy);
      soundManager.PlaySound(CustomSoundEntry.BUTTON_FEATURE_2);
    });
    DOVirtual.DelayedCall(0.4f / 0.55f, () =>
    {
      TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Heavy);
      soundManager.PlaySound(CustomSoundEntry.BUTTON_FEATURE_2);
    });
    DOVirtual.DelayedCall(0.5f / 0.55f, () =>
    {
      TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Medium);
      soundManager.PlaySound(CustomSoundEntry.BUTTON_FEATURE_2);
    });
    DOVirtual.DelayedCall(0.55f / 0.55f, () =>
    {
      TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
      soundManager.PlaySound(CustomSoundEntry.BUTTON_FEATURE_2);
    });
    DOTween.Sequence().Append(rewardBox.transform.DOMoveY(0f, 1f).SetEase(Ease.OutBounce))
      .Append(rewardBox.transform.DOScale(Vector3.one * 6f, 0.7f).SetEase(customEase))
      .AppendCallback(() => {
      MakeFlash();
      TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Heavy);
      rewardContainer.SetActive(true);
      rewardBox.SetActive(false);
      confettiParticles.Play();

      bool oneMoreGift = (info != "word" && (giftProgressCounter > 0));
      bool getWordNow = (info == "word");

      GameObject titleContainer = rewardContainer.transform.Find("reward_Gems").gameObject;
      GameObject descriptionContainer = rewardContainer.transform.Find("reward_Ball").gameObject;
      GameObject closeButton = rewardContainer.transform.Find("reward_Close").gameObject;
      GameObject oneMorePanel = rewardContainer.transform.Find("reward_OneMorePanel").gameObject;
      GameObject getWordNowPanel = rewardContainer.transform.Find("reward_GetWordNowPanel").gameObject;
      oneMorePanel.SetActive(false);
      getWordNowPanel.SetActive(false);
      titleContainer.transform.Find("ColorUnlocked").gameObject.SetActive(false);
      GameObject target = titleContainer;
      if (type == RewardType.GEMS)
      {
        target = titleContainer;
        descriptionContainer.SetActive(false);
        int gemsCount = rubiesPerVideo;
        if (info == "word")
        {
          wordsCollected++;
          PlayerPrefs.SetInt("wordsCollected", wordsCollected);
          GameAnalytics.NewDesignEvent("Misc:WordCollectedAndRewarded");
          string unlockColorKey = CheckTileColorsAvailableToUnlock(colorTilesConfig);
          if (unlockColorKey != null)
          {
            titleContainer.transform.Find("ColorUnlocked").gameObject.SetActive(true);
            shopTilesController.Unlock(unlockColorKey);
            titleContainer.transform.Find("ColorUnlocked").GetChild(0).GetChild(0).gameObject.GetComponent<MeshRenderer>().material = shopTilesController.selectedMaterial;
            suggestToOpenShop = true;
            suggestToOpenTilesTab = true;
          }
          gemsCount = rubiesPerWord;
          onRewardClosed.AddListener(() =>
          {
            ShowPanel(bonusWordPanel, bonusWordPanel.GetComponent<RectTransform>().anchoredPosition.y, 0.2f);
          });
        }
        else if (info != "video")
        {
          int gemPrice = rubiesPerBall / 2;
          int gemMinPrice = Mathf.RoundToInt(gemPrice * 0.7f);
          int gemMaxPrice = Mathf.RoundToInt(gemPrice * 1.2f);
          if (giftProgressCounter == 2)
          {
            if (rubies + rubiesPerVideo < rubiesPerBall)
            {
              int estimatedRemainingRubies = rubiesPerBall - (rubies + rubiesPerVideo);
              gemsCount = Mathf.Min(gemMaxPrice, estimatedRemainingRubies);
              gemsCount = Mathf.Max(gemsCount, gemMinPrice);
              if (rubies < (rubiesPerBall - (rubiesPerVideo + gemMaxPrice)))
              {
                gemsCount = gemPrice;
              }
            }
            else
            {
              if (rubies < rubiesPerBall)
              {
                gemsCount = gemMinPrice;
              }
              else
              {
                gemsCount = gemMinPrice / 2;
              }
            }
          }
          else
          {
            gemsCount = gemPrice;
          }

          int mod = 5 - (gemsCount % 5);
          if (mod == 5) mod = 0;
          gemsCount += mod;

          int availableGems = rubiesPerBall - (rubies + gemsCount);
          if (availableGems > 0 && availableGems <= rubiesPerVideo)
          {
            onRewardClosed.AddListener(() =>
            {
              if (videoPanel.activeSelf)
              {
                CustomButton videoButton = videoPanel.transform.Find("Button").gameObject.GetComponent<CustomButton>();
                videoButton.resetFlash();
                HighlightButton(videoButton.gameObject, 0.3f);
              }
            });
          }
        }
        titleContainer.transform.Find("countField").gameObject.GetComponent<Text>().text = "+" + gemsCount;
        rubies += gemsCount;
        PlayerPrefs.SetInt("rubies", rubies);
        DOVirtual.DelayedCall(0.8f, () =>
        {
          ApplyRuby(0);
          soundManager.PlaySound(CustomSoundEntry.GEMS);
          int emit = Mathf.Max((int)(gemsCount * 0.3f), 15);
          receiveRubiesParticles.Emit(emit);
        });
      }
      else if (type == RewardType.BALL)
      {
        target = descriptionContainer;
        titleContainer.SetActive(false);
        string ballName = info == string.Empty ? shopBallsController.GetRandomLocked() : info;
        shopBallsController.Unlock(ballName);
        SubmitAchievement("balls1", shopBallsController.unlocked);
        SubmitAchievement("balls2", shopBallsController.unlocked);
        SubmitAchievement("balls3", shopBallsController.unlocked);
        GameAnalytics.NewDesignEvent("BallsUnlocked", shopBallsController.unlocked);
        target.transform.Find("text").GetComponent<Text>().text = localizer.GetLocalizedString("new_ball").ToUpper() + "!";
        Transform previewBall = target.transform.Find("ball");
        previewBall.localRotation = Quaternion.Euler(0f, 90f, 0f);
        previewBall.GetComponent<MeshRenderer>().material = shopBallsController.selectedMaterial;
      }
      target.SetActive(true);
      target.transform.localScale = Vector2.zero;
      target.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);
      bool action = false;
      if (type == RewardType.GEMS && info != "video" && CustomUtils.IsRewardedVideoReady())
      {
        if (oneMoreGift || getWordNow)
        {
          action = true;
          DOVirtual.DelayedCall(1.8f + 0.3f, () =>
          {
            if (oneMoreGift)
            {
              GameAnalytics.NewDesignEvent("VideoAds:SuggestOneMore");
              ShowPanel(oneMorePanel, 0f, 0f);
            }
            if (getWordNow)
            {
              GameAnalytics.NewDesignEvent("VideoAds:SuggestGetWordNow");
              ShowPanel(getWordNowPanel, -20f, 0f);
            }
          });
        }
      }

      titleContainer.transform.GetChild(1).gameObject.SetActive(action && getWordNow);
      titleContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 22f);
      if (action)
      {
        titleContainer.GetComponent<RectTransform>().DOAnchorPosY(getWordNow ? 210 : 160f, 0.5f).SetEase(Ease.OutCubic).SetDelay(1.8f);
      }

      RectTransform closeButtonRect = closeButton.GetComponent<RectTransform>();
      closeButtonRect.anchoredPosition = new Vector3(closeButtonRect.anchoredPosition.x, -50f);
      closeButtonRect.DOAnchorPosY(220f, 0.325f).SetEase(Ease.OutCubic).SetDelay(action ? 5f : 0.325f);
    });

    if (shopContainer.activeSelf) rewardCallerContainer = shopContainer;
    if (gameContainer.activeSelf) rewardCallerContainer = gameContainer;

    if (rewardCallerContainer == shopContainer)
    {
      shopContainer.SetActive(false);
    }
    else if (rewardCallerContainer == gameContainer)
    {
      gameContainer.SetActive(false);
      ResetGameOver(true);
    }
  }

  public void CloseReward()
  {
    whitePanel.SetActive(false);
    rewardContainer.SetActive(false);
    rewardBox.SetActive(false);

    if (rewardCallerContainer == shopContainer)
    {
      shopContainer.SetActive(true);
      shopBallsController.InitWith(currentBall);
      ApplyBall();
    }
    else if (rewardCallerContainer == gameContainer)
    {
      gameContainer.SetActive(true);
      InitGameOver(true);
    }

    onRewardClosed.Invoke();
    onRewardClosed.RemoveAllListeners();
  }

  public void OpenSettings()
  {
    ResetMenu();

    whitePanel.SetActive(true);
    settingsContainer.SetActive(true);

    if (!TelbetorPromo.IsTelbetorCountryGdpr())
    {
      settingsContainer.transform.Find("settings_GDPR").gameObject.SetActive(false);
      RectTransform tapticRect = tapticButton.GetComponent<RectTransform>();
      Vector2 tapticPos = tapticRect.anchoredPosition;
      tapticPos.x = 0;
      tapticRect.anchoredPosition = tapticPos;
    }

    GameAnalytics.NewDesignEvent("Misc:OpenSettings");
  }

  public void CloseSettings()
  {
    whitePanel.SetActive(false);
    settingsContainer.SetActive(false);

    InitMenu();
  }

  public void SwitchShopTabs(GameObject button)
  {
    if (button == shopBallsButton)
    {
      shopBallsController.GetComponent<ScrollRect>().StopMovement();
      shopTilesController.GetComponent<ScrollRect>().StopMovement();
      if (!shopBallsController.gameObject.activeSelf)
      {
        shopBallsController.gameObject.SetActive(true);
        shopBallsController.InitWith(currentBall);
      }
      shopTilesController.gameObject.SetActive(false);
      shopBallsButton.GetComponent<Image>().color = useNightTheme ? Color.white : defaultDarkColor2;
      shopTilesButton.GetComponent<Image>().color = shopBallsController.defaultColor;
    }
    else if (button == shopTilesButton)
    {
      shopTilesButton.GetComponent<CustomButton>().resetFlash();
      shopBallsController.GetComponent<ScrollRect>().StopMovement();
      shopTilesController.GetComponent<ScrollRect>().StopMovement();
      if (!shopTilesController.gameObject.activeSelf)
      {
        shopTilesController.gameObject.SetActive(true);
        shopTilesController.InitWith(currentTile);
      }
      shopBallsController.gameObject.SetActive(false);
      shopTilesButton.GetComponent<Image>().color = useNightTheme ? Color.white : defaultDarkColor2;
      shopBallsButton.GetComponent<Image>().color = shopBallsController.defaultColor;
    }
  }

  public void OpenShop()
  {
    ResetMenu();
    shopContainer.SetActive(true);
    shopTilesController.InitWith(currentTile);
    shopBallsController.InitWith(currentBall);
    shopTilesButton.GetComponent<CustomButton>().resetFlash();
    SwitchShopTabs(shopBallsButton);
    overlayCam.gameObject.SetActive(true);
    DOTween.Kill(camHolderTransform);
    camHolderTransform.DORotate(new Vector3(0f, 0f, 333f), 0.5f).SetEase(Ease.OutExpo);
    camHolderTransform.DOMove(new Vector3(-5.6f, -6.5f, 0f), 0.6f).SetEase(Ease.OutExpo);

    GameAnalytics.NewDesignEvent("Misc:OpenShop");

    suggestToOpenShop = false;
    if (suggestToOpenTilesTab)
    {
      suggestToOpenTilesTab = false;
      DOVirtual.DelayedCall(0.75f, () =>
      {
        if (shopBallsController.gameObject.activeSelf)
        {
          HighlightButton(shopTilesButton, 0f, true, true);
        }
      });
    }
  }

  public void CloseShop()
  {
    GC.Collect();
    ResetGame();
    InitMenu();
    soundManager.PlaySound(CustomSoundEntry.INTRO);
    shopContainer.SetActive(false);
    overlayCam.gameObject.SetActive(false);
  }

  public void UpdateBall(string name)
  {
    currentBall = name;
    PlayerPrefs.SetString("ball", currentBall);
  }

  public void UpdateTile(string name)
  {
    currentTile = name;
    PlayerPrefs.SetString("tile", currentTile);
  }

  public void ApplyBall()
  {
    if (currentBall == shopBallsController.randomItemName) shopBallsController.RandomizeSelected();
    ball.GetComponent<Renderer>().material = shopBallsController.selectedMaterial;
  }

  public void ApplyTile()
  {
    if (currentTile == shopTilesController.randomItemName) shopTilesController.RandomizeSelected();
    Color selected = shopTilesController.selectedMaterial.color;
    int index = colors.IndexOf(selected);
    colors[index] = colors[0];
    colors[0] = selected;
    ChangeGlobalColor(true);
  }

  public void ApplyRuby(int count)
  {
    rubies += count;
    rubiesCounter.GetComponent<Text>().text = "" + rubies;
    PlayerPrefs.SetInt("rubies", rubies);

    DOTween.Kill(rubiesCounterTransform);
    rubiesCounterTransform.localScale = Vector2.one * 1.5f;
    rubiesCounterTransform.DOScale(Vector2.one, 0.6f).SetEase(Ease.OutBack);

    if (count > 0) soundManager.PlaySound(CustomSoundEntry.RUBY_COLLECT);
  }

  public void CheatRubies(string data)
  {
    int res = 0;
    int.TryParse(data, out res);
    rubies = res;
    ApplyRuby(0);
    wordsCollected = res;
    PlayerPrefs.SetInt("wordsCollected", wordsCollected);
  }

  public void ResetData()
  {
    PlayerPrefs.SetInt("reset", 1);
    Application.Quit();
  }

  void InitMenu()
  {
    MakeFlash();

    InitTapToPlay();

    menuContainer.SetActive(true);
    menuBestCounter.GetComponent<Text>().text = "" + bestScore;
    shopButton.SetActive(true);
    shopButton.GetComponent<CustomButton>().resetFlash();
    settingsButton.SetActive(true);
    menuBestCounter.SetActive(true);
    menuContainer.transform.Find("menu_NightDay").gameObject.SetActive(true);
    menu_GameModeSlider.transform.parent.parent.gameObject.SetActive(true);

    if (attempts < attemptsPerReadyPlayer)
    {
      rubiesCounter.SetActive(false);
      shopButton.SetActive(false);
      settingsButton.SetActive(false);
      menuBestCounter.SetActive(false);
      menu_GameModeSlider.transform.parent.parent.gameObject.SetActive(false);
      menuContainer.transform.Find("menu_NightDay").gameObject.SetActive(false);
      Text gameLogoText = gameLogo.GetComponent<Text>();
      Color logoColor = gameLogoText.color;
      logoColor.a = 0f;
      gameLogoText.color = logoColor;
      gameLogo.GetComponent<Text>().DOFade(1f, 1f).SetDelay(0.4f);
    }
    else
    {
      tapToPlay.transform.GetChild(0).localScale = Vector2.one;
      tapToPlay.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
    }

    if (suggestToOpenShop)
    {
      DOVirtual.DelayedCall(0.5f, () =>
      {
        if (menuContainer.activeSelf)
        {
          HighlightButton(shopButton, 0f);
        }
      });
    }
  }

  private void ResetMenu()
  {
    ResetTapToPlay();
    menuContainer.SetActive(false);
  }

  public void MakeFlash()
  {
    flash.SetActive(true);
    Image flashImage = flash.GetComponent<Image>();
    DOTween.Kill(flashImage);
    flashImage.color = useNightTheme ? defaultDarkColor : Color.white;
    Color c = flashImage.color;
    c.a = 0f;
    flashImage.DOColor(c, 0.4f).SetEase(Ease.InOutCubic).OnComplete(() => {
      flash.SetActive(false);
    });
  }

  void InitGame()
  {
    gameContainer.SetActive(true);
    rubiesCounter.SetActive(true);
    UpdateScore();
  }

  private void UpdateScore()
  {
    scoreCounter.GetComponent<Text>().text = "" + (gameMode == GameMode.ENDLESS ? score : PlayerPrefs.GetInt("stage", 1));
  }

  void ResetGame()
  {
    if (overlayCam.gameObject.activeSelf) overlayCam.gameObject.SetActive(false);
    if (receiveRubiesParticles.gameObject.activeSelf) receiveRubiesParticles.gameObject.SetActive(false);
    if (confettiParticles.gameObject.activeSelf) confettiParticles.gameObject.SetActive(false);
    if (bonusWordGameplay.gameObject.activeSelf) bonusWordGameplay.gameObject.SetActive(false);

    gameOver = true;
    gameContainer.SetActive(false);
    gameplayBestCounter.SetActive(false);
    scaleMultiplier = defaultStartScale;

    perfect.parent = null;
    perfect.position = Vector3.left * 20f; // OFFSCREEN
    for (int i = 0; i < perfectRings.Count; ++i)
    {
      Transform ring = perfectRings[i];
      ring.gameObject.SetActive(false);
      ring.parent = null;
    }

    reviveUsed = false;

    score = 0;
    progress = 0;
    tilesToSpeedChange = 0;
    comboCounter = 0;
    tileSizeMaxed = false;
    gotAwesomeScore = false;
    if (bonusWordLetter.gameObject.activeSelf) bonusWordLetter.gameObject.SetActive(false);
    bonusWordLetter.position = Vector3.left * 20f;
    DOTween.Kill(bonusWordLetter);
    ballSpeed = defaultBallSpeed;
    tweenTime = defaultTweenTime;
    tileGap = defaultTileGap;
    DOTween.Kill(camHolderTransform);
    DOTween.Kill(ballTransform);
    ballTransform.position = defaultBallPos;
    ballTransform.rotation = Quaternion.Euler(Vector3.zero);
    ballTransform.localScale = Vector3.one;
    ballPerfectParticles.Stop();

    DOTween.Kill(ballShadowTransform);
    ballShadow.SetActive(true);
    ballShadowTransform.position = Vector3.up * 0.3f + Vector3.right * defaultBallPos.x;

    camHolderTransform.position = Vector3.zero + Vector3.left * 2f;
    camHolderTransform.rotation = Quaternion.Euler(Vector3.back * 20f);
    camHolderTransform.DORotate(Vector3.zero, 2f).SetEase(Ease.OutCubic);
    finishSign.SetActive(false);
    stageComplete = false;
    tilesInStage = 100;

    tilesPool.ForEach(obj =>
    {
      DOTween.Kill(obj);
      obj.gameObject.GetComponent<Renderer>().material = tilesMaterial;
      obj.position = -Vector3.right * tileGap;
    });
    rubiesPool.ForEach(obj =>
    {
      obj.gameObject.SetActive(false);
    });

    currentColor = 1;
    ApplyTile();

    for (int i = 0; i < tilesPool.Count; i++)
    {
      SpawnTile(i * 0.1f);
    }

    ApplyBall();
    shadowTargetTile = tilesPool[0];
  }

  private void ShowPerfectRing(Transform ring, Transform tile, float delay = 0f, int step = 0)
  {
    ring.gameObject.SetActive(true);
    DOTween.Kill(ring);
    SpriteRenderer ringSprite = ring.gameObject.GetComponent<SpriteRenderer>();
    DOTween.Kill(ringSprite);
    ring.parent = null;
    ring.parent = tile;
    Color color = ringSprite.color;
    color.a = 1f;
    ringSprite.color = color;
    Vector3 newSize = Vector3.one;
    newSize.y = newSize.x;
    newSize = newSize * (step < 2 ? 1.14f : 1.1f);
    ring.localPosition = Vector3.down * 0.51f;
    ring.localScale = newSize;
    if (step > 0)
    {
      ring.DOScale(2f, 2f * tweenTime).SetEase(Ease.OutCubic).SetDelay(delay);
      ringSprite.DOFade(0f, 2f * tweenTime).SetEase(Ease.InSine).SetDelay(delay).OnComplete(() =>
      {
        ring.gameObject.SetActive(false);
      });
    }
    else
    {
      ringSprite.DOFade(0f, 2f * tweenTime).SetEase(Ease.InSine).SetDelay(delay);
    }
  }

  void CheckGround(bool init = false)
  {
    ballTransform.DORotate(new Vector3(0f, 0f, -180f), tweenTime * 1.8f, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad);
    ballShadowTransform.DOScale(0.5f, tweenTime).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
    ballTransform.DOMoveY(4f, tweenTime).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).OnComplete(
      () =>
      {
        CheckGround();
      }
    );
    if (!init)
    {
      Transform tileToCheck = (score == 0 ? tilesPool[1] : tilesPool[2]);
      Vector3 newPos = ballTransform.position;
      newPos.x = tileToCheck.position.x - 1;
      ballTransform.position = newPos;

      float zDistance = Mathf.Abs(tileToCheck.position.z - ballTransform.position.z);
      if (zDistance < (tileToCheck.lossyScale.z + 1f) / 2f)
      {
        Vector3 tilePos = tileToCheck.position;
        tilePos.y = 0f;
        tileToCheck.position = tilePos;
        ProceedJump(true);
        ShowPerfectRing(perfect, tileToCheck);
        bool createRings = false;
        if (zDistance < 0.35f)
        { // Perfect jump
          for (int i = (score == 0) ? 0 : 1; i < tilesPool.Count; ++i)
          {
            Transform ring = tilesPool[i].GetChild(0);
            SpriteRenderer ringSprite = ring.gameObject.GetComponent<SpriteRenderer>();
            DOTween.Kill(ringSprite);
            Color ringColor = Color.white;
            ringColor.a = 0.75f;
            ringSprite.color = ringColor;
            ringSprite.DOFade(0f, 0.6f).SetEase(Ease.InCubic);
            DOTween.Kill(ring);
            ring.localScale = Vector2.one * 0.1f;
            ring.DOScale(0.8f / ring.parent.localScale.x, 0.5f).SetEase(Ease.OutBack);
          }

          comboCounter++;
          if (comboCounter >= bonusComboCount)
          {
            createRings = true;
          }

          if (createRings && !ballPerfectParticles.isPlaying)
          {
            ballPerfectParticles.Play();
          }
          soundManager.PlaySound(CustomSoundEntry.BONUS_PROGRESS, 1f + (comboCounter - 1) * 0.1f);
          if (!tileSizeMaxed)
          {
            int actualSteps = Mathf.Min(comboCounter, bonusComboCount);
            int firstStep = 2;
            for (int i = 0; i < actualSteps; i++)
            {
              if (i >= firstStep)
              {
                Transform ring = perfectRings.Find(x => !x.gameObject.activeSelf);
                if (ring)
                {
                  float delay = ((i == firstStep) ? 0 : (0.1f * Mathf.Pow(1.6f, i - (firstStep + 1))));
                  ShowPerfectRing(ring, tileToCheck, delay, i - (firstStep - 1));
                }
              }
            }
          }

          TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Medium);
        }
        else
        {
          if (comboCounter > 0 && bestComboCounter < comboCounter) // Failed perfect, tile missed.
          {
            bestComboCounter = comboCounter;
          }
          comboCounter = 0;
          tileSizeMaxed = false;
          ballPerfectParticles.Stop();
          TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
        }

        if (createRings)
        {
          TapticPlugin.TapticManager.Notification(TapticPlugin.NotificationFeedback.Success);
          if (!tileSizeMaxed)
          {
            MakeTilesFlush();
          }
          else
          {
            scaleMultiplier = defaultStartScale;
          }
        }

        soundManager.PlaySound(CustomSoundEntry.HOP);
        Transform rubyToCollect = rubiesPool.Find(x => x.parent == tileToCheck);
        if (zDistance < 1f && rubyToCollect && rubyToCollect.gameObject.activeSelf)
        {
          CollectRuby(rubyToCollect);
        }

        if (bonusWordLetter.gameObject.activeSelf)
        {
          if (System.Math.Abs(tileToCheck.position.x - bonusWordLetter.position.x) < 1f)
          {
            currentBonusWordProgress++;
            PlayerPrefs.SetInt("currentBonusWordProgress", currentBonusWordProgress);
            int remainingLetters = currentBonusWord.Length - currentBonusWordProgress;

            DOTween.Kill(bonusWordLetter);
            bonusWordLetter.DOScale(0f, 0.2f).OnComplete(() =>
            {
              bonusWordLetter.gameObject.SetActive(false);
            });

            bonusWordGameplay.gameObject.SetActive(true);
            float outOfScreen = (whitePanel.transform as RectTransform).rect.width;
            
            bonusWordGameplay.anchoredPosition = new Vector2(-outOfScreen, bonusWordGameplay.anchoredPosition.y);
            bonusWordGameplay.gameObject.GetComponent<Text>().text = GetBonusTextProgressFormatted(useNightTheme ? "#474747ff" : "#ddddddff");
            bonusWordGameplay.DOAnchorPosX(0f, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
              bonusWordGameplay.DOAnchorPosX(outOfScreen, 0.5f).SetEase(Ease.InCubic).SetDelay(0.2f).OnComplete(() =>
              {
                bonusWordGameplay.gameObject.SetActive(false);
              });
            });
            soundManager.PlaySound(CustomSoundEntry.LETTER_COLLECT, 1f + 1f * currentBonusWordProgress / currentBonusWord.Length);

            if (remainingLetters == 0)
            {
              GameAnalytics.NewDesignEvent("Misc:WordCollected");
            }
          }
        }
      }
      else
      {
        ProceedJump(false);
      }
    }
  }

  public string GetBonusTextProgressFormatted(string color)
  {
    string progressText = "";
    int remainingLetters = currentBonusWord.Length - currentBonusWordProgress;
    char[] letters = currentBonusWord.ToCharArray();
    for (int i = 0; i < currentBonusWord.Length; i++)
    {
      if (i == currentBonusWordProgress)
      {
        progressText += "<color=" + color + ">";
      }
      progressText += letters[i];
      if (i == currentBonusWord.Length - 1 && remainingLetters != 0)
      {
        progressText += "</color>";
      }
    }
    return progressText;
  }

  private void MakeTilesFlush()
  {
    soundManager.PlaySound(CustomSoundEntry.TILES_GROW_1);
    soundManager.PlaySound(CustomSoundEntry.BONUS, 1f + (comboCounter - bonusComboCount) * 0.1f);
    DOTween.Kill(tilesMaterial);
    Color newColor = colors[currentColor - 1];
    if (gameMode == GameMode.LEVELS)
    {
      newColor = stageColors[(PlayerPrefs.GetInt("stage", 1) - 1) % stageColors.Count];
    }
    Color matColor = tilesMaterial.color;
    matColor.r += 0.15f;
    matColor.g += 0.15f;
    matColor.b += 0.15f;
    tilesMaterial.color = matColor;
    tilesMaterial.DOColor(newColor, 0.4f).SetEase(Ease.InOutQuad);
    scaleMultiplier += 0.2f;
    if (scaleMultiplier > defaultStartScale)
    {
      scaleMultiplier = defaultStartScale;
      tileSizeMaxed = true;
    }
    tilesPool.ForEach(obj =>
    {
      float ringSize = scaleMultiplier;
      // Tile
      Vector3 targetScale = new Vector3(ringSize, 0.5f, ringSize);
      obj.DOScale(targetScale, 1.5f).SetEase(Ease.OutElastic);
      // Perfect ring
      obj.GetChild(0).DOScale(0.8f / ringSize, 1.5f).SetEase(Ease.OutElastic);
      // Rubies
      Transform rubyToCollect = rubiesPool.Find(x => x.parent == obj);
      if (rubyToCollect && rubyToCollect.gameObject.activeSelf)
      {
        rubyToCollect.DOScale(new Vector3(1.2f / targetScale.x, 1.2f / targetScale.y, 1.2f / targetScale.z), 1.5f).SetEase(Ease.OutElastic);
      }
    });
  }

  private void CollectRuby(Transform ruby)
  {
    ingameRubiesParticles.transform.position = ruby.position + Vector3.down * 0.2f;
    ingameRubiesParticles.Play();
    DOTween.Kill(ruby);
    ruby.gameObject.SetActive(false);
    ruby.parent = null;
    soundManager.PlaySound(CustomSoundEntry.RUBY_CRUSH);
    ApplyRuby(1);
  }

  private void ChangeGlobalColor(bool init = false)
  {
    if (!init)
    {
      soundManager.PlaySound(CustomSoundEntry.COLORCHANGE);
    }
    DOTween.Kill(tilesMaterial);
    if (gameMode == GameMode.ENDLESS)
    {
      tilesMaterial.DOColor(colors[currentColor - 1], 0.4f).SetEase(Ease.OutSine);
    }
    else
    {
      int index = (PlayerPrefs.GetInt("stage", 1) - 1) % stageColors.Count;
      tilesMaterial.DOColor(stageColors[index], 0.4f).SetEase(Ease.OutSine);
    }
  }

  public void ProceedJump(bool success)
  {
    if (!success)
    {
      FinishGame();
    }

    if (gameOver)
    {
      return;
    }

    score++;
    UpdateScore();
    float stepValue = 0.5f;
    if (tilesToSpeedChange > 0)
    {
      tilesToSpeedChange--;
      if (tilesToSpeedChange == 0)
      {
        ballSpeed += stepValue;
      }
    }

    if (progress % 5f == 0f && progress <= 100f)
    {
      tweenTime = defaultTweenTime / ((ballSpeed + stepValue) / defaultBallSpeed);
      tilesToSpeedChange = 1;
    }

    if (gameMode == GameMode.ENDLESS && score % 20 == 0)
    {
      currentColor++;
      if (currentColor > colors.Count)
      {
        currentColor = 1;
      }
      ChangeGlobalColor();
    }

    if (score > 1)
    {
      SpawnTile();
    }

    if (gameMode == GameMode.LEVELS && ((score + 1) == tilesInStage))
    {
      stageComplete = true;
      FinishGame();
    }
  }

  public void SpawnTile(float delay = 0)
  {
    progress++;
    float normalProgress = (1f * score) / 100f;

    if (gameMode == GameMode.LEVELS)
    {
      normalProgress = (1f * PlayerPrefs.GetInt("stage", 1)) / stageColors.Count;
    }

    Transform toSpawn = tilesPool[0];
    toSpawn.gameObject.SetActive(true);
    if (progress == 2f)
    {
      toSpawn.position = Vector3.right * tileGap;
    }
    else
    {
      toSpawn.position = Vector3.right * (tilesPool[tilesPool.Count - 1].position.x + tileGap);
    }
    if (progress == 1f)
    {
      toSpawn.position += Vector3.right * defaultBallPos.x;
    }

    bool forceFixedScale = false;
    bool skipRubyGeneration = false;

    if (gameMode == GameMode.LEVELS)
    {
      if (progress > tilesInStage)
      {
        toSpawn.gameObject.SetActive(false);
        forceFixedScale = true;
      }

      if (progress == tilesInStage)
      {
        skipRubyGeneration = true;
        finishSign.SetActive(true);
      }
    }

    DOTween.Kill(toSpawn);

    float scaleX = scaleMultiplier;
    bool isFirstTile = (progress == 1f);
    if (isFirstTile)
    {
      scaleX -= 0.5f;
    }
    else
    {
      toSpawn.position += Vector3.up * 5f;
      if (!tileSizeMaxed)
      {
        scaleX -= UnityEngine.Random.value * 0.5f;
        if (scaleMultiplier > 2.5f)
        {
          scaleMultiplier -= 0.015f;
        }
      }

      Transform prevTile = tilesPool[tilesPool.Count - 1];
      float zDeviationFactor = 0.07f;
      if (normalProgress <= zDeviationFactor)
      {
        float deviation = 1.5f + Mathf.Min(1f, normalProgress / zDeviationFactor) * 0.5f;
        Transform prePrevTile = tilesPool[tilesPool.Count - 2];
        float diffZ = prevTile.position.z - prePrevTile.position.z;
        float sign = Mathf.Sign(diffZ);
        float signMod = 0f;
        if (progress == 2f)
        {
          signMod = 0.5f;
        }
        if (Mathf.Abs(prevTile.position.z) > 4.5f)
        {
          signMod = 1f;
        }
        float newZ = prevTile.position.z + (UnityEngine.Random.value > signMod ? sign : -sign) * deviation;
        if (Mathf.Abs(newZ) > 5f)
        {
          newZ = Mathf.Sign(newZ) * 5f;
        }
        toSpawn.position += Vector3.forward * (newZ + UnityEngine.Random.Range(-0.25f, 0.25f));
      }
      else
      {
        float maxDev = 1f + Mathf.Min(1f, (normalProgress - zDeviationFactor) / (1f - zDeviationFactor)) * 1f;
        if (UnityEngine.Random.value > 0.6f)
        {
          toSpawn.position += Vector3.forward * UnityEngine.Random.Range(-maxDev, maxDev) * TILE_SIZE;
        }
        else
        {
          toSpawn.position += Vector3.forward * (-maxDev + (progress % 2) * (maxDev * 2f)) * TILE_SIZE;
        }
        toSpawn.position += Vector3.forward * UnityEngine.Random.Range(-0.25f, 0.25f);
      }

      if (UnityEngine.Random.value > (0.9f - Mathf.Min(2f, normalProgress) * 0.1f) && normalProgress > 0.95f && !skipRubyGeneration)
      {
        forceFixedScale = true;
        float newFutureSize = 1f + UnityEngine.Random.value * 3f + UnityEngine.Random.Range(-1,2) * 0.5f;
        Vector3 spawnNewPos = toSpawn.position;
        spawnNewPos.z -= newFutureSize / 2f;
        toSpawn.position = spawnNewPos;
        toSpawn.DOMoveZ(spawnNewPos.z + newFutureSize, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic);
      }
      toSpawn.DOMoveY(0f, 0.3f).SetEase(Ease.OutBack).SetDelay(delay);
    }

    toSpawn.localScale = new Vector3(scaleX, 0.5f, scaleX);

    if (skipRubyGeneration)
    {
      finishSign.transform.SetParent(null);
      finishSign.transform.localScale = Vector3.one;
      finishSign.transform.SetParent(toSpawn);
      finishSign.transform.localPosition = Vector3.zero;
    }

    Transform ring = toSpawn.GetChild(0);
    ring.localScale = Vector2.one * 0.8f / scaleX;
    ring.gameObject.GetComponent<SpriteRenderer>().color = Color.clear;

    if (progress > 1f)
    {
      TrySpawnRuby(toSpawn);
    }

    if (!forceFixedScale && progress > 1f && wordTimer.Ready() && UnityEngine.Random.value > 0.9875f && (currentBonusWord.Length - currentBonusWordProgress) > 0)
    {
      if (camHolderTransform.position.x - bonusWordLetter.position.x > 6f && !rubiesPool.Find(x => x.parent == toSpawn))
      {
        bonusWordLetter.gameObject.SetActive(true);
        bonusWordLetter.localScale = Vector3.one;
        bonusWordLetter.GetComponent<TextMesh>().text = currentBonusWord.Substring(currentBonusWordProgress, 1);
        bonusWordLetter.position = toSpawn.position + Vector3.up * 1.55f;
        bonusWordLetter.DOMoveY(1.55f, 0.3f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(() =>
        {
          bonusWordLetter.DOLocalMoveY(1.25f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        });
      }
    }

    tilesPool.RemoveAt(0);
    tilesPool.Add(toSpawn);
  }

  private void TrySpawnRuby(Transform tile)
  {
    Transform nearRuby = rubiesPool.Find(x => x.parent == tile);
    float chance = 0.95f;
    if (ballPerfectParticles.isPlaying)
    {
      chance = 0.7f;
    }
    if (!shopBallsController.HasAvailableLockedItems())
    {
      chance = Mathf.Min(0.97f, chance * 1.3f);
    }
    if (nearRuby)
    {
      AttachRuby(nearRuby, tile);
    }
    else if (UnityEngine.Random.value > chance)
    {
      Transform originalRuby = rubiesPool.Find(x => (!x.gameObject.activeSelf));
      if (nearRuby == null && originalRuby && !originalRuby.gameObject.activeSelf)
      {
        originalRuby.gameObject.SetActive(true);
        AttachRuby(originalRuby, tile);
      }
    }
  }

  private void AttachRuby(Transform ruby, Transform to)
  {
    ruby.parent = to;
    ruby.localScale = new Vector3(1.2f / to.localScale.x, 1.2f / to.localScale.y, 1.2f / to.localScale.z);
    ruby.localPosition = new Vector3(-0.021f, 1.7f);
  }

  void StartGame()
  {
    lastX = Input.mousePosition.x;
    targetX = 0f;
    mouseDown = true;
    gameOver = false;
    attempts++;
    PlayerPrefs.SetInt("attempts", attempts);

    if (gameMode == GameMode.ENDLESS)
    {
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Default", "Level");
    }

    if (gameMode == GameMode.LEVELS)
    {
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Stage", PlayerPrefs.GetInt("stage", 1));
    }

    CheckGround(true);
    ballShadowTransform.localScale = Vector2.one * 2f;
    soundManager.PlaySound(CustomSoundEntry.INTRO_2);
  }

  void ResetTapToPlay()
  {
    DOTween.Kill(tapToPlay.transform.Find("tutorial_Tap"));
    tapToPlay.SetActive(false);
  }

  void InitTapToPlay()
  {
    tapToPlay.SetActive(true);
    GameObject tapContainer = tapToPlay.transform.Find("tutorial_Tap").gameObject;
    DOTween.Kill(tapContainer.transform);
    tapContainer.transform.localPosition = new Vector2(-130f, tapContainer.transform.localPosition.y);
    tapContainer.transform.DOLocalMoveX(40f, 0.6f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
  }

  void GameOver()
  {
    gameOversCount++;
    if (ads && CustomUtils.CanShowAds() && CustomUtils.IsInterstitielReady())
    {
      // Show ad and continue with callback
      DOVirtual.DelayedCall(1f, () =>
      {
        GC.Collect();
        CustomUtils.ShowInterstitiel();
      });
    }
    else
    {
      OnInterstitielClosed();
    }
  }

  public void OnInterstitielClosed()
  {
    if (settingsContainer.activeSelf) return;
    // Continue
    InitGameOver();
  }

  public void Retry()
  {
    soundManager.PlaySound(CustomSoundEntry.INTRO);

    if (gameOversCount == gameOversPerAd)
    {
      gameOversCount = 0;
    }

    ResetGameOver();
    ResetGame();
    InitMenu();
  }

  public void RateGame()
  {
    ratedGame = true;
    PlayerPrefs.SetInt("ratedGame", 1);
    GameAnalytics.NewDesignEvent("Rate:Success");
    ratePanel.SetActive(false);
    Application.OpenURL("market://details?id=" + ANDROID_APP_ID);
  }

  public void GotoFacebook(string id)
  {
    GameAnalytics.NewDesignEvent("Misc:FacebookBall");
    string fbUrl = "fb://page/000000000000000";
    bool appInstalled = CustomNative.CheckURLScheme("com.facebook.katana");
    Application.OpenURL(appInstalled ? fbUrl : "https://www.facebook.com/telbetorgames");
  }

  public void GotoTwitter(string id)
  {
    GameAnalytics.NewDesignEvent("Misc:TwitterBall");
    bool appInstalled = CustomNative.CheckURLScheme("com.twitter.android");
    Application.OpenURL(appInstalled ? "twitter://user?screen_name=telbetorgames" : "https://www.twitter.com/telbetorgames");
  }

  public void DownloadFloors(GameObject button)
  {
    if (settingsContainer.activeSelf)
    {
      GameAnalytics.NewDesignEvent("Misc:DownloadFloorsSettings");
    }
    else
    {
      GameAnalytics.NewDesignEvent("Floors:Success");
    }
    Application.OpenURL("market://details?id=com.telbetor.stairs");
  }

  public void WordReady()
  {
    bonusWordPanel.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
    PrepareBonusWordPanelToShow();
    if (bonusWordPanel.activeSelf && gameoverContainer.activeSelf) ShowPanel(bonusWordPanel, bonusWordPanel.GetComponent<RectTransform>().anchoredPosition.y, 0.2f);
  }

  public void BonusWordButtonClick()
  {
    if (currentBonusWordProgress == currentBonusWord.Length)
    {
      onRewardClosed.AddListener(() =>
      {
        DOVirtual.DelayedCall(1.2f, () =>
        {
          SetupNotification(localizer.GetLocalizedString("new_word"), timePerWord, localizer.GetLocalizedString("get_it_now"));
        });
      });
      OpenReward(RewardType.GEMS, "word");
      wordTimer.Reset(timePerWord);
      currentBonusWordProgress = 0;
      currentBonusWord = bonusWords[UnityEngine.Random.Range(0, bonusWords.Length)];
      PlayerPrefs.SetInt("currentBonusWordProgress", currentBonusWordProgress);
      PlayerPrefs.SetString("currentBonusWord", currentBonusWord);
      MakeBonusWordPanelAReminder();
    }
    else
    {
      Transform visual = bonusWordPanel.transform.GetChild(1);
      DOTween.Kill(visual, true);
      visual.DOPunchPosition(new Vector2(15f, 0), 0.5f, 10, 1f);
      soundManager.PlaySound(CustomSoundEntry.BUTTON_LOCKED);
    }
  }

  private void PrepareBonusWordPanelToShow()
  {
    if (currentBonusWordProgress == currentBonusWord.Length)
    {
      bonusWordPanel.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
      bonusWordPanel.transform.GetChild(0).gameObject.SetActive(true);
      bonusWordPanel.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
      bonusWordPanel.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(-105f, 1.35f);
    }
    else
    {
      bonusWordPanel.transform.GetChild(0).gameObject.SetActive(false);
      bonusWordPanel.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(-78f, 1.35f);
      bonusWordPanel.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
    }
    bonusWordPanel.transform.GetChild(1).gameObject.GetComponent<Text>().text = GetBonusTextProgressFormatted("#AE3D77FF");
  }

  private void MakeBonusWordPanelAReminder()
  {
    bonusWordPanel.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
    bonusWordPanel.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
    bonusWordPanel.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(-105f, 1.35f);
    bonusWordPanel.transform.GetChild(0).gameObject.SetActive(false);
    bonusWordPanel.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
    string hiddenLettersText = "?";
    for (int i = 0; i < Mathf.Min(5, currentBonusWord.Length - 1); i++)
    {
      hiddenLettersText += " ?";
    }
    bonusWordPanel.transform.GetChild(1).gameObject.GetComponent<Text>().text = "<color=#AE3D77FF>" + hiddenLettersText + "</color>";
  }

  private void InitGameOver(bool recover = false)
  {
    gameoverContainer.SetActive(true);
    float delay = 0.325f;
    int defaultLength = 0;
    if (gameMode == GameMode.ENDLESS || (gameMode == GameMode.LEVELS && !stageComplete))
    {
      overlayCam.gameObject.SetActive(true);
      if (!recover && attempts >= attemptsPerReadyPlayer)
      {
        List<GameObject> panels = new List<GameObject>();
        // 1. Add proper button
        if (gameOversCount == gameOversPerAd - 1 && CustomUtils.IsRewardedVideoReady())
        {
          panels.Add(videoPanel);
          delay = 0.4f;
        }
        else if (suggestToRate)
        {
          suggestToRate = false;
          panels.Add(ratePanel);
        }
        bool videoUsed = panels.IndexOf(videoPanel) > -1;
        bool rateUsed = panels.IndexOf(ratePanel) > -1;

        // 2. Gift panel
        if (giftTimer.Ready())
        {
          panels.Add(giftPanel);
        }
        else if (UnityEngine.Random.value > 0.4f)
        {
          panels.Add(giftReminderPanel);
        }

        // 3. New ball panel
        if (shopBallsController.HasAvailableLockedItems())
        {
          if (rubies >= rubiesPerBall)
          {
            panels.Add(ballPanel);
          }
          else if (UnityEngine.Random.value > 0.4f)
          {
            panels.Add(ballReminderPanel);
          }
        }

        GameObject shareButtonObject = gameoverButtons.transform.Find("gameover_ShareButton").gameObject;
        shareButtonObject.GetComponent<CustomButton>().resetFlash();

        // 4. Bonus word panel
        bool giftReminderUsed = panels.IndexOf(giftReminderPanel) > -1;
        bool ballReminderUsed = panels.IndexOf(ballReminderPanel) > -1;

        float baseProbability = 0.4f;
        if (currentBonusWordProgress == currentBonusWord.Length) baseProbability = 0f;
        if (UnityEngine.Random.value > baseProbability)
        {
          int defaultPos = 0;
          if (videoUsed || rateUsed)
          {
            defaultPos = 1;
          }
          if (UnityEngine.Random.value > 0.5f || panels.Count == 3)
          {
            if (giftReminderUsed || ballReminderUsed)
            {
              int listPos = panels.IndexOf(giftReminderUsed ? giftReminderPanel : ballReminderPanel);
              if (giftReminderUsed && ballReminderUsed)
              {
                listPos = panels.IndexOf(UnityEngine.Random.value > 0.5f ? giftReminderPanel : ballReminderPanel);
              }
              panels.RemoveAt(listPos);
            }
          }
          if (panels.Count < 3)
          {
            panels.Insert(defaultPos, bonusWordPanel);
          }

          if (wordTimer.Ready())
          {
            PrepareBonusWordPanelToShow();
          }
          else
          {
            MakeBonusWordPanelAReminder();
          }
        }

        bool noPrioritySuggestions = (panels.IndexOf(videoPanel) < 0 && panels.IndexOf(ballPanel) < 0 && panels.IndexOf(giftPanel) < 0 && baseProbability != 0f);
        bool customizeFooter = (UnityEngine.Random.value > 0.8f);

        if (panels.Count == 0 || (customizeFooter && noPrioritySuggestions && (ballReminderUsed || giftReminderUsed || panels.IndexOf(bonusWordPanel) > -1)))
        {
          panels.Clear();
          if (UnityEngine.Random.value > 0.25f && attempts >= 10)
          {
            // Suggest Floors
            GameAnalytics.NewDesignEvent("Floors:Suggest");
            panels.Add(floorsPanel);
          }
          else if (UnityEngine.Random.value > 0.5f && !gotAwesomeScore)
          {
            // Ask for image
            SuggestToShare(shareButtonObject);
          }
          else if (UnityEngine.Random.value > 0.8f)
          {
            // Like us on facebook
            panels.Add(likePanel);
          }
        }
        if (gotAwesomeScore)
        {
          SuggestToShare(shareButtonObject);
          gotAwesomeScore = false;
        }

        defaultLength = panels.Count;
        if (defaultLength > 0)
        {
          float firstYPos = (panels.Count == 1) ? 0 : 120;
          GameObject panel;
          float extraDelay = 0f;
          for (int i = 0; i < defaultLength; ++i)
          {
            panel = panels[i];
            if (i > 0)
            {
              GameObject prevPanel = panels[i - 1];
              firstYPos = prevPanel.GetComponent<RectTransform>().anchoredPosition.y - 120f;
            }
            ShowPanel(panel, firstYPos, i * 0.3f + extraDelay);
          }
        }
      }
      else if (recover)
      {
        float panelDelay = 0.2f;

        // 1. Make gift gone/time to back
        if (!(giftTimer.Ready()) && giftPanel.activeSelf)
        {
          giftPanel.SetActive(false);
          ShowPanel(giftReminderPanel, giftPanel.GetComponent<RectTransform>().anchoredPosition.y, panelDelay);
          panelDelay += 0.3f;
        }

        if (giftTimer.Ready() && !giftPanel.activeSelf && giftReminderPanel.activeSelf)
        {
          GiftReady();
          panelDelay += 0.3f;
        }

        // 2. Make ball gone/ready
        if (shopBallsController.HasAvailableLockedItems())
        {
          if (!ballPanel.activeSelf && (rubies >= rubiesPerBall))
          {
            float previousY = 0f;
            if (ballReminderPanel.activeSelf)
            {
              ballReminderPanel.SetActive(false);
              previousY = ballReminderPanel.GetComponent<RectTransform>().anchoredPosition.y;
            }
            else
            {
              previousY = GetVacantPanelPlace();
            }
            if (previousY > -125f)
            {
              ShowPanel(ballPanel, previousY, panelDelay);
            }
          }
          else if (rubies < rubiesPerBall && !ballReminderPanel.activeSelf && (GetVacantPanelPlace() > -125f))
          {
            ShowPanel(ballReminderPanel, GetVacantPanelPlace(), panelDelay);
          }
        }
      }

      if (ads)
      {
        if (!recover && gameOversCount == gameOversPerAd - 1)
        {
          TelbetorPromo.FetchTelbetorSquare();
        }

        if (gameOversCount == gameOversPerAd)
        {
          float telbetorX = Screen.width * 0.65f;
          float telbetorY = Screen.height * 0.2f;
          DOTween.To(x =>
          {
            TelbetorPromo.ShowTelbetorSquare(x, telbetorY);
          }, Screen.width, telbetorX, 0.5f).SetEase(Ease.OutCubic);
        }
      }

      // Update clamped text
      if (ballReminderPanel.activeSelf)
      {
        ballReminderPanel.transform.Find("Text").GetComponent<Text>().text = rubies + "/" + rubiesPerBall;
      }
    }

    int DEFAULT_HEIGHT_PILE = 190;
    RectTransform gameOverRect = gameoverButtons.GetComponent<RectTransform>();
    gameOverRect.anchoredPosition = new Vector3(gameOverRect.anchoredPosition.x, -125f);
    gameOverRect.DOAnchorPosY(DEFAULT_HEIGHT_PILE, delay).SetEase(Ease.OutCubic).SetDelay(recover ? delay * 3f : delay * (defaultLength + 3));

    shareButton.SetActive(gameMode == GameMode.ENDLESS);
    retryButton.sizeDelta = new Vector2((gameMode == GameMode.ENDLESS) ? 160 : 260, retryButton.sizeDelta.y);
    retryButton.localPosition = new Vector2((gameMode == GameMode.ENDLESS) ? 55 : 0, retryButton.localPosition.y);
  }

  public void SuggestToShare(GameObject button)
  {
    GameAnalytics.NewDesignEvent("Share:Suggest");
    ShowSharePic(false);
    HighlightButton(button, 2.1f);
  }

  public float GetVacantPanelPlace()
  {
    float res = 120f;
    foreach (Transform child in gameoverContainer.transform)
    {
      if (child.gameObject.activeSelf)
      {
        float other = child.gameObject.GetComponent<RectTransform>().anchoredPosition.y;
        if (other < res)
        {
          res = other;
        }
      }
    }
    return res - 120f;
  }

  private void HighlightButton(GameObject buttonObject, float delay, bool sound = true, bool flash = true)
  {
    CustomButton button = buttonObject.GetComponent<CustomButton>();
    Action func = () =>
    {
      button.transform.DOScale(Vector3.one * 1.3f, 0.2f).SetEase(Ease.OutCubic).OnStart(() =>
      {
        TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
        if (sound) soundManager.PlaySound(CustomSoundEntry.BUTTON_FEATURE_2);
        if (sound) soundManager.PlaySound(CustomSoundEntry.BUTTON_FEATURE);
        if (flash) button.startFlash();
      }).From();
    };
    if (delay > 0f)
    {
      DOVirtual.DelayedCall(delay, () =>
      {
        func();
      });
    }
    else
    {
      func();
    }
  }

  private void ShowPanel(GameObject panel, float yPos, float delay)
  {
    float time = 0.3f;

    Transform panelTransform = panel.transform;
    panel.SetActive(true);
    RectTransform panelRect = panel.GetComponent<RectTransform>();
    panelRect.anchoredPosition = new Vector2(-panelRect.rect.width, yPos);
    panelTransform.localScale = new Vector3(1f, 0f, 1f);
    foreach (Transform child in panelTransform)
    {
      if (child.name.StartsWith("Button"))
      {
        child.gameObject.GetComponent<CustomButton>().resetFlash();
      }
    }
    panelRect.DOAnchorPosX(0f, time).SetEase(Ease.OutCubic).SetDelay(delay);
    panelTransform.DOScaleY(1f, time).SetEase(Ease.OutCubic).SetDelay(delay);

    Transform button = panelTransform.Find("Button");
    if (button != null && button.gameObject.activeSelf)
    {
      GameObject buttonObject = button.gameObject;
      bool flash = true;
      if (panel == bonusWordPanel)
      {
        if (currentBonusWordProgress < currentBonusWord.Length)
        {
          flash = false;
        }
        else
        {
          Transform visual = bonusWordPanel.transform.GetChild(1).GetChild(0);
          visual.localScale = new Vector2(0f, 1f);
          visual.DOScaleX(1f, 0.5f).SetEase(Ease.InOutCubic).SetDelay(time - 0.2f + delay);
        }
      }
      HighlightButton(buttonObject, time - 0.1f + 0.2f + delay, true, flash);
    }

    if (panel == videoPanel)
    {
      GameAnalytics.NewDesignEvent("VideoAds:SuggestGameover");
    }

    if (panel == ratePanel)
    {
      GameAnalytics.NewDesignEvent("Rate:Suggest");
    }

    if (panel == ballPanel)
    {
      GameAnalytics.NewDesignEvent("NewBall:Suggest");
    }

    if (panel == giftPanel)
    {
      GameAnalytics.NewDesignEvent("Gift:Suggest");
    }
  }

  private void ResetGameOver(bool save = false)
  {
    gameoverContainer.SetActive(false);
    if (sharePic.activeSelf)
    {
      DOTween.Kill(sharePic.transform);
      sharePic.SetActive(false);
    }

    if (!save)
    {
      if (videoPanel.activeSelf) videoPanel.SetActive(false);
      if (giftPanel.activeSelf) giftPanel.SetActive(false);
      if (giftReminderPanel.activeSelf) giftReminderPanel.SetActive(false);
      if (ballPanel.activeSelf) ballPanel.SetActive(false);
      if (ballReminderPanel.activeSelf) ballReminderPanel.SetActive(false);
      if (ratePanel.activeSelf) ratePanel.SetActive(false);
      if (likePanel.activeSelf) likePanel.SetActive(false);
      if (floorsPanel.activeSelf) floorsPanel.SetActive(false);
      if (bonusWordPanel.activeSelf) bonusWordPanel.SetActive(false);
    }

    if (ads)
    {
      TelbetorPromo.RemoveTelbetorSquare();
    }
  }

  private void ReportPerfectAchievement()
  {
    SubmitAchievement("perfect1", bestComboCounter);
    SubmitAchievement("perfect2", bestComboCounter);
    SubmitAchievement("perfect3", bestComboCounter);
  }

  void FinishGame()
  {
    if (comboCounter > 0 && bestComboCounter < comboCounter) // Didn't miss
    {
      bestComboCounter = comboCounter;
    }
    DOTween.Kill(ballTransform);
    ballPerfectParticles.Stop();

    gameOver = true;

    if (gameMode == GameMode.LEVELS && stageComplete)
    {
      TapticPlugin.TapticManager.Notification(TapticPlugin.NotificationFeedback.Success);
      int counter = 0;
      ballTransform.DOMoveY(4f, 0.25f).SetEase(Ease.OutQuad).SetLoops(8, LoopType.Yoyo).OnComplete(FinishGameConfirmed).OnStepComplete(() =>
      {
        counter++;
        if (counter % 2 == 0)
        {
          TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
          soundManager.PlaySound(CustomSoundEntry.HOP);
        }
      });
      ballTransform.DOMoveX(shadowTargetTile.position.x + defaultBallPos.x, 2f);
      ballTransform.DOMoveZ(shadowTargetTile.position.z, 2f);

      DOTween.Kill(ballShadowTransform);
      Vector3 adjustToTargetPosition = ballTransform.position;
      adjustToTargetPosition.y = ballShadowTransform.position.y;
      ballShadowTransform.position = adjustToTargetPosition;
      ballShadowTransform.DOMove(new Vector3(shadowTargetTile.position.x + defaultBallPos.x, ballShadowTransform.position.y, shadowTargetTile.position.z), 2f);
      ballShadowTransform.DOScale(0f, 0.25f).SetLoops(8, LoopType.Yoyo);

      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Stage", PlayerPrefs.GetInt("stage", 1));
      PlayerPrefs.SetInt("stage", PlayerPrefs.GetInt("stage", 1) + 1);

      DOTween.Kill(camHolderTransform);
      camHolderTransform.DORotate(new Vector3(0f, 0f, 5f), 2f).SetEase(Ease.OutCubic);

      camHolderTransform.DOMove(new Vector3(camHolderTransform.position.x + 3f, -2.25f, shadowTargetTile.position.z), 2f).SetEase(Ease.OutCubic);
      soundManager.PlaySound(CustomSoundEntry.STAGE_COMPLETE);
      stageFinishedParticles.Play();
    }
    else
    {
      TapticPlugin.TapticManager.Notification(TapticPlugin.NotificationFeedback.Error);
      comboCounter = 0;
      tileSizeMaxed = false;
      Vector3 finalBallPosition = ballTransform.position;
      finalBallPosition.y = -30f;
      finalBallPosition.x -= 5f;
      ballTransform.DOMove(finalBallPosition, 0.7f).SetEase(Ease.OutSine);
      soundManager.PlaySound(CustomSoundEntry.FAIL);
      ballShadow.SetActive(false);

      DOTween.Kill(camHolderTransform);
      camHolderTransform.DORotate(new Vector3(0f, 0f, -20f), 0.5f).SetEase(Ease.OutCubic);

      gameplayBestCounter.GetComponent<Text>().text = "" + bestScore;
      gameplayBestCounter.SetActive(true);
      gameplayBestCounter.transform.localScale = new Vector2(1f, 0f);
      gameplayBestCounter.transform.DOScaleY(1f, 0.3f).SetEase(Ease.OutExpo);
      bool canBeRevived = ((1f * score / bestScore) >= 0.5f);
      if (gameMode == GameMode.LEVELS)
      {
        canBeRevived = true;
      }
      if (!reviveUsed && canBeRevived && CustomUtils.IsRewardedVideoReady())
      {
        DOVirtual.DelayedCall(0.5f, () =>
        {
          SuggestRevive();
        });
      }
      else
      {
        FinishGameConfirmed();
      }

      StartCoroutine(CaptureScreen());
    }
  }

  private IEnumerator CaptureScreen()
  {
    yield return new WaitForEndOfFrame();
    int yOffset = (Screen.height - Screen.width) / 2;
    tex.ReadPixels(new Rect(0, yOffset, Screen.width, Screen.width), 0, 0);

    tex.Apply();
    sharePic.transform.GetChild(0).GetComponent<RawImage>().texture = tex;
  }

  public void Share()
  {
    if (DOTween.IsTweening(sharePic.transform)) return;
    if (gameoverButtons.transform.Find("gameover_ShareButton").gameObject.GetComponent<CustomButton>().isFlashing())
    {
      GameAnalytics.NewDesignEvent("Share:Success");
    }
    else
    {
      GameAnalytics.NewDesignEvent("Share:SelfSuccess");
    }
    gameoverButtons.transform.Find("gameover_ShareButton").gameObject.GetComponent<CustomButton>().resetFlash();
    ShowSharePic();
  }

  void ShowSharePic(bool userInitiated = true)
  {
    sharePic.SetActive(true);
    Vector3 shift = new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), 0);
    sharePic.transform.localPosition = shift;
    sharePic.transform.localScale = new Vector3(0f, 0f, 1f);
    sharePic.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "" + bestScore;
    RectTransform textRect = sharePic.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>();
    textRect.anchoredPosition = new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-10, 10));
    textRect.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-10, 10));
    MakeFlash();
    soundManager.PlaySound(CustomSoundEntry.SHARE);
    sharePic.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
    sharePic.transform.DOLocalMove(Vector2.zero, 0.6f).SetEase(Ease.OutSine).OnComplete(() =>
    {
      if (!userInitiated)
      {
        DOVirtual.DelayedCall(1.2f, () =>
        {
          HideSharePic();
        });
      }
      else
      {
        StartCoroutine(SaveScreenshot());
      }
    });
  }

  void HideSharePic()
  {
    sharePic.transform.DOLocalMove(new Vector3(-85f, -315f, 0f), 0.3f).SetEase(Ease.InSine);
    sharePic.transform.DOScale(new Vector3(0f, 0f, 1f), 0.3f).SetEase(Ease.InSine).OnComplete(() =>
    {
      sharePic.SetActive(false);
    });
  }

  public IEnumerator SaveScreenshot()
  {
    yield return new WaitForEndOfFrame();

    Vector3[] corners = new Vector3[4];
    List<Vector3> pts = new List<Vector3>();
    sharePic.GetComponent<RectTransform>().GetWorldCorners(corners);
    foreach (Vector3 corner in corners)
    {
      pts.Add(cam.WorldToScreenPoint(corner));
    }

    int w = (int)(pts[2].x - pts[1].x);
    int padding = 1;

    Texture2D finalTex = new Texture2D(w - padding, w - padding, TextureFormat.RGB24, false);

    finalTex.ReadPixels(new Rect(pts[0].x + padding, pts[0].y + padding, finalTex.width, finalTex.height), 0, 0);
    finalTex.Apply();

    byte[] bytes = finalTex.EncodeToPNG();
    string savedPath = Path.Combine(Application.temporaryCachePath, "shot.png");
    File.WriteAllBytes(savedPath, bytes);
    Destroy(finalTex);

    string storeLink = STORE_LINK;
    #if UNITY_ANDROID
    storeLink = ANDROID_STORE_LINK;
    #endif
    string txt = String.Format("{0} {1} {2} #Hop {3} {4}", localizer.GetLocalizedString("share1"), bestScore, localizer.GetLocalizedString("share2"), localizer.GetLocalizedString("share3"), storeLink);
    if (localizer.GetLang() == CustomLocalizer.Language.CN)
    {
      txt = String.Format("{0}#Hop{1}{2}{3}{4}", localizer.GetLocalizedString("share1"), localizer.GetLocalizedString("share2"), bestScore, localizer.GetLocalizedString("share3"), storeLink);
    }
    DOVirtual.DelayedCall(0.5f, () =>
    {
      new NativeShare().AddFile(savedPath).SetText(txt).Share();
      HideSharePic();
    });
  }

  void SuggestRevive()
  {
    GameAnalytics.NewDesignEvent("VideoAds:SuggestRevive");
    reviveContainer.SetActive(true);
    reviveSkipButton.transform.localScale = Vector3.zero;
    reviveSkipButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutCubic).SetDelay(2f);
    reviveContainer.transform.localScale = Vector3.zero;
    reviveAcceptProgress.GetComponent<Image>().fillAmount = 1f;
    reviveAcceptButton.transform.localScale = Vector3.one;
    float h, s, v;
    Color.RGBToHSV(tilesMaterial.color, out h, out s, out v);
    reviveAcceptProgress.GetComponent<Image>().color = Color.HSVToRGB(h, s, v + 0.2f);
    reviveAcceptProgress.GetComponent<Shadow>().effectColor = Color.HSVToRGB(h, s, v - 0.4f);
    reviveAcceptButton.GetComponent<Button>().interactable = false;

    reviveContainer.transform.DOScale(1f, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
    {
      DOTween.To(x =>
      {
        reviveAcceptProgress.GetComponent<Image>().fillAmount = x;
      }, 1f, 0f, 5f).SetEase(Ease.Linear);
      int step = 1;
      int second = 0;
      TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Medium);
      reviveAcceptButton.transform.DOScale(0.9f, 0.5f).SetEase(Ease.InCubic).SetLoops(10, LoopType.Yoyo)
        .OnComplete(() =>
      {
        HideRevive();
      })
        .OnStepComplete(() =>
      {
        if (step % 2 == 0)
        {
          TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Heavy);
        }
        else
        {
          TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Medium);
          second++;
          soundManager.PlaySound(CustomSoundEntry.CLOCK, 1f + 0.05f * second);
        }
        step++;
      });
      reviveAcceptButton.GetComponent<Button>().interactable = true;
    });
  }

  public void HideRevive(bool success = false)
  {
    DOTween.Kill(reviveAcceptButton.transform);
    reviveContainer.transform.DOScale(0f, 0.2f).SetEase(Ease.OutCubic).OnComplete(() =>
    {
      reviveContainer.SetActive(false);
    });
    reviveAcceptButton.GetComponent<Button>().interactable = false;
    if (!success)
    {
      FinishGameConfirmed();
    }
    if (success)
    {
      gameplayBestCounter.transform.DOScaleY(0f, 0.3f).SetEase(Ease.InExpo).OnComplete(() =>
      {
        gameplayBestCounter.SetActive(false);
      });
    }
  }

  void Revive()
  {
    HideRevive(true);
    reviveUsed = true;
    DOTween.Kill(ballTransform);
    DOTween.Kill(camHolderTransform);
    DOTween.Kill(ballShadowTransform);
    DOTween.Kill(shadowTargetTile);

    Vector3 newBallPosition = new Vector3(ballTransform.position.x + 5f, defaultBallPos.y, shadowTargetTile.position.z);
    newBallPosition.z = 0f;
    newBallPosition.x += 1f;
    ballTransform.DOMove(newBallPosition, 0.5f).SetEase(Ease.OutCubic);

    ballShadow.SetActive(true);
    ballShadowTransform.localScale = Vector2.zero;
    ballShadowTransform.DOScale(new Vector3(2f, 2f, 1f), 0.5f).SetEase(Ease.OutCubic);
    newBallPosition.y = 0.3f;
    ballShadowTransform.position = newBallPosition;

    camHolderTransform.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);
    camHolderTransform.DOMoveZ(0f, 0.5f).SetEase(Ease.OutCubic);
    camHolderTransform.DOMoveX(newBallPosition.x - 2.5f, 0.5f).SetEase(Ease.OutCubic);

    foreach (Transform tile in tilesPool)
    {
      DOTween.Kill(tile);
      tile.DOMoveZ(0f, 0.5f).SetEase(Ease.OutCubic);
    }

    DOVirtual.DelayedCall(0.5f, () =>
    {
      targetX = 0f;
      InitTapToPlay();
    });

    scaleMultiplier = 10f;
    MakeTilesFlush();
    comboCounter = 0;
    tileSizeMaxed = false;
    rubiesPool.ForEach(x => x.gameObject.SetActive(false));
    if (bonusWordLetter.gameObject.activeSelf)
    {
      bonusWordLetter.DOMoveZ(0f, 0.5f).SetEase(Ease.OutCubic);
    }
  }

  void StartGameFromRevive()
  {
    ResetTapToPlay();
    lastX = Input.mousePosition.x;
    mouseDown = true;
    gameOver = false;
    CheckGround();
  }

  void FinishGameConfirmed()
  {
    DOVirtual.DelayedCall(0.2f, () =>
    {
      GameOver();
    });

    if (gameMode == GameMode.LEVELS && !stageComplete)
    {
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Stage", PlayerPrefs.GetInt("stage", 1));
    }

    if (gameMode == GameMode.ENDLESS)
    {
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Default", "Level", "Score", score);
      Text txt = gameplayBestCounter.GetComponent<Text>();
      if (score > bestScore)
      {
        if (
          bestScore >= 30 &&
          ((1f * score / bestScore) >= 1.5f)
        )
        {
          gotAwesomeScore = true;
        }
        bestScore = score;
        txt.text = localizer.GetLocalizedString("new_best").ToUpper();
        DOTween.Kill(gameplayBestCounter.transform);
        gameplayBestCounter.transform.localScale = new Vector2(1f, 0f);
        gameplayBestCounter.transform.DOScaleY(1f, 0.3f).SetEase(Ease.OutExpo).SetDelay(0.3f);
        PlayerPrefs.SetInt("bestScore", bestScore);

        SubmitAchievement("score1", bestScore);
        SubmitAchievement("score2", bestScore);
        SubmitAchievement("score3", bestScore);
      }

      CustomUtils.SubmitScore(bestScore);
      ReportPerfectAchievement();
      SubmitAchievement("games1", attempts);
      SubmitAchievement("games2", attempts);
      SubmitAchievement("games3", attempts);
      Color latestColor = colors[0];
      colors.RemoveAt(0);

      RandomizeList(colors);
      colors.Insert(0, latestColor);
    }
    ContinueAdInit();
  }

  void Update()
  {
    #region EventSystem bullshit
    bool locked = false;
    if (EventSystem.current != null)
    {
      locked = EventSystem.current.currentSelectedGameObject != null;
    }
    #endregion

    if (gameOver && tapToPlay.activeSelf && !locked && Input.GetMouseButtonDown(0) && !whitePanel.activeSelf)
    {
      if (ads && !TelbetorPromo.locked)
      {
        if (TelbetorPromo.displayed) return;
        TelbetorPromo.LockTelbetorPromo();
      }

      if (menuContainer.activeSelf)
      {
        ResetMenu();
        InitGame();
        StartGame();
      }
      else
      {
        DOTween.To(x =>
        {
          Time.timeScale = x;
        }, 0.6f, 1f, 2f);
        StartGameFromRevive();
      }
      return;
    }

    float speedFactor = 3.5f;

    if (!gameOver)
    {
      #region MOVEMENT
      if (Input.GetMouseButtonDown(0) && !mouseDown && !locked)
      {
        mouseDown = true;
        lastX = Input.mousePosition.x;
      }
      else if (Input.GetMouseButton(0) && !locked && mouseDown)
      {
        targetX += ((lastX - Input.mousePosition.x) * 0.025f) * 750f / Screen.width;
        lastX = Input.mousePosition.x;
      }
      else if (Input.GetMouseButtonUp(0) && mouseDown)
      {
        mouseDown = false;
      }

      Vector3 ballPosition = ballTransform.position;
      ballPosition.x += ballSpeed * Time.deltaTime;
      ballPosition.z = Mathf.Lerp(ballPosition.z, targetX, speedFactor * 3f * Time.deltaTime);
      ballTransform.position = ballPosition;

      Vector3 shadowPosition = ballShadowTransform.position;
      shadowPosition.x = ballPosition.x;
      shadowPosition.y = 0.3f;
      shadowPosition.z = ballPosition.z;
      float halfTileSize = shadowTargetTile.lossyScale.z / 2f;
      Vector3 tilePosition = shadowTargetTile.position;
      bool shouldHide = true;
      if (shadowPosition.x > tilePosition.x + halfTileSize)
      {
        shadowTargetTile = tilesPool[score == 0 ? 1 : 2];
      }
      else if ((Mathf.Abs(shadowPosition.x - tilePosition.x) < halfTileSize) && (Mathf.Abs(shadowPosition.z - tilePosition.z) < halfTileSize))
      {
        shouldHide = false;
      }

      if (shouldHide)
      {
        shadowPosition.x -= 10f;
      }
      ballShadowTransform.position = shadowPosition;

      float targetZ = Mathf.Min(Mathf.Abs(ballPosition.z), 2f);
      if (ballPosition.z < 0)
      {
        targetZ *= -1;
      }
      Vector3 camHolderPosition = camHolderTransform.position;
      camHolderPosition.x = Mathf.Lerp(camHolderPosition.x, ballPosition.x, speedFactor * 2f * Time.deltaTime);
      camHolderPosition.y = 0f;
      camHolderPosition.z = Mathf.Lerp(camHolderPosition.z, targetZ, speedFactor * Time.deltaTime);
      camHolderTransform.position = camHolderPosition;
      #endregion
    } else
    {
      if (Input.GetKeyDown(KeyCode.Escape))
      {
        if (settingsContainer.activeSelf)
        {
          CloseSettings();
        }
        if (shopContainer.activeSelf)
        {
          CloseShop();
        }
      }
    }
  }

  public void ShowLeaderboard()
  {
    CustomUtils.ShowLeaderboard();
  }

  public void ShowAchievements()
  {
    CustomUtils.ShowAchievements();
  }

  private void SubmitAchievement(string name, int steps)
  {
    CustomUtils.SubmitAchievement(name, Mathf.Min(1f, 1f * steps / achievementsTargets[name]));
  }

  public void ToggleTaptic(bool refresh = false)
  {
    tapticEnabled = PlayerPrefs.GetInt("taptic", 1) == 1;
    if (!refresh) tapticEnabled = !tapticEnabled;
    TapticPlugin.TapticManager.allowed = tapticEnabled;
    if (!refresh && tapticEnabled) TapticPlugin.TapticManager.Notification(TapticPlugin.NotificationFeedback.Success);
    PlayerPrefs.SetInt("taptic", tapticEnabled ? 1 : 0);
    tapticButton.transform.GetChild(0).GetChild(0).gameObject.SetActive(tapticEnabled);
  }

  public void ToggleGameMode()
  {
    if (gameMode == GameMode.ENDLESS)
    {
      gameMode = GameMode.LEVELS;
    }
    else
    {
      gameMode = GameMode.ENDLESS;
    }
    float duration = 0.4f;
    Ease ease = Ease.InOutCubic;
    Ease sliderEase = Ease.InOutCubic;
    float grey = 0.8f;
    Color unselectedColor = new Color(grey, grey, grey);
    Color buttonDefaultColor = (useNightTheme ? defaultDarkColor2 : Color.white);
    DOTween.Kill(menu_GameModeSlider.transform, true);
    menu_GameModeSlider.transform.DOLocalMoveX(menu_GameModeSlider.transform.localPosition.x * -1f, duration).SetEase(sliderEase);

    DOTween.Kill(menu_GameModeLevelsContainer.GetComponent<Image>());
    menu_GameModeLevelsContainer.GetComponent<Image>().DOColor((gameMode == GameMode.LEVELS) ? buttonDefaultColor : unselectedColor, duration).SetEase(ease);
    DOTween.Kill(menu_GameModeLevelsContainer.transform.GetChild(0).GetComponent<Text>());
    menu_GameModeLevelsContainer.transform.GetChild(0).GetComponent<Text>().DOColor((gameMode == GameMode.LEVELS) ? buttonDefaultColor : unselectedColor, duration).SetEase(ease);
    DOTween.Kill(menu_GameModeLevelsContainer.transform);
    menu_GameModeLevelsContainer.transform.DOLocalMoveY((gameMode == GameMode.LEVELS) ? 3 : 0, duration).SetEase(ease);

    DOTween.Kill(menu_GameModeEndlessContainer.GetComponent<Image>());
    menu_GameModeEndlessContainer.GetComponent<Image>().DOColor((gameMode == GameMode.ENDLESS) ? buttonDefaultColor : unselectedColor, duration).SetEase(ease);
    DOTween.Kill(menu_GameModeEndlessContainer.transform.GetChild(0).GetComponent<Text>());
    menu_GameModeEndlessContainer.transform.GetChild(0).GetComponent<Text>().DOColor((gameMode == GameMode.ENDLESS) ? buttonDefaultColor : unselectedColor, duration).SetEase(ease);
    DOTween.Kill(menu_GameModeEndlessContainer.transform);
    menu_GameModeEndlessContainer.transform.DOLocalMoveY((gameMode == GameMode.ENDLESS) ? 3 : 0, duration).SetEase(ease);

    ResetGame();
  }

  public void OpenGDPR()
  {
    TelbetorPromo.OpenTelbetorGdprWindow();
  }

  public void ToggleUIInput(bool allowInput)
  {
    gameContainer.transform.parent.GetComponent<GraphicRaycaster>().enabled = allowInput;
    Time.timeScale = (allowInput ? 1 : 0);
  }
}
