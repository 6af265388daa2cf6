// Scene "igraR": the level. The main camera carries the level's scripts; the grid holder, the cannon,
// the cauldrons and the bugs are world objects (shots turn at x = ±4.6, the cannon is at the bottom centre);
// the HUD and every menu sit on "Canvas". Prefabs are the grid's bubbles and slots, pets, boss, the
// booster shots and the small effects Game, Cannon and Bubble2 clone.
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

static class GameScene
{
    static readonly string[] Colours = { "green", "blue", "violet", "red", "yellow" };
    static readonly string[] Bugs = { "bugGreen", "bugBlue", "bugPurple", "bugRed", "bugYellow" };
    static ParticlesIgra particles;

    public static void Build()
    {
        // The camera's scripts, in the order their Start and Update need: Cannon before Game, so a
        // tap that Game's Update spends on the hammer (which turns the cannon back on) is not also
        // read by the cannon as a shot; Game before Score and Interfejs, as their Start reads the
        // statics Game.Start sets (bubbles left, level type).
        GameObject cam = B.Obj("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 0f, -10f);
        Cannon cannon = cam.AddComponent<Cannon>();
        Game game = cam.AddComponent<Game>();
        Score score = cam.AddComponent<Score>();
        Interfejs ui = cam.AddComponent<Interfejs>();
        Helpers helpers = cam.AddComponent<Helpers>();
        cam.AddComponent<Pets>();
        cam.AddComponent<Boss>();
        cam.AddComponent<GameTimer>().enabled = false;
        ShopAndTrade shop = cam.AddComponent<ShopAndTrade>();

        BuildWorld(game, score, cannon);
        BuildPrefabs(game, cannon);
        GameObject canvas = B.Canvas("Canvas");
        canvas.AddComponent<MenuManager>();
        ui.canv = canvas.GetComponent<Canvas>();
        BuildHud(canvas.transform, ui, helpers);
        BuildMenus(canvas.transform, ui, helpers);
        BuildShop(canvas.transform, ui, shop);
        B.BlockClicks();
    }

    static void BuildWorld(Game game, Score score, Cannon cannon)
    {
        B.Obj("Background", null, typeof(SpriteRenderer));
        // The grid hangs from bubblesHolder: its y is the top row and the ceiling shots snap under.
        Transform holder = B.At("bubblesHolder", null, 0f, 6.5f).transform;
        B.At("BTS", holder, 0f, 1.2f, typeof(SpriteRenderer));
        game.RotationCenter = B.Obj("RotationCenter", holder, typeof(Rigidbody2D)).transform;
        game.RotationCenter.GetComponent<Rigidbody2D>().gravityScale = 0f;
        game.RotationCenter.GetComponent<Rigidbody2D>().angularDrag = 4.5f; // a square hit turns the grid ~18°, settling in ~1 s
        // Bubbles below WallBottom lose an ADDB level (rows 0..11 fit above it).
        GameObject wall = B.At("WallBottom", null, 0f, -2.84f);
        B.Obj("WallBottomImg", wall.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;

        // The cannon: shots start at BubbleStart, the aim dots hang under AIM, both turn with it.
        Transform barrel = B.At("BubbleCannon", null, 0f, -6.2f).transform;
        game.BubbleStart = B.Obj("BubbleStart", barrel).gameObject;
        cannon.AimStart = B.Obj("AimStart", barrel).transform;
        B.Obj("AIM", barrel);
        cannon.psStars = B.Obj("psStars", barrel, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        cannon.red = Color.red; cannon.green = new Color(0f, 1f, 0f); cannon.blue = new Color(0f, 0.5f, 1f);
        cannon.yellow = new Color(1f, 0.9f, 0f); cannon.purple = new Color(0.8f, 0f, 1f);
        // ROTATION shots that come back down end in the area around the cannon.
        GameObject area = B.At("CannonArea", null, 0f, -7.2f, typeof(BoxCollider2D));
        area.GetComponent<BoxCollider2D>().size = new Vector2(10f, 2f);
        area.GetComponent<BoxCollider2D>().isTrigger = true;
        area.tag = "cannon";
        // The next bubble: a press on its collider swaps it (it must lie above y -5.5, Cannon.cs:226).
        GameObject next = B.At("NextBubbleBG", null, -1.6f, -5.1f, typeof(SpriteRenderer), typeof(CircleCollider2D));
        CircleCollider2D nc = next.GetComponent<CircleCollider2D>(); nc.radius = 0.55f; nc.isTrigger = true;
        game.NextBubble = B.Obj("NextBubble", next.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        game.psChangeBubble = B.Obj("psChangeBubble", next.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        game.animChangeBubbleArrows = B.Anim(B.Obj("ChangeBubbleArrows", next.transform, typeof(SpriteRenderer)), "tRot");

        B.At("MainChar", null, -3.4f, -6.4f, typeof(SkeletonAnimation), typeof(MainChar));
        GameObject monkey = B.At("Monkey", null, 0f, -6.6f);
        B.Obj("shooter_monkey_hands", monkey.transform, typeof(SkeletonAnimation));
        B.Obj("shooter_monkey", monkey.transform, typeof(SkeletonAnimation));
        monkey.AddComponent<Monkey>();

        // Side walls keep falling bubbles on screen (shots turn at x = ±4.6 by themselves).
        foreach (int side in new[] { -1, 1 })
        {
            BoxCollider2D w = B.At(side < 0 ? "WallLeft" : "WallRight", null, side * 5.6f, 0f, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            w.size = new Vector2(1f, 40f);
        }

        // Cauldrons: C1..C5 count a falling bubble (20, 50, 100, 50, 20), the rims between them bounce
        // it; BC1..BC5 show the points.
        Transform pots = B.At("Cauldrons", null, 0f, -7.9f).transform;
        for (int i = 0; i < 5; i++)
        {
            GameObject c = Circle("C" + (i + 1), pots, (i - 2) * 1.84f, 0f, 0.8f, true);
            c.tag = "cauldron";
            Transform bc = B.At("BC" + (i + 1), c.transform, 0f, 1f).transform;
            foreach (string s in new[] { "BonusScore1", "BonusScore2" }) B.Anim(B.Obj(s, bc, typeof(SpriteRenderer)), "tStart");
        }
        for (int i = 1; i < 5; i++) Circle("CauldronRim", pots, (i - 2.5f) * 1.84f, 0.75f, 0.15f, false).tag = "cauldron";

        // Bugs: each flies to a spiderPos after a pop; a falling bubble that hits one scores its bonus
        // (the bug's own collider, tagged spider_bonus, carries the bug's name).
        GameObject[] bugs = new GameObject[5];
        score.spiderPos = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            score.spiderPos[i] = B.At("BugPos" + (i + 1), null, (i - 2) * 1.8f, -6.95f).transform;
            GameObject bug = Circle(Bugs[i], null, (i - 2) * 1.8f, 20f, 0.35f, false);
            bug.tag = "spider_bonus";
            bug.AddComponent<SpriteRenderer>();
            B.Obj("BonusScorePref", bug.transform, typeof(SpriteRenderer));
            bug.AddComponent<Animator>().AddClip("tHit", "EvtShowScore", null, 0.5f);
            bug.AddComponent<HitBonus>().spritesV = new[] { bug.GetComponent<SpriteRenderer>() };
            bugs[i] = bug;
        }
        for (int i = 0; i < 5; i++) Field(score, "sp" + Bugs[i].Substring(3), bugs[i]);
        score.ScoreSp = Sprites("score", 3);
        score.BonusSp = Sprites("bugBonus", 5);
        score.HitSp = Sprites("hit", 20);

        ParticlesIgra ps = particles = B.Obj("Particles").AddComponent<ParticlesIgra>();
        ps.psBug01 = Particles("psBug01", ps.transform); ps.psBug02 = Particles("psBug02", ps.transform);
        ps.psBug03 = Particles("psBug03", ps.transform); ps.psBug04 = Particles("psBug04", ps.transform);
        ps.psBug05 = Particles("psBug05", ps.transform);
        ps.psConfetti = Particles("psConfetti", ps.transform, false);
        ps.psRedFireworks = Particles("psRedFireworks", ps.transform, false);
        ps.psGreenFireworks = Particles("psGreenFireworks", ps.transform, false);
        ps.psGetStar = Particles("psGetStar", ps.transform, false, true);
        ps.psGetStar2 = Particles("psGetStar2", ps.transform, false, true);
        ps.psGetStar3 = Particles("psGetStar3", ps.transform, false, true);

        GameObject miss = B.Obj("BubbleDoesntPop", null, typeof(ParticleSystem), typeof(Renderer));
        B.Obj("eff_sparks", miss.transform, typeof(Renderer));
        game.bubbleDoesntPop = miss.AddComponent<BubbleDoesntPopop>();

        // ROTATION only: the ghost (shown at the rotation centre) holds the freed lion.
        GameObject ghost = B.Obj("Ghost", null, typeof(SpriteRenderer));
        GameObject lion = B.Obj("LION_FREE", B.Obj("Kornjaca_btn", ghost.transform).transform, typeof(SpriteRenderer));
        B.Anim(lion, "tFree");
        lion.AddComponent<RC_Free>();
        ghost.SetActive(false);
        game.Ghost = ghost.transform;
    }

    static void BuildPrefabs(Game game, Cannon cannon)
    {
        // Bubble colours are told apart by sprite: Game's colour sprites are the prefabs' sprites.
        Sprite[] colour = Colours.Select(c => B.Spr("bubble_" + c)).ToArray();
        game.sGreen = colour[0]; game.sBlue = colour[1]; game.sViolet = colour[2]; game.sRed = colour[3]; game.sYellow = colour[4];
        game.sPink = B.Spr("bubble_pink");
        game.sRock = Sprites("rock", 4);
        GameObject burst = B.Prefab("BubbleBurst", typeof(SpriteRenderer));
        B.Obj("BBScore", burst.transform, typeof(SpriteRenderer));
        game.Bubbles = Enumerable.Range(0, 5).Select(i => Bubble("Bubble_" + Colours[i], colour[i], burst)).ToArray();
        game.prefTNT = Bubble("TNT", B.Spr("tnt"), burst);
        game.prefDoubleHitBubble = Bubble("DoubleHit", B.Spr("double_hit"), burst);
        game.prefStone = Bubble("Stone", game.sRock[0], burst);
        // Pet and boss placeholders: hidden by Game, their collider stays off.
        game.prefEmptyBubble = Bubble("Empty", null, burst);
        game.prefEmptyBubble.GetComponent<Collider2D>().enabled = false;
        game.prefPoz = Slot("Slot");
        game.prefPozRot = Slot("SlotRot");
        // Under RotationCenter's body a slot's ray hit would report RotationCenter, and Bubble2 could not
        // switch the slot back on: each rotation slot is its own kinematic body.
        game.prefPozRot.AddComponent<Rigidbody2D>().isKinematic = true;

        foreach (char c in "ABCDEF") Field(game, "prefPet3" + c, Touch("Pet3" + c, "pet", 0.9f));
        game.petsFree = Enumerable.Range(0, 6).Select(i =>
        {
            GameObject p = B.Prefab("PetFree" + i, typeof(SpriteRenderer), typeof(Animator), typeof(AnimPetFree));
            p.GetComponent<Animator>().AddClip("tFree", "StartMove", null, 0.5f);
            return p;
        }).ToArray();
        // The boss covers its B7C cell, the next one and five below them: its collider sits on a child at the
        // middle cell (a row down, half a cell right), so a shot meets it in the cells around the seven.
        game.prefBoss7 = B.Prefab("Boss7", typeof(SpriteRenderer));
        GameObject bossBody = Touch("BossBody", "boss", 1.2f);
        bossBody.transform.SetParent(game.prefBoss7.transform, false);
        bossBody.transform.localPosition = new Vector3(Game.R, -Game.RY * Game.R, 0f);
        foreach (string c in new[] { "G", "B", "V", "R", "Y" })
            B.Obj("imgColor" + c, game.prefBoss7.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;
        foreach (string c in new[] { "Green", "Blue", "Violet", "Red", "Yellow" })
            B.Anim(B.Obj("bbl" + c, game.prefBoss7.transform, typeof(SpriteRenderer)), "Blink");

        GameObject fire = Shot("Fireball");
        BFireball fb = fire.AddComponent<BFireball>();
        fb.psFB = Particles("psFB", fire.transform, true, true);
        fb.psFBFlames = Particles("psFBFlames", fire.transform, true, true);
        fb.psFBBack2 = Particles("psFBBack2", fire.transform, true, true);
        game.prefFireball = fire;
        game.prefJokerColor = Shot("JokerColor");
        game.prefJokerColor.AddComponent<BJokerColor>().BubleBurstPref = burst;
        game.prefSelected = B.Prefab("Selected", typeof(SpriteRenderer));
        game.prefSelected.tag = "selected";
        game.prefMunje = B.Prefab("Lightning", typeof(SpriteRenderer));
        B.Anim(game.prefMunje, "bStart");
        game.GoalTopParticle = B.Prefab("GoalStar", typeof(SpriteRenderer), typeof(GoalStar)).transform;

        cannon.aimHelper = B.Prefab("AimHelper", typeof(SpriteRenderer), typeof(AimHelper));
        cannon.aimHelper.GetComponent<AimHelper>().spr = cannon.aimHelper.GetComponent<SpriteRenderer>();
    }

    static void BuildHud(Transform canvas, Interfejs ui, Helpers helpers)
    {
        // The HUD lies in bands at the top and bottom of the screen, clear of the aiming area.
        Transform top = B.Rect(B.UI("TopBar", canvas), 0f, 590f, 720f, 100f).transform;
        Transform bottom = B.Rect(B.UI("BottomBar", canvas), 0f, -600f, 720f, 80f).transform;
        foreach (string b in new[] { "btnBack", "btnSettings", "btnShowLevelObjective" }) B.Button(b, top, ui, b);
        B.Button("btnShopCoins", top, ui, "ShowShopCoins");
        B.Text("GameScore", top, "0");
        GameObject goal = B.Anim(B.Text("txtImgObjective", top).gameObject, "tPulse").gameObject;
        ui.animTxtObjective = goal.GetComponent<Animator>();
        B.Anim(B.Text("txtTimeLeft", top).gameObject, "tPulse");
        Transform objectives = B.Anim(B.Image("imgObjectives", top).gameObject, "tPulse").transform;
        // The goal icons, off until Interfejs.Start shows the one for the level's type.
        foreach (string n in "Clock Top Boss Pet1 Pet2 Pet3 Pet4 Pet5 Pet6 Add Rotate RotatePet2".Split())
            Field(ui, "imgObj" + n, B.Image("imgObj" + n, objectives)).enabled = false;

        // The progress bar: star 1 starts with the lit sprite and star 2a with the unlit one.
        ProgressBar bar = B.UI("ProgressBar", top).AddComponent<ProgressBar>();
        bar.psigra = particles;
        B.Image("prog_bar", bar.transform);
        Sprite on = B.Spr("star_on"), off = B.Spr("star_off");
        foreach (string s in new[] { "1", "2a", "2b", "3a", "3b", "3c" })
            B.Anim(B.Image("prog_star" + s, bar.transform, s == "1" ? on : off).gameObject, "tOn");

        B.Text("txtBubblesLeft", bottom);
        foreach (string b in new[] { "btnFireball", "btnJokerColor", "btnOneColorLess", "btnAim", "btnHammer" })
            B.Text(b + "Text", B.Button(b, bottom, helpers, b).transform);
        B.Button("btnShopBoosters", bottom, ui, "ShowShopBoosters");
    }

    static void BuildMenus(Transform canvas, Interfejs ui, Helpers helpers)
    {
        // The goal dialog, shown at a level's start when it comes from btnContinue, or from the HUD.
        Transform level = Menu(canvas, "Menu_LEVEL", ui, "btnMenuLevel_Play", "btnMenuLevel_Quit", "btnLevelObjectiveClick");
        ui.btnContinueObjective = level.Find("btnMenuLevel_Play").gameObject;
        ui.btnCloseObjective = level.Find("btnMenuLevel_Quit").gameObject;
        ui.btnObjectiveTapToPlay = level.Find("btnLevelObjectiveClick").gameObject;
        ui.btnObjectiveTapToPlay.SetActive(false);
        ui.txtLevel = B.Text("txtLevel", level);
        ui.txtLevelHighScore = B.Text("txtLevelHighScore", level);
        foreach (string n in "imgClock imgTop imgBoss imgPet imgAdd imgAdd2 imgRotate imgTopG1 imgTopG2 imgTopG3 imgTopG4 imgTopG5 imgTop1 imgTop2 imgTop3".Split())
            Field(ui, n, B.Image(n, level));
        GameObject bossImg = B.Obj("ImgBossAnim", level, typeof(SpriteRenderer));
        foreach (string c in new[] { "Blue", "Red", "Green", "Yellow", "Violet" })
        {
            B.Obj("bbl" + c, bossImg.transform, typeof(SpriteRenderer));
            B.Obj("imgColor" + c[0], bossImg.transform, typeof(SpriteRenderer));
        }
        bossImg.AddComponent<ImgBossAnim>();

        // The win menu's Image plays the stars; each star's clip event plays its sound.
        Transform win = Menu(canvas, "Menu_WIN", ui, "btnContinue", "btnRetry", "btnBack2");
        GameObject stars = B.UI("Image", win, typeof(Image), typeof(Animator), typeof(WinMenu));
        for (int n = 1; n <= 3; n++)
            for (int k = 1; k <= n; k++) stars.GetComponent<Animator>().AddClip(n == 1 ? "1Star" : n + "Stars", "PlayStarSound", "0" + k, 0.4f * k);
        foreach (string t in new[] { "txtBestScore", "txtScore", "txtCoins" }) B.Text(t, stars.transform);

        Transform lost = B.UI("Image", Menu(canvas, "Menu_LOST_GAME", ui, "btnRetry", "btnBack2"), typeof(Image)).transform;
        B.Text("txtBestScore", lost);
        B.Text("EndMessage", lost, "LEVEL FAILED!");
        ui.txtEndMessage2 = B.Text("txtEndMessage2", lost);

        B.Text("txtBMBCoins", Menu(canvas, "Menu_BuyMoreBubbles", ui, "btnBuyMoreBubbles_Yes", "btnBuyMoreBubbles_No"));
        B.Text("txtBMTCoins", Menu(canvas, "Menu_BuyMoreTime", ui, "btnBuyMoreTime_Yes", "btnBuyMoreTime_No"));
        ui.txtQuitMessage = B.Text("txtQuitMessage", Menu(canvas, "Menu_QUIT", ui, "btnQuit_Yes", "btnQuit_No"), "QUIT LEVEL?");
        Transform settings = Menu(canvas, "Menu_SETTINGS", ui, "btnMusic", "btnSound", "btnSettingsClose", "btnRetry2");
        B.Image("imgOff", settings.Find("btnMusic"));
        B.Image("imgOff", settings.Find("btnSound"));

        // The boosters' confirm popups, shown by MenuManager.
        ui.MENU_Fireball = Popup(canvas, "MENU_Fireball", helpers, "btnFireball_Yes", ui, "btnFireball_No");
        ui.MENU_JokerColor = Popup(canvas, "MENU_JokerColor", helpers, "btnJokerColor_Yes", ui, "btnJokerColor_No");
        ui.MENU_LaserAIM = Popup(canvas, "MENU_LaserAIM", helpers, "btnAim_Yes", ui, "btnLaserAIM_No");
        ui.MENU_OneColorLess = Popup(canvas, "MENU_OneColorLess", ui, "btnOneColorLess_Yes", ui, "btnOneColorLess_No");
        ui.MENU_Hammer = Popup(canvas, "MENU_Hammer", ui, "btnHammerCancel");

        // The toast for an achievement won during the level; its animated panel shows 4.5 s.
        AchievementNotification ach = B.UI("AchievementsNotification", canvas).AddComponent<AchievementNotification>();
        GameObject panel = B.UI("Notification", ach.transform, typeof(Animator));
        B.Anim(panel, "ShowAchievementNotification");
        ach.anim = panel.GetComponent<Animator>();
        ach.imgSelectedAchievement = B.Image("imgSelectedAchievement", panel.transform);
        ach.txtName = B.Text("txtName", panel.transform);
        ach.txtDescription = B.Text("txtDescription", panel.transform);
        ach.sprUnlockedAchievements = Sprites("achievement", 20);
        panel.SetActive(false);
    }

    static void BuildShop(Transform canvas, Interfejs ui, ShopAndTrade shop)
    {
        // The boosters shop (as on the map); closing it here also resumes a TIME level's clock.
        Transform m = (shop.MENU_BOOSTERS = Popup(canvas, "MENU_BOOSTERS")).transform;
        B.Button("btnCloseBoosters", m, ui, "btnShopBoostersClose");
        Text coins = B.Text("txtBoostersCoins", m);
        shop.txtCoinsToUpdate = new[] { coins };
        shop.animCoinsBoosters = B.Anim(coins.gameObject, "NotEnoughCoins");
        string[] items = { "Hammer", "LaserAim", "ChangeColor", "JokerColor", "Fireball" }; // shop items 1..5
        for (int i = 0; i < 5; i++)
        {
            Transform b = B.Button("btnBuy" + items[i], m, shop, "ButtonBuyBoosterClicked", i + 1).transform;
            foreach (string t in new[] { "txtHL", "txtPrice" }) Field(shop, t + items[i], B.Text(t + items[i], b));
        }
        Button video = B.Button("btnWatchVideoCoins", m, shop, "ButtonWatchVideoCoinsClicked");
        B.Image("imgVideoNotAvailable", video.transform);
        shop.WatchVideoButtons = new[] { video };
        // The coins shop, opened by ShowShopCoins (btnShopCoins on the HUD) or ShowShopCoins2 (btnShopCoins2
        // here): active at load, Interfejs.Start finds and hides it. btnCloseShop closes it and, as
        // btnCloseBoosters does, resumes a TIME level's clock.
        MenuManager menus = canvas.GetComponent<MenuManager>();
        B.Button("btnShopCoins2", m, ui, "ShowShopCoins2");
        GameObject coinShop = shop.MENU_SHOP = Popup(canvas, "MENU_SHOP", ui, "btnGetFreeCoins");
        coinShop.SetActive(true);
        B.Anim(coinShop, "tOpen");
        B.Text("txtShopCoins", coinShop.transform);
        B.Button("btnCloseShop", coinShop.transform, menus, "ClosePopUpMenu", coinShop).onClick.AddCall(ui, "btnShopBoostersClose");
        // The video error and the store's message dialog, each closed by its OK.
        shop.MENU_ERROR_MESSAGE = Popup(canvas, "MENU_ERROR_MESSAGE");
        B.Button("btnCloseErrorMessage", shop.MENU_ERROR_MESSAGE.transform, menus, "ClosePopUpMenu", shop.MENU_ERROR_MESSAGE);
        Transform dialog = (menus.PopUpDialog = Popup(canvas, "PopUpDialog")).transform;
        menus.txtPopUpDialogTitle = B.Text("txtPopUpDialogTitle", dialog);
        menus.txtPopUpDialogMessage = B.Text("txtPopUpDialogMessage", dialog);
        B.Button("btnClosePopUpDialog", dialog, menus, "ClosePopUpMenu", menus.PopUpDialog);
    }

    // ---- helpers ----------------------------------------------------------------------------

    static Sprite[] Sprites(string name, int n) { return Enumerable.Range(1, n).Select(i => B.Spr(name + i)).ToArray(); }

    /// <summary>Sets a script's inspector field by name (the object's name, mostly) and returns the value.</summary>
    static T Field<T>(object target, string field, T value) { target.GetType().GetField(field).SetValue(target, value); return value; }

    /// <summary>An object with a circle collider (trigger or solid) at a place.</summary>
    static GameObject Circle(string name, Transform parent, float x, float y, float radius, bool trigger)
    {
        GameObject go = B.At(name, parent, x, y, typeof(CircleCollider2D));
        CircleCollider2D c = go.GetComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
        return go;
    }

    /// <summary>A particle effect, optionally hidden, optionally with a renderer on it and on two children.</summary>
    static ParticleSystem Particles(string name, Transform parent, bool active = true, bool renderers = false)
    {
        GameObject go = B.Obj(name, parent, typeof(ParticleSystem));
        if (renderers)
        {
            go.AddComponent<Renderer>();
            B.Obj("eff_volumetric", go.transform, typeof(Renderer));
            B.Obj("eff_stars", go.transform, typeof(Renderer));
        }
        go.SetActive(active);
        return go.GetComponent<ParticleSystem>();
    }

    /// <summary>A grid bubble: layer Bubbles, tag bubble, a trigger of radius 0.44 that does not fall.</summary>
    static GameObject Bubble(string name, Sprite sprite, GameObject burst)
    {
        GameObject p = Shot(name);
        p.GetComponent<SpriteRenderer>().sprite = sprite;
        p.tag = "bubble";
        p.layer = LayerMask.NameToLayer("Bubbles");
        p.AddComponent<Bubble2>().BubleBurstPref = burst;
        return p;
    }

    /// <summary>What every shot has: a sprite, a rigidbody without gravity and a circle trigger.</summary>
    static GameObject Shot(string name)
    {
        GameObject p = B.Prefab(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
        p.GetComponent<Rigidbody2D>().gravityScale = 0f;
        p.GetComponent<CircleCollider2D>().radius = 0.44f;
        p.GetComponent<CircleCollider2D>().isTrigger = true;
        return p;
    }

    /// <summary>A grid slot: a trigger tagged pozicija on layer Bubbles, so shot rays find it.</summary>
    static GameObject Slot(string name)
    {
        GameObject p = B.Prefab(name, typeof(CircleCollider2D));
        p.tag = "pozicija";
        p.layer = LayerMask.NameToLayer("Bubbles");
        p.GetComponent<CircleCollider2D>().radius = 0.46f;
        p.GetComponent<CircleCollider2D>().isTrigger = true;
        return p;
    }

    /// <summary>A pet or boss in the grid: a trigger with the tag a shot snaps against.</summary>
    static GameObject Touch(string name, string tag, float radius)
    {
        GameObject p = B.Prefab(name, typeof(SpriteRenderer), typeof(CircleCollider2D));
        p.tag = tag;
        p.layer = LayerMask.NameToLayer("Bubbles");
        p.GetComponent<CircleCollider2D>().radius = radius;
        p.GetComponent<CircleCollider2D>().isTrigger = true;
        return p;
    }

    /// <summary>A full-screen menu (active at load: Interfejs.Start finds and hides it) that slides with
    /// tDown/tUp, with buttons named as their Interfejs handlers.</summary>
    static Transform Menu(Transform canvas, string name, Interfejs ui, params string[] buttons)
    {
        GameObject m = B.Rect(B.UI(name, canvas, typeof(Image)), 0f, 0f, Screen.width, Screen.height);
        B.Anim(m, "tDown", "tUp");
        foreach (string b in buttons) B.Button(b, m.transform, ui, b);
        return m.transform;
    }

    /// <summary>A full-screen popup (hidden until MenuManager shows it) with buttons given as (script,
    /// handler) pairs, each named as its handler.</summary>
    static GameObject Popup(Transform canvas, string name, params object[] buttons)
    {
        GameObject m = B.Rect(B.UI(name, canvas, typeof(Image)), 0f, 0f, Screen.width, Screen.height);
        for (int i = 0; i + 1 < buttons.Length; i += 2) B.Button((string)buttons[i + 1], m.transform, (Object)buttons[i], (string)buttons[i + 1]);
        m.SetActive(false);
        return m;
    }
}
