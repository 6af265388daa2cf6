// Scene 0: the start interstitial's progress bar, and the objects that persist from here on.
using UnityEngine;
using UnityEngine.UI;

static class IntroScene
{
    public static void Build()
    {
        GameObject canvas = B.Canvas("Canvas");
        StartInterstitialIntro intro = B.Obj("StartInterstitialIntro").AddComponent<StartInterstitialIntro>();
        intro.progressBar = B.Image("progressBar", canvas.transform);
        intro.progressBar.fillAmount = 0f;
        intro.blackBg = B.Image("blackBg", canvas.transform);
        Persistent.Build();
    }
}
