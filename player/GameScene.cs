// Scene "igraR": the level.
using UnityEngine;

static class GameScene
{
    public static void Build()
    {
        Engine.Out.WriteLine("[player] the level scene is not laid out yet");
        Application.Quit();
    }
}
