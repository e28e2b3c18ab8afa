// Stand-in for the Unity engine (UnityEngine): the frame loop, time, input, screen, application
// and player prefs. Engine is the host's side: the example and the tests run the frames, pass on
// the finger and the keys, and pause, resume or quit the app, as the engine would on a phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
  public static class Engine
  {
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
    static bool paused;

    // a fresh world: no objects, no tweens, no coroutines, time and input at rest
    public static void Reset()
    {
      behaviours.Clear();
      coroutines.Clear();
      DOTween.KillAll();
      Time.timeScale = 1;
      Time.time = 0;
      Input.Reset();
      Screen.width = 750;
      Screen.height = 1334;
      Application.quitting = false;
      paused = false;
    }

    // a paused app runs no frames, as on a phone in the background
    public static void RunFrame(float seconds)
    {
      if (paused) return;
      Time.deltaTime = seconds * Time.timeScale;
      Time.time += Time.deltaTime;
      Input.NextFrame();
      foreach (MonoBehaviour b in Snapshot(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); Call(b, "OnApplicationPause", false); }
      foreach (MonoBehaviour b in Snapshot(b => b.awoken && !b.started)) { b.started = true; Call(b, "Start"); }
      foreach (MonoBehaviour b in Snapshot(b => b.started && b.enabled && b.gameObject.activeInHierarchy)) Call(b, "Update");
      DOTween.Step(Time.deltaTime);
      foreach (IEnumerator routine in coroutines.ToList())
        if (!routine.MoveNext()) coroutines.Remove(routine);
    }

    public static void Pause(bool paused)
    {
      Engine.paused = paused;
      foreach (MonoBehaviour b in Snapshot(b => true)) Call(b, "OnApplicationPause", paused);
    }

    internal static void Quit()
    {
      foreach (MonoBehaviour b in Snapshot(b => true)) Call(b, "OnApplicationQuit");
      Application.quitting = true;
    }

    // runs until its first yield, as the engine does; resumes at the end of each frame
    internal static Coroutine StartCoroutine(IEnumerator routine)
    {
      if (routine.MoveNext()) coroutines.Add(routine);
      return new Coroutine();
    }

    static List<MonoBehaviour> Snapshot(Predicate<MonoBehaviour> which) => behaviours.FindAll(b => !b.destroyed && which(b));

    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

    static void Call(MonoBehaviour b, string message, params object[] args)
    {
      if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
        messages[(b.GetType(), message)] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (method != null && method.GetParameters().Length == args.Length) method.Invoke(b, args);
    }
  }

  public static class Time
  {
    public static float timeScale = 1;
    public static float deltaTime;
    public static float time;
  }

  public enum KeyCode { None, Escape }

  public static class Input
  {
    public static bool multiTouchEnabled;
    static Vector3 hostPosition;
    static bool hostHeld, held, wasHeld;
    static KeyCode hostKey, key;

    public static Vector3 mousePosition { get; private set; }

    // the host's finger: where it is and whether it touches the screen; seen from the next frame on
    public static void SetMouse(Vector3 position, bool down)
    {
      hostPosition = position;
      hostHeld = down;
    }

    // a key pressed for the next frame
    public static void PressKey(KeyCode pressed) { hostKey = pressed; }

    internal static void Reset()
    {
      hostPosition = mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
      hostHeld = held = wasHeld = false;
      hostKey = key = KeyCode.None;
    }

    internal static void NextFrame()
    {
      wasHeld = held;
      held = hostHeld;
      mousePosition = hostPosition;
      key = hostKey;
      hostKey = KeyCode.None;
    }

    public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
    public static bool GetKeyDown(KeyCode code) => key == code;
  }

  public static class Screen
  {
    public static int width = 750;
    public static int height = 1334;
  }

  public enum RuntimePlatform { OSXEditor, LinuxPlayer }

  public static class Application
  {
    public static int targetFrameRate;
    public static bool quitting { get; internal set; }
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

    public static string temporaryCachePath
    {
      get
      {
        string path = Path.Combine(Path.GetTempPath(), "Hop");
        Directory.CreateDirectory(path);
        return path;
      }
    }

    // no browser here: the address is printed
    public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }

    public static void Quit() { Engine.Quit(); }
  }

  // a real store of ints and strings, written to the host's file as it changes (in memory when none is named)
  public static class PlayerPrefs
  {
    static readonly Dictionary<string, string> values = new Dictionary<string, string>();
    static string file;

    public static void Load(string path)
    {
      file = path;
      values.Clear();
      if (path == null || !File.Exists(path)) return;
      foreach (string line in File.ReadAllLines(path))
      {
        int tab = line.IndexOf('\t');
        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
      }
    }

    static void Save()
    {
      if (file == null) return;
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
      File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + kv.Value));
    }

    public static bool HasKey(string key) => values.ContainsKey(key);
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
    public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
    public static void SetString(string key, string value) { values[key] = value; Save(); }
    public static void DeleteAll() { values.Clear(); Save(); }
  }
}
