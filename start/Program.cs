// The start: it does the engine's own part. It registers the scenes and the prefabs, loads the
// first scene and runs the frame loop until the game quits or for the number of frames given.
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
        Scenes.Boot();
        for (int i = 0; frames < 0 || i < frames; i++)
        {
            if (Host.quitRequested) break;
            Host.Step();
        }
        return 0;
    }
}
