// Scene "izbor_nivoa": the level map. CanvasBG holds the scrolled map (ScrollAll with its scroll bar and
// its content: map pieces, the 140 level buttons, the markers, the scroll and ambient-sound marks);
// CanvasUI holds the HUD (Menu_UI), the level dialog, the daily rewards and the popups (under "Canvas",
// with MenuManager).
// Map places are in canvas units (the screen is 800 wide); the canvases are scaled to world units so
// that the screen is 16.4 units tall, as the camera sees it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class MapScene
{
    const float View = 1422f;     // screen height in canvas units (IzborNivoa sizes ScrollAll 800 × 800·height/width)
    const float Height = 8600f;   // the map content's height
    const float Step = 60f;       // level spacing along the map
    static readonly string[] Boosters = { "Hammer", "LaserAim", "ChangeColor", "JokerColor", "Fireball" }; // shop items 1..5

    static IzborNivoa map;
    static AchievementsScript ach;
    static ShopAndTrade shop;
    static Promotions promo;
    static Text txtCoins;
    static Button lifeVideo;

    public static void Build()
    {
        GameObject cam = B.Obj("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 0f, -10f);
        map = cam.AddComponent<IzborNivoa>();
        ach = cam.AddComponent<AchievementsScript>();
        shop = B.Obj("ShopAndTrade", null, typeof(ShopAndTrade)).GetComponent<ShopAndTrade>();
        promo = B.Obj("Promotions", null, typeof(Promotions)).GetComponent<Promotions>();
        promo.FBLikeURL = "http://localhost/fb-like.html";
        promo.VisitPageURL = "http://localhost/visit-page.html";

        BuildMap();
        Transform ui = Scaled(B.Canvas("CanvasUI", 10)).transform;
        BuildHud(ui);
        BuildLevelDialog(ui);
        BuildDailyRewards(ui);
        BuildPopups(ui);
        B.BlockClicks();
    }

    static float LevelY(int n) { return 100f + (n - 1) * Step; }

    static void BuildMap()
    {
        GameObject bg = Scaled(B.Canvas("CanvasBG"));
        map.CanvasBG = bg.GetComponent<GraphicRaycaster>();
        GameObject all = Put(B.UI("ScrollAll", bg.transform, typeof(ScrollRect)), 0f, 0f, 800f, View);
        ScrollRect sr = map.scrRectMap = all.GetComponent<ScrollRect>();
        sr.verticalNormalizedPosition = 0f; // the map opens at its bottom
        sr.content = (RectTransform)Put(B.UI("Content", all.transform), 0f, 0f, 800f, Height).transform;
        Transform content = sr.content;
        Put(B.UI("ScrBar", all.transform, typeof(Slider), typeof(ScrBar)), 390f, 0f); // the map's scroll bar, at the right edge

        // Map pieces bottom to top; each is shown only near the view (IzborNivoa.UpdateMapsVisibility).
        map.Maps = Enumerable.Range(1, 7).Select(i => Put(Img("Map" + i, content).gameObject, 0f, (i - 1) * Height / 7f)).ToArray();

        // Level buttons along a winding path, locked and starless until IzborNivoa opens them.
        map.spLevelButton = B.Spr("level_open");
        map.spLevelOffButton = B.Spr("level_locked");
        for (int n = 1; n <= 140; n++)
        {
            Button b = B.Button("level_" + n.ToString("000"), content, map, "SelectLevel", n);
            b.GetComponent<Image>().sprite = map.spLevelOffButton;
            Put(b.gameObject, 250f * Mathf.Sin(n * 0.55f), LevelY(n), 90f, 90f);
            foreach (string s in new[] { "1star", "2stars", "3stars" }) Img(s, b.transform).enabled = false;
        }

        // A level at Dole2 shows at scroll 0, one at Gore2 at scroll 1 (IzborNivoa.SetScrollPositionToLastLevel).
        Transform dole = Put(B.UI("Dole2", content), 0f, View / 2f).transform;
        Transform gore = Put(B.UI("Gore2", content), 0f, Height - View / 2f).transform;
        map.mainChar = B.Obj("mainChar", content).transform;
        map.bossChar = B.Obj("bossChar", content).transform;
        map.psLastLevel = B.Obj("psLastLevel", content, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        map.Glow = Img("Glow", content);
        map.animGlow = B.Anim(map.Glow.gameObject, "tGlow");
        map.Glow.gameObject.SetActive(false);

        // Ambient sound: region i reaches from the mark below it up to Regija<i+1>. Its sources loop
        // from the scene's start (play on awake); AmbientSound only sets their volumes.
        AmbientSound amb = B.Obj("AmbientSound", null, typeof(AmbientSound)).GetComponent<AmbientSound>();
        amb.Dole = dole;
        amb.Gore = gore;
        amb.amb_green_part_map = Loop("amb_green_part_map", amb.transform);
        amb.amb_green_part_map_random01 = Loop("amb_green_part_map_random01", amb.transform);
        amb.amb_green_part_map_random02 = Loop("amb_green_part_map_random02", amb.transform);
        amb.amb_green_part_map_random03 = Loop("amb_green_part_map_random03", amb.transform);
        amb.amb_desert = Loop("amb_desert", amb.transform);
        amb.amb_water = Loop("amb_water", amb.transform);
        amb.amb_volcano = Loop("amb_volcano", amb.transform);
        amb.RegijeSounds = new[] { amb.amb_green_part_map, amb.amb_desert, amb.amb_water, amb.amb_volcano };
        float[] tops = { LevelY(40) + Step / 2f, LevelY(80) + Step / 2f, LevelY(110) + Step / 2f, Height };
        amb.Regije = Enumerable.Range(0, 4).Select(i => Put(B.UI("Regija" + (i + 1), content), 0f, tops[i]).transform).ToArray();
    }

    static void BuildHud(Transform ui)
    {
        GameObject hud = B.UI("Menu_UI", ui);
        map.Menu_UI = (RectTransform)hud.transform;

        // Lives, top left: the count, the time to the next one, its bar; pressing it offers a life for coins.
        GameObject lives = Put(B.UI("Lives", hud.transform), -300f, 590f);
        map.animLives = B.Anim(lives, "tNoMoreLives");
        map.btnShopLives = B.Button("btnShopLives", lives.transform, map, "btnShopLivesClick");
        Put(map.btnShopLives.gameObject, 0f, 0f, 200f, 110f);
        Put(Img("imgProgMask", lives.transform).gameObject, 0f, 0f, 200f, 110f);
        B.Text("txtLives", lives.transform);
        B.Text("txtLivesTimeLeft", lives.transform);

        // Coins, top middle, and the settings with their sound switches, top right.
        txtCoins = B.Text("txtCoins", Put(B.UI("Coins", hud.transform), 0f, 590f).transform);
        Put(B.Button("btnSettings", hud.transform, map, "btnSettings").gameObject, 320f, 590f, 90f, 90f);
        GameObject settings = Put(B.UI("SettingsMenu", hud.transform), 320f, 420f);
        map.animSettings = B.Anim(settings, "tOn", "tOff");
        map.btnMusicOffImg = Img("imgOff", B.Button("btnMusic", settings.transform, map, "btnMusic").transform);
        map.btnSoundOffImg = Img("imgOff", B.Button("btnSound", settings.transform, map, "btnSound").transform);
        settings.SetActive(false);

        // Right side: booster shop, achievements (with the mark for rewards to claim), promotions.
        Put(B.Button("btnBoosters", hud.transform, shop, "ButtonOpenBoostersMenuClicked").gameObject, 330f, 200f, 90f, 90f);
        Button achievements = B.Button("btnAchievements", hud.transform, ach, "ButtonShowAchievementsMenu");
        Put(achievements.gameObject, 330f, 80f, 90f, 90f);
        ach.notificationAch = Img("imgAchievementsNew", achievements.transform).gameObject;
        ach.notificationAch.SetActive(false);
        Put(B.Button("btnFBLike", hud.transform, promo, "ButtonFBLikeClicked").gameObject, 330f, -40f, 90f, 90f);
        Put(B.Button("btnVisitPage", hud.transform, promo, "ButtonVisitPageClicked").gameObject, 330f, -160f, 90f, 90f);
    }

    /// <summary>The level's goal dialog (IzborNivoa.ShowLevelDialog): texts, goal images, Play and Close.</summary>
    static void BuildLevelDialog(Transform ui)
    {
        GameObject d = Popup("MenuLevel", ui);
        d.SetActive(true); // IzborNivoa.Start hides it
        map.animMenuLevel = B.Anim(d, "tDown", "tUp");
        map.txtLevel = B.Text("txtLevel", d.transform);
        map.txtLevelHighScore = B.Text("txtLevelHighScore", d.transform);
        foreach (string n in new[] { "imgClock", "imgTop", "imgBoss", "imgPet", "imgAdd", "imgAdd2", "imgRotate" })
            Field(map, n, Img(n, d.transform));
        foreach (string n in new[] { "imgTopG1", "imgTopG2", "imgTopG3", "imgTopG4", "imgTopG5", "imgTop1", "imgTop2", "imgTop3" })
            Field(map, n, Img(n, map.imgTop.transform));

        // The boss goal: a bubble of each colour in turn flies at the boss (ImgBossAnim).
        GameObject boss = B.Obj("imgBossAnim", d.transform, typeof(SpriteRenderer), typeof(ImgBossAnim));
        foreach (string c in new[] { "Blue", "Red", "Green", "Yellow", "Violet" })
        {
            B.Obj("bbl" + c, boss.transform, typeof(SpriteRenderer));
            B.Obj("imgColor" + c[0], boss.transform, typeof(SpriteRenderer));
        }
        B.Button("btnPlayLevel", d.transform, map, "btnPlayLevel");
        B.Button("btnCloseLevel", d.transform, map, "btnCloseLevel");
    }

    /// <summary>The daily reward: kept above the screen until its tOpen animation brings it in.</summary>
    static void BuildDailyRewards(Transform ui)
    {
        GameObject p = Put(B.UI("DailyRewards", ui, typeof(DailyRewards)), 0f, 2000f);
        DailyRewards dr = p.GetComponent<DailyRewards>();
        dr.animDailyRewards = B.Anim(p);
        dr.animDailyRewards.AddMove("tOpen", new Vector2(0f, 0f));
        dr.animDailyRewards.AddMove("tClose", new Vector2(0f, 2000f));
        for (int i = 1; i <= 3; i++)
        {
            GameObject chest = B.Obj("TreasureChest" + i, p.transform, typeof(SpriteRenderer));
            B.Anim(chest, "tOpenChest");
            Field(dr, "TreasureChest" + i, chest);
            B.Button("btnChest" + i, p.transform, dr, "btnCloseDailyRewards", i);
        }
        dr.btnDailyRewardClose = B.Button("btnDailyRewardClose", p.transform, dr, "btnCloseDailyRewards", 0);
        dr.btnDailyRewardClose.interactable = false; // DailyRewards.Start enables it
        Transform shown = (dr.RewardDisplay = B.UI("RewardDisplay", p.transform)).transform;
        // Helpers.AddBoosterDailyRewards order: hammer, laser, one colour less, joker, fireball.
        dr.imageDR = new[] { "imgDRHammer", "imgDRLaser", "imgDROneColorLess", "imgDRJoker", "imgDRFireball" }.Select(n => Off(Img(n, shown))).ToArray();
        dr.imageDRCoins = Off(Img("imgDRCoins", shown));
        dr.txtReward = B.Text("txtReward", shown, "YOU'VE JUST WON\nA FREE BOOSTER!");
    }

    static void BuildPopups(Transform ui)
    {
        MenuManager menus = B.UI("Canvas", ui, typeof(MenuManager)).GetComponent<MenuManager>();
        Transform canvas = menus.transform;

        // Extra life: child 1 offers it for coins, child 2 says they are too few (IzborNivoa.btnShopLivesClick).
        GameObject life = map.MENU_EXTRA_LIFE = Popup("MENU_EXTRA_LIFE", canvas);
        Transform frame = B.UI("ExtraLifeFrame", life.transform).transform;
        B.Button("btnBuyExtraLife_No", frame, map, "btnBuyExtraLife_No");
        lifeVideo = VideoButton("btnBuyExtraLife_WatchVideo", frame, map, "btnBuyExtraLife_WatchVideo");
        B.Button("btnBuyExtraLife_Yes", B.UI("ExtraLifeBuy", life.transform).transform, map, "btnBuyExtraLife_Yes");
        B.UI("ExtraLifeNotEnoughCoins", life.transform);

        // Booster shop: per booster how many are left, its price and a buy button.
        GameObject boosters = shop.MENU_BOOSTERS = Popup("MENU_BOOSTERS", canvas);
        GameObject coins = B.UI("BoostersCoins", boosters.transform);
        shop.animCoinsBoosters = B.Anim(coins, "NotEnoughCoins");
        shop.txtCoinsToUpdate = new[] { txtCoins, B.Text("txtBoostersCoins", coins.transform) };
        for (int i = 0; i < Boosters.Length; i++)
        {
            Button buy = B.Button("btnBuy" + Boosters[i], boosters.transform, shop, "ButtonBuyBoosterClicked", i + 1);
            Field(shop, "txtHL" + Boosters[i], B.Text("txtHL" + Boosters[i], buy.transform));
            Field(shop, "txtPrice" + Boosters[i], B.Text("txtPrice" + Boosters[i], buy.transform));
        }
        Button coinsVideo = VideoButton("btnWatchVideoCoins", boosters.transform, shop, "ButtonWatchVideoCoinsClicked");
        B.Button("btnCloseBoosters", boosters.transform, shop, "ButtonCloseBoostersMenuClicked");
        shop.WatchVideoButtons = new[] { coinsVideo, lifeVideo };

        // The video error and the general message dialog (ZenvirixAndroidInApps), each closed by its OK.
        GameObject error = shop.MENU_ERROR_MESSAGE = Popup("MENU_ERROR_MESSAGE", canvas);
        B.Button("btnCloseErrorMessage", error.transform, menus, "ClosePopUpMenu", error);
        menus.PopUpDialog = Popup("PopUpDialog", canvas);
        menus.txtPopUpDialogTitle = B.Text("txtPopUpDialogTitle", menus.PopUpDialog.transform);
        menus.txtPopUpDialogMessage = B.Text("txtPopUpDialogMessage", menus.PopUpDialog.transform);
        B.Button("btnClosePopUpDialog", menus.PopUpDialog.transform, menus, "ClosePopUpMenu", menus.PopUpDialog);

        // Achievements: 20 buttons (child 0 picture, 1 lock, 2 reward-to-claim mark) and the info panel.
        ach.MENU_ACHIEVEMENTS = Popup("MENU_ACHIEVEMENTS", canvas);
        ach.AchievementsButtons = new Transform[20];
        for (int i = 1; i <= 20; i++)
        {
            Transform b = B.Button("btnAchievement" + i.ToString("00"), ach.MENU_ACHIEVEMENTS.transform, ach, "ButtonDisplayAchievementInfoClicked", i).transform;
            Img("imgAchievement", b);
            Img("imgLocked", b);
            Img("imgClaim", b).gameObject.SetActive(false);
            ach.AchievementsButtons[i - 1] = b;
        }
        ach.sprUnlockedAchievements = Enumerable.Range(1, 20).Select(i => B.Spr("achievement" + i)).ToArray();
        ach.sprLockedAchievements = Enumerable.Range(1, 20).Select(i => B.Spr("achievement" + i + "_locked")).ToArray();
        B.Button("btnCloseAchievements", ach.MENU_ACHIEVEMENTS.transform, ach, "ButtonCloseAchievementsMenu");
        Transform info = (ach.MENU_ACHIEVEMENT_INFO = Popup("MENU_ACHIEVEMENT_INFO", canvas)).transform;
        ach.imgSelectedAchievement = Img("imgSelectedAchievement", info);
        ach.imgLock = Img("imgLock", info);
        ach.txtName = B.Text("txtName", info);
        ach.txtDescription = B.Text("txtDescription", info);
        ach.txtReward = B.Text("txtReward", info);
        ach.imgReward = Img("imgReward", info);
        // AchievementsScript reward order: hammer, fireball, joker, laser, one colour less, coins.
        ach.sprRewards = new[] { "reward_hammer", "reward_fireball", "reward_joker", "reward_laser", "reward_onecolorless", "reward_coins" }.Select(B.Spr).ToArray();
        B.Button("btnCloseAchievementInfo", info, ach, "ButtonCloseDisplayAchievementInfoMenu");
    }

    // ---- small helpers ---------------------------------------------------------------------------

    /// <summary>Places a UI object in its parent (canvas units) and sizes its click area.</summary>
    static GameObject Put(GameObject go, float x, float y, float w = 0f, float h = 0f)
    {
        go.transform.localPosition = new Vector3(x, y, 0f);
        return B.Rect(go, x, y, w, h);
    }

    static GameObject Scaled(GameObject canvas)
    {
        float k = 2f * 8.2f / View;
        canvas.transform.localScale = new Vector3(k, k, 1f);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(800f, View); // the screen in canvas units
        return canvas;
    }

    static Image Img(string name, Transform parent) { return B.Image(name, parent, B.Spr(name)); }
    static Image Off(Image i) { i.enabled = false; return i; }

    /// <summary>A full-screen popup, hidden until it is opened.</summary>
    static GameObject Popup(string name, Transform parent)
    {
        GameObject p = Put(Img(name, parent).gameObject, 0f, 0f, Screen.width, Screen.height);
        p.SetActive(false);
        return p;
    }

    /// <summary>A watch-video button with the mark ShopAndTrade shows while no video is ready.</summary>
    static Button VideoButton(string name, Transform parent, Object target, string method)
    {
        Button b = B.Button(name, parent, target, method);
        Img("imgVideoNotAvailable", b.transform);
        return b;
    }

    static AudioSource Loop(string name, Transform parent)
    {
        AudioSource s = B.Obj(name, parent).AddComponent<AudioSource>();
        s.clip = AudioClip.Placeholder(name, 10f);
        s.loop = true;
        s.Play();
        return s;
    }

    /// <summary>Sets an inspector field named as the object it holds.</summary>
    static void Field(object target, string field, object value) { target.GetType().GetField(field).SetValue(target, value); }
}
