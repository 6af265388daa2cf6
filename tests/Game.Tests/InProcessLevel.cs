using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scene run in the test process, for rule tests: scene 0's persistent objects are made once
/// per process (from the player's own builders), then a level is loaded and what it prints is kept.
/// </summary>
public abstract class InProcessLevel : IDisposable
{
    static bool registered;
    readonly TextWriter savedOut = Engine.Out;
    protected readonly StringWriter log = new StringWriter();

    /// <summary>Loads level n and runs it for the given seconds (a shot is then loaded).</summary>
    protected void Play(int n = 1, float seconds = 2f)
    {
        Boot();
        Engine.Out = log;
        Game.NIVO = n;
        Game.bLoadSplash = false;
        Interfejs.bShowLevelMenu = false;
        Engine.LoadScene("igraR");
        Engine.RunSeconds(seconds);
        Assert.NotNull(GameObject.Find("BULLET"));
    }

    /// <summary>The scenes registered and scene 0's persistent objects made, once per process.</summary>
    protected static void Boot()
    {
        if (!registered)
        {
            Assembly player = Assembly.Load("Player");
            Engine.RegisterScene("TestsStart", () =>
            {
                new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<RectTransform>().sizeDelta = new Vector2(720f, 1280f);
                player.GetType("Persistent").GetMethod("Build").Invoke(null, null);
            });
            Engine.RegisterScene("igraR", () => player.GetType("GameScene").GetMethod("Build").Invoke(null, null));
            Engine.RegisterScene("TestsEnd", () => { });
            registered = true;
        }
        if (GameObject.Find("AUDIO") == null)
        {
            string prefs = Path.Combine(Path.GetTempPath(), "in-process-level-prefs.txt");
            File.Delete(prefs);
            Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", prefs);
            PlayerPrefs.Reload();
            Engine.Out = TextWriter.Null; // scene 0's native answers, meant for its start interstitial
            Engine.LoadScene("TestsStart");
            Engine.RunSeconds(1f);
        }
    }

    /// <summary>Fires the loaded shot in a colour and snaps it at a place, as a shot that reaches the grid
    /// is snapped (Bubble2.Sudar).</summary>
    protected static void Shoot(int colour, Vector3 place)
    {
        Bubble2 shot = GameObject.Find("BULLET").GetComponent<Bubble2>();
        shot.PrefNo = colour;
        Camera.main.GetComponent<Game>().BC_ShootBubble();
        shot.transform.position = place;
        shot.Sudar();
    }

    protected void Done()
    {
        Assert.DoesNotContain("[exception]", log.ToString());
        Assert.DoesNotContain("has no receiver", log.ToString());
    }

    public void Dispose()
    {
        if (registered) Engine.LoadScene("TestsEnd");
        Engine.Out = savedOut;
    }
}
