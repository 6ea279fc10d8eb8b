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
