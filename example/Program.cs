using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// The start: does the engine's part. Loads the player prefs and the scene, runs the frames and
// passes on the player's actions typed on standard input, one a line, until quit or the end.
public static class Program
{
  public static void Main(string[] args)
  {
    string prefs = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Hop", "prefs.txt");
    PlayerPrefs.Load(prefs);
    Commands.realTime = true;
    GameScript game = Scene.Load();
    string line;
    while (!Application.quitting && (line = Console.ReadLine()) != null)
    {
      try
      {
        Commands.Run(game, line);
      }
      catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is MissingMethodException)
      {
        Console.WriteLine("? " + e.Message);
      }
      catch (TargetInvocationException e)
      {
        // as the engine does, a button whose method fails is reported and the game goes on
        Console.WriteLine("? " + e.InnerException.Message);
      }
    }
    if (!Application.quitting) Application.Quit();
  }
}
