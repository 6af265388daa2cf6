/*
 * Checks the Android bridge two ways: PlayerRun launches the game player with a command script and
 * the tests search its printed log, in order, for ad, notification and billing lines, while the
 * later tests build a few bare GameObjects in this process and call the handlers directly. Capture
 * redirects Engine.Out and turns printing on for one action, then restores both, so only that
 * action's lines come back. Static switches a test changes (canBuyInApp, RemoveAds,
 * bPlayVideoReward, ShopAndTrade.Instance, the Debug logger) are put back in finally blocks, and
 * Clean destroys what a test built, so later tests start from defaults.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The native Android side (NativeSide in stubs/UnityEngine/Android.cs) and WWW.
public class AndroidTests
{
    [Fact]
    public void StartAdSpeedsTheBarUpShowsAndClosesAndTheMenuIsReached()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = run.Run("wait 3"); // without the ad's answer the bar takes 4.2 s
            Assert.Contains("[android] answer ZenvirixCMS.HandleOnAdLoaded(1)", output);
            // The ad's close must come after the Splash scene load, so the scene change does not
            // wait for the ad to be closed.
            int menu = output.IndexOf("[scene] loaded Splash");
            Assert.True(menu > 0);
            Assert.True(output.IndexOf("[android] ad 1 closed") > menu);
            Assert.DoesNotContain("[exception]", output);
        }
    }

    [Fact]
    public void BackKeyOnTheMenuShowsTheExitAdThenTheAppQuits()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Three seconds reach the menu, as in the test above; the back key is the escape key.
            string output = run.Run("wait 3; key escape; wait 1");
            Assert.Contains("[android] currentActivity.ShowExitInterstitial(5)", output);
            // The exit ad must be closed before the app prints its quit line.
            Assert.True(output.IndexOf("[android] ad 5 closed") < output.IndexOf("[app] quit"));
        }
    }

    [Fact]
    public void RemindersAreScheduledAndALaterStartCancelsTheEarlierOnes()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // The first launch schedules three reminders and cancels nothing.
            string first = run.Run("wait 1");
            Assert.Contains("[notification] #11223310 in 86400 s: You've got one free booster", first);
            Assert.Contains("[notification] #11223312 in 345600 s:", first);
            Assert.Contains("[notification] #3 in 298800 s:", first);
            Assert.DoesNotContain("cancelled", first);
            // A second launch on the same run must cancel an earlier reminder before scheduling
            // the one-day reminder again.
            string second = run.Run("wait 1");
            Assert.True(second.IndexOf("[notification] #11223312 cancelled") < second.IndexOf("[notification] #11223310 in 86400 s"));
        }
    }

    [Fact]
    public void QuittingALevelShowsAd4()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Goes from the map into level 1, then leaves it through the back button and the quit
            // confirmation.
            string output = run.Run("wait 8; click btnPlay; wait 4; click level_001; wait 2; click btnPlayLevel; wait 5; " +
                "click btnBack; wait 1; click btnQuit_Yes; wait 3");
            int ask = output.IndexOf("[android] currentActivity.IsInterstitialAvailable(4)");
            Assert.True(ask > 0);
            Assert.True(output.IndexOf("[android] answer ZenvirixCMS.InterstitialStatus(Ready#4)") > ask);
            // LastIndexOf is used because izbor_nivoa is also loaded on the way into the level;
            // the ad must close before the return to it.
            Assert.True(output.IndexOf("[android] ad 4 closed") < output.LastIndexOf("[scene] loaded izbor_nivoa"));
            Assert.DoesNotContain("[exception]", output);
        }
    }

    [Fact]
    public void TheExtraLifeVideoGivesALife()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // The prefs file holds one key, a tab and a value per line; Lives 0 makes the
            // extra-life video the way to a life, and LLT gets the current time in the sortable
            // "s" format.
            File.WriteAllText(run.PrefsFile, "TFS\tN\nLevelsData\t1:0*0\nLives\t0\nLLT\t" + DateTime.Now.ToString("s") + "\n");
            string output = run.Run("wait 8; click btnPlay; wait 4; click btnShopLives; wait 0.5; click btnBuyExtraLife_WatchVideo; wait 1");
            int video = output.IndexOf("[android] currentActivity.ShowVideoReward(3)");
            Assert.True(video > output.IndexOf("[android] answer ZenvirixCMS.VideoRewardStatus(Ready#3)"));
            // The search for the reward answer starts at the video call, so the lives text must
            // follow that answer, not an earlier one.
            Assert.True(output.IndexOf("[text] txtLives: 1") > output.IndexOf("VideoRewardStatus(Reward#3)", video));
            Assert.Contains("[ui] MENU_EXTRA_LIFE hidden", output);
            Assert.Contains("Lives\t1\n", run.Prefs);
            Assert.DoesNotContain("[exception]", output);
        }
    }

    [Fact]
    public void BillingAnswersUnpaid()
    {
        // A plain launch must report the unpaid billing state.
        using (PlayerRun run = new PlayerRun())
            Assert.Contains("[android] answer ZenvirixAndroidInApps.OnInAppLoad(0#0)", run.Run("wait 1"));
        GameObject go = new GameObject("x", typeof(ZenvirixAndroidInApps));
        ZenvirixAndroidInApps inApps = go.GetComponent<ZenvirixAndroidInApps>();
        try
        {
            // With canBuyInApp false the purchase is only logged and nothing goes to the Android
            // side.
            string output = Capture(() => inApps.BuyInApp("4"));
            Assert.Contains("[log] Can't buy in-app! 4", output);
            Assert.DoesNotContain("[android]", output);
            ZenvirixAndroidInApps.canBuyInApp = true;
            // Two frames run inside the capture so the purchase answer, which is printed on a
            // later frame, is collected too.
            output = Capture(() => { inApps.BuyInApp("4"); Engine.Frame(); Engine.Frame(); });
            Assert.Contains("[android] answer ZenvirixAndroidInApps.InAppBought(4#0)", output);
        }
        finally { ZenvirixAndroidInApps.canBuyInApp = false; Clean(go); }
    }

    [Fact]
    public void DisableLogSilencesDebugLog()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
        GameObject cms = new GameObject("ZenvirixCMS", typeof(ZenvirixCMS));
        try
        {
            Assert.Contains("[log] before", Capture(() => Debug.Log("before")));
            // An empty capture proves that DisableLog silences the log line after it and that the
            // message itself prints nothing.
            Assert.Equal("", Capture(() => { cms.SendMessage("DisableLog", "true"); Debug.Log("after"); }));
        }
        finally { Debug.logger.logEnabled = true; Clean(canvas, cms); }
    }

    [Fact]
    public void ReadyInterstitialIsNotShownOnceAdsWereRemoved()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
        ZenvirixCMS cms = new GameObject("ZenvirixCMS", typeof(ZenvirixCMS)).GetComponent<ZenvirixCMS>();
        try
        {
            // With RemoveAds set to 2, a Ready answer for ad 2 must not lead to ShowInterstitial
            // within four frames.
            GameData.RemoveAds = 2;
            string output = Capture(() => { cms.IsInterstitialAvailable(2); for (int i = 0; i < 4; i++) Engine.Frame(); });
            Assert.Contains("[android] answer ZenvirixCMS.InterstitialStatus(Ready#2)", output);
            Assert.DoesNotContain("ShowInterstitial", output);
        }
        finally { GameData.RemoveAds = 0; Clean(canvas, cms.gameObject); }
    }

    [Fact]
    public void NotReadyVideoShowsTheErrorMenuAndPaysNothing()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(MenuManager));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
        GameObject cms = new GameObject("ZenvirixCMS", typeof(ZenvirixCMS));
        GameObject shopGo = new GameObject("shop");
        shopGo.SetActive(false);
        ShopAndTrade shop = shopGo.AddComponent<ShopAndTrade>();
        shop.MENU_ERROR_MESSAGE = new GameObject("MENU_ERROR_MESSAGE");
        shop.MENU_ERROR_MESSAGE.SetActive(false);
        shop.animCoinsBoosters = new GameObject("animCoinsBoosters", typeof(Animator)).GetComponent<Animator>();
        Button video = new GameObject("btnWatchVideoCoins", typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        GameObject notAvailable = new GameObject("imgVideoNotAvailable", typeof(RectTransform));
        notAvailable.transform.SetParent(video.transform);
        notAvailable.SetActive(false);
        shop.WatchVideoButtons = new[] { video };
        // rewardType is private, so reflection sets a pending coin reward to check that a failed
        // video clears it back to none.
        FieldInfo reward = typeof(ShopAndTrade).GetField("rewardType", BindingFlags.NonPublic | BindingFlags.Instance);
        reward.SetValue(shop, ShopAndTrade.RewardType.coins);
        ShopAndTrade.Instance = shop;
        // The balance is kept to prove the failed video pays nothing.
        int coins = GameData.Coins;
        try
        {
            // The flag marks a video as asked for; the message argument is the status, then # and
            // the ad number.
            ZenvirixCMS.bPlayVideoReward = true;
            cms.SendMessage("VideoRewardStatus", "NotReady#3");
            Assert.Equal(coins, GameData.Coins);
            Assert.True(shop.MENU_ERROR_MESSAGE.activeSelf);
            Assert.Equal(ShopAndTrade.RewardType.none, reward.GetValue(shop));
            Assert.False(video.enabled); // the video button is off, marked not available
            Assert.True(notAvailable.activeSelf);

            ShopAndTrade.Instance = null; // no shop in this scene: the request is still dropped
            ZenvirixCMS.bPlayVideoReward = true;
            Assert.DoesNotContain("[exception]", Capture(() => cms.SendMessage("VideoRewardStatus", "NotReady#3")));
            // The flag is cleared even without a shop.
            Assert.False(ZenvirixCMS.bPlayVideoReward);
        }
        finally { ShopAndTrade.Instance = null; ZenvirixCMS.bPlayVideoReward = false; Clean(canvas, cms, shopGo, shop.MENU_ERROR_MESSAGE, shop.animCoinsBoosters.gameObject, video.gameObject); }
    }

    /// <summary>
    /// Printing is forced on during the action and both settings are restored in finally, even when
    /// the action throws.
    /// </summary>
    static string Capture(Action a)
    {
        TextWriter old = Engine.Out;
        bool printing = Engine.Printing;
        StringWriter w = new StringWriter();
        Engine.Out = w;
        Engine.Printing = true;
        try { a(); } finally { Engine.Out = old; Engine.Printing = printing; }
        return w.ToString();
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of a frame, so one frame is run after the Destroy
    /// calls.
    /// </summary>
    static void Clean(params GameObject[] gos)
    {
        foreach (GameObject g in gos) UnityEngine.Object.Destroy(g);
        Engine.Frame();
    }
}
