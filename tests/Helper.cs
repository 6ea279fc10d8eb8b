using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the scene that the player builds, the way its console does.
public static class Play
{
  // The traces that solve Easy1 and Easy2, each with the wait for the next puzzle to open.
  public const string SolveEasy1 = "drag 00 10 11|drag 10 00 11|wait 4";
  public const string SolveEasy2 = "drag 00 10 01|drag 00 10 11|wait 4";

  // A fresh scene from cleared PlayerPrefs.
  public static void Start(params string[] args)
  {
    typeof(LetterScaler).GetField("_grid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    Player.Load(args, () => { PlayerPrefs.DeleteAll(); Scene.Build(); });
  }

  // The same scene again from what was saved, as a restart of the player.
  public static void Restart()
  {
    Player.Load(new string[0], Scene.Build);
  }

  // Runs a test with a file of its own beside the program, then puts the shipped file back; a file
  // that was not there goes with its folder.
  public static void WithFile(string path, string text, Action test)
  {
    path = AppContext.BaseDirectory + path;
    var shipped = File.Exists(path) ? File.ReadAllText(path) : null;
    Directory.CreateDirectory(Path.GetDirectoryName(path));
    File.WriteAllText(path, text);
    try { test(); }
    finally
    {
      if (shipped != null) File.WriteAllText(path, shipped);
      else Directory.Delete(Path.GetDirectoryName(path), true);
    }
  }

  // A day from today as the words-of-the-day file and its Prefs keys write it, e.g. 03/07/2024.
  public static string Day(int days) => DateTime.Today.AddDays(days).ToString("MM'/'dd'/'yyyy");

  // Words of the day dated around today: a picture two days back, then two words.
  public static string WordsAroundToday()
  {
    return Day(-2) + ",sunrise.png\n" + Day(-1) + ",serene:calm\n" + Day(0) + ",lucid:clear";
  }

  // The built player as a process of its own, so that what the native stand-in prints is seen.
  public static string Process(string commands)
  {
    var start = new System.Diagnostics.ProcessStartInfo(Environment.ProcessPath, AppContext.BaseDirectory + "player.dll")
      { RedirectStandardInput = true, RedirectStandardOutput = true };
    using var player = System.Diagnostics.Process.Start(start);
    player.StandardInput.Write(commands.Replace('|', '\n') + "\nquit\n");
    player.StandardInput.Close();
    var output = player.StandardOutput.ReadToEnd();
    player.WaitForExit();
    return output;
  }

  // Console commands separated by '|'; returns what they print.
  public static string Run(string commands)
  {
    var output = new StringWriter();
    var console = Console.Out;
    Console.SetOut(output);
    try
    {
      foreach (var command in commands.Split('|'))
        Player.Execute(command);
    }
    finally
    {
      Console.SetOut(console);
    }
    return output.ToString();
  }
}
