// The host: registers the scene builders (the build settings), starts the first scene and plays the
// device from commands read from standard input.
using System;
using UnityEngine;

static class Program
{
    static int Main()
    {
        Engine.BuildSettings.Add(MenuScene.Build);
        for (int i = 1; i <= Levels.Count; i++) { int index = i; Engine.BuildSettings.Add(() => Levels.Build(index)); }
        Engine.BuildSettings.Add(Endless.Build);
        Engine.Start();
        Engine.Frame();
        Engine.Quit();
        return 0;
    }
}
