// Scene "LoadingScene": the cold start's loading bar on its way to the main menu. A cold start
// (the level scene opened first) skips scene 0, so the persistent objects are made here then.
using UnityEngine;
using UnityEngine.UI;

static class LoadingScene
{
    public static void Build()
    {
        GameObject canvas = B.Canvas("Canvas");
        Loading loading = B.Obj("Loading").AddComponent<Loading>();
        loading.progressBar = B.Image("progressBar", canvas.transform);
        loading.progressBar.fillAmount = 0f;
        if (GameObject.Find("AUDIO") == null) Persistent.Build();
    }
}
