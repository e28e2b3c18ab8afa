/*
 * Builds in code the object graph that GameScript runs on, and returns the GameScript. Load first
 * fills each null reference-type public field with a new object named after the field, and every
 * later step relies on those objects. After that it sets colours, builds the shop items and the
 * five-tile track, gives the sound manager its clips and sources, and parents the UI under one
 * canvas. It then wires the two countdowns to GameScript's ready methods and hides what starts
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// What Unity's scene file holds, built in code: the GameScript object with what its fields point at,
// the data the scene sets and the wiring between the parts.
public static class Scene
{
  public static GameScript Load()
  {
    Engine.Reset();
    GameObject root = new GameObject("Game");
    GameScript game = root.AddComponent<GameScript>();
    root.AddComponent<CustomIAP>();

    // every public field that the scene would set gets a fresh object of its type
    foreach (FieldInfo field in typeof(GameScript).GetFields(BindingFlags.Public | BindingFlags.Instance))
    {
      // Value-type fields and fields already holding an object keep them. A list left null gets an
      // empty list from Activator.CreateInstance, so the Add calls below work either way.
      if (field.FieldType.IsValueType || field.GetValue(game) != null) continue;
      field.SetValue(game, Fresh(field.FieldType, field.Name));
    }

    // colours, materials and the shops
    for (int i = 0; i < 15; i++) game.colors.Add(Color.HSVToRGB(i / 15f, 0.6f, 0.9f));
    game.defaultBlueDarkColor = new Color(0.2f, 0.25f, 0.4f);
    game.defaultDarkColor = new Color(0.15f, 0.15f, 0.15f);
    game.defaultDarkColor2 = new Color(0.3f, 0.3f, 0.3f);
    game.defaultBallPos = new Vector3(-1f, 1f, 0f);
    Shop(game, game.shopBallsController, "Random", new[] { "Default", "Random", "Ball2", "Ball3", "Ball4", "Ball5", "Ball6" }, i => Color.HSVToRGB(i / 7f, 0.8f, 1f));
    List<string> tiles = new List<string> { "DefaultTile", "RandomTile" };
    for (int i = 2; i <= 15; i++) tiles.Add("Tile" + i);
    // Sixteen tiles: DefaultTile takes colors[0], RandomTile white, and TileN at index N takes
    // colors[N-1], so Tile2 gets colors[1] and Tile15 the last of the fifteen colours.
    Shop(game, game.shopTilesController, "RandomTile", tiles.ToArray(), i => i == 1 ? Color.white : game.colors[i == 0 ? 0 : i - 1]);

    // the track: tiles with their perfect ring, rubies, rings, the ball and the camera on its holder
    for (int i = 0; i < 5; i++)
    {
      // Each tile carries a child named Ring; one ruby and one perfect ring are made per tile,
      // five of each.
      Transform tile = Fresh<MeshRenderer>("Tile" + i).transform;
      Fresh<SpriteRenderer>("Ring").transform.SetParent(tile);
      game.tilesPool.Add(tile);
      game.rubiesPool.Add(Fresh<MeshRenderer>("Ruby" + i).transform);
      game.perfectRings.Add(Fresh<SpriteRenderer>("PerfectRing" + i).transform);
    }
    // The ball needs a MeshRenderer, which a new GameObject lacks.
    game.ball.AddComponent<MeshRenderer>();
    // These cached transforms point at objects from the field loop, so they must be set after it.
    game.ballTransform = game.ball.transform;
    game.ballShadowTransform = game.ballShadow.transform;
    game.camHolderTransform = game.camHolder.transform;
    game.cam.transform.SetParent(game.camHolderTransform);
    game.rubiesCounterTransform = game.rubiesCounter.transform;
    game.giftsTime.AddRange(new[] { 20, 60, 300, 900, 3600 });

    // sounds
    CustomSoundManager sound = game.soundManager;
    // One clip per CustomSoundEntry value, since those values index sounds: 21 clips.
    sound.sounds = Clips(Enum.GetValues(typeof(CustomSoundEntry)).Length);
    sound.pianoSounds = Clips(8);
    sound.sourceDefault = sound.gameObject.AddComponent<AudioSource>();
    sound.pitchSources = new List<AudioSource>();
    for (int i = 0; i < 3; i++) sound.pitchSources.Add(sound.gameObject.AddComponent<AudioSource>());

    // the UI under one canvas
    GameObject canvas = new GameObject("Canvas");
    canvas.AddComponent<CanvasScaler>();
    canvas.AddComponent<GraphicRaycaster>();
    // Size casts the transform to RectTransform, so it works only on objects whose transform is
    // one.
    Size(canvas, 750, 1334);
    Size(game.whitePanel, 750, 1334);
    Size(game.sharePic, 500, 500);
    Under(canvas, game.menuContainer, game.gameContainer, game.shopContainer, game.settingsContainer, game.rewardContainer, game.reviveContainer,
      game.gameoverContainer, game.whitePanel, game.flash, game.loadingIndicator, game.sharePic, game.whatsNewPanel, game.rubiesCounter);
    Under(game.menuContainer, game.tapToPlay, game.gameLogo, game.shopButton, game.settingsButton, game.menuBestCounter, game.menuAttemptsCounter);
    Transform modeSwitch = game.menuContainer.transform.Find("menu_GameMode").Find("menu_GameModeSwitch");
    Under(modeSwitch.gameObject, game.menu_GameModeSlider, game.menu_GameModeEndlessContainer, game.menu_GameModeLevelsContainer);
    game.menu_GameModeSlider.transform.localPosition = new Vector3(-60f, 0f);
    Under(game.gameContainer, game.scoreCounter, game.gameplayBestCounter, game.bonusWordGameplay.gameObject);
    Under(game.shopContainer, game.shopBallsButton, game.shopTilesButton, game.shopBallsController.gameObject, game.shopTilesController.gameObject);
    Under(game.settingsContainer, game.tapticButton);
    sound.soundButtonLine = new GameObject("Line");
    // soundButtonLine belongs to the sound manager, not GameScript, so the field loop never made
    // it; it is created here and put under settings_Sound.
    Under(game.settingsContainer.transform.Find("settings_Sound").gameObject, sound.soundButtonLine);
    Under(game.reviveContainer, game.reviveSkipButton, game.reviveAcceptButton, game.reviveAcceptProgress);
    game.rewardOneMorePanel.name = "reward_OneMorePanel";
    game.rewardGetWordNowPanel.name = "reward_GetWordNowPanel";
    Under(game.rewardContainer, game.rewardOneMorePanel, game.rewardGetWordNowPanel);
    Under(game.gameoverContainer, game.videoPanel, game.ratePanel, game.giftPanel, game.giftReminderPanel, game.ballPanel, game.ballReminderPanel,
      game.likePanel, game.floorsPanel, game.bonusWordPanel, game.gameoverButtons);
    game.shareButton.name = "gameover_ShareButton";
    Under(game.gameoverButtons, game.shareButton, game.retryButton.gameObject);

    // the bonus word panel: its badge, then the word with its check, lock and timer
    Transform word = game.bonusWordPanel.transform.GetChild(1);
    // The word's third child is named Timer; the word countdown below is handed this child
    // directly, while the gift one is found by that name.
    word.GetChild(2).name = "Timer";

    // the countdowns, each showing in its panel
    Timer(game, game.giftTimer, game.GiftReady, game.giftReminderPanel.transform.Find("Timer"), CustomTimer.CustomTimerFormat.H_MM_SS);
    Timer(game, game.wordTimer, game.WordReady, word.GetChild(2), CustomTimer.CustomTimerFormat.MM_SS);

    // what the game only shows on an event; the what's-new panel shows over its backdrop at launch, as in a release with news
    foreach (GameObject hidden in new[] { game.settingsContainer, game.shopContainer, game.rewardContainer, game.reviveContainer,
      game.gameoverContainer, game.sharePic, game.rewardBox, game.bonusWordLetter.gameObject, game.finishSign,
      game.overlayCam.gameObject, game.videoPanel, game.ratePanel, game.giftPanel, game.giftReminderPanel, game.ballPanel, game.ballReminderPanel,
      game.likePanel, game.floorsPanel, game.bonusWordPanel, game.rewardOneMorePanel, game.rewardGetWordNowPanel })
    {
      hidden.SetActive(false);
    }
    return game;
  }

  static object Fresh(Type type, string name)
  {
    // The field's type picks what is built: a GameObject, the transform of a new one, or a new one
    // carrying the component; each takes the given name.
    if (type == typeof(GameObject)) return new GameObject(name);
    if (typeof(Transform).IsAssignableFrom(type)) return new GameObject(name).transform;
    if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name).AddComponent(type);
    if (type == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    // Anything else needs a public parameterless constructor, or CreateInstance throws.
    return Activator.CreateInstance(type);
  }

  static T Fresh<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

  static void Under(GameObject parent, params GameObject[] children)
  {
    // false keeps each child's local position, rotation and scale rather than its world ones.
    foreach (GameObject child in children) child.transform.SetParent(parent.transform, false);
  }

  static void Size(GameObject ui, float width, float height)
  {
    ((RectTransform)ui.transform).sizeDelta = new Vector2(width, height);
  }

  static AudioClip[] Clips(int count)
  {
    AudioClip[] clips = new AudioClip[count];
    for (int i = 0; i < count; i++) clips[i] = new AudioClip();
    return clips;
  }

  static void Shop(GameScript game, ShopController shop, string randomItemName, string[] items, Func<int, Color> color)
  {
    shop.coreLink = game;
    shop.randomItemName = randomItemName;
    shop.defaultColor = new Color(0.8f, 0.8f, 0.8f);
    // Items go under the shop's first child, where ShopController looks them up by name; each gets
    // its own material in the colour color(i).
    Transform list = shop.transform.GetChild(0);
    for (int i = 0; i < items.Length; i++)
    {
      MeshRenderer item = Fresh<MeshRenderer>(items[i]);
      item.material = new Material { color = color(i) };
      item.transform.SetParent(list, false);
    }
  }

  static void Timer(GameScript game, CustomTimer timer, Action ready, Transform observer, CustomTimer.CustomTimerFormat format)
  {
    // The key is the timer's object name, which Fresh set to the field name, so giftTimer and
    // wordTimer get different keys.
    timer.timerKey = timer.name;
    timer.coreLink = game;
    timer.readyCallback = new UnityEvent();
    timer.readyCallback.AddListener(ready);
    // One observer per timer; Commands.Countdown reads observers[0].
    timer.observers = new List<CustomTimer.CustomTimerObserverEntry>
    {
      new CustomTimer.CustomTimerObserverEntry { format = format, textField = observer.GetComponent<Text>() }
    };
  }
}
