// The start: builds the game's scene and runs the engine stand-in's player loop, which reads the
// console's commands from standard input.
public static class Program
{
  public static void Main(string[] args)
  {
    UnityEngine.Player.Run(args, Scene.Build);
  }
}
