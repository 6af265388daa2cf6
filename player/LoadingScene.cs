// Scene "LoadingScene": the cold start's loading bar on its way to the main menu.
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
    }
}
