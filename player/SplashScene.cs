// Scene "Splash": the main menu.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main menu: a canvas holding the logo, the play and settings buttons, and a settings
/// panel with music, sound and privacy-policy buttons, each handed to one SplashScreen object; the
/// click blocker is added last.
/// </summary>
static class SplashScene
{
    public static void Build()
    {
        GameObject canvas = B.Canvas("Canvas");
        SplashScreen splash = B.Obj("SplashScreen").AddComponent<SplashScreen>();
        splash.PrivacyPolicyURL = "http://localhost/privacy-policy.html";
        splash.Logo = B.UI("Logo", canvas.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        B.Button("btnPlay", canvas.transform, splash, "btnPlay");
        B.Button("btnSettings", canvas.transform, splash, "btnSettings");
        GameObject settings = B.UI("btnSettingsMenu", canvas.transform);
        B.Anim(settings, "tOn", "tOff");
        // The music and sound buttons each get a child image named imgOff.
        B.Image("imgOff", B.Button("btnMusic", settings.transform, splash, "btnMusic").transform);
        B.Image("imgOff", B.Button("btnSound", settings.transform, splash, "btnSound").transform);
        B.Button("btnPrivacyPolicy", settings.transform, splash, "ButtonPricvacyPolicyClicked");
        B.BlockClicks();
    }
}
