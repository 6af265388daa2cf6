// Scene "izbor_nivoa": the level map.
using UnityEngine;

static class MapScene
{
    public static void Build()
    {
        Engine.Out.WriteLine("[player] the level map is not laid out yet");
        Application.Quit();
    }
}
