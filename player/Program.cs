// The player: does the engine player's part. It registers the scenes, loads the first one and runs
// frames, fed by commands on standard input (one a line):
//   wait S       run S seconds of game time
//   click NAME   press the UI button on the object NAME
//   tap X Y      touch the screen at world point (X, Y) and release there a few frames later
//   key escape   the device's back key
//   scroll V     drag the shown scroll view to position V (0 bottom, 1 top)
// At the end of input the application quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        Console.Out.Flush();
        Engine.Out = new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
        Engine.RegisterScene("Intro", IntroScene.Build);
        Engine.RegisterScene("Splash", SplashScene.Build);
        Engine.RegisterScene("izbor_nivoa", MapScene.Build);
        Engine.RegisterScene("igraR", GameScene.Build);
        Engine.RegisterScene("LoadingScene", LoadingScene.Build);
        string first = args.Length > 0 ? args[0] : Engine.SceneName(0);
        if (Engine.SceneIndex(first) < 0) { Console.Error.WriteLine("no scene named " + first); return 2; }
        Engine.LoadScene(first);
        string line;
        while (!Engine.HasQuit && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Engine.Out.WriteLine("> " + line);
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        Engine.Quit();
        return 0;
    }

    static void Run(string[] cmd)
    {
        switch (cmd[0])
        {
            case "wait":
                Engine.RunSeconds(float.Parse(cmd[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(cmd[1]);
                break;
            case "tap":
                Tap(float.Parse(cmd[1], CultureInfo.InvariantCulture), float.Parse(cmd[2], CultureInfo.InvariantCulture));
                break;
            case "scroll":
                Scroll(cmd);
                break;
            case "key":
                if (cmd.Length > 1 && cmd[1] == "escape") { Input.PressKey(KeyCode.Escape); Engine.Frame(); }
                else Engine.Out.WriteLine("[player] unknown key");
                break;
            default:
                Engine.Out.WriteLine("[player] unknown command: " + cmd[0]);
                break;
        }
    }

    /// <summary>Presses the button in the next frame, if a click can reach it.</summary>
    static void Click(string name)
    {
        var buttons = Engine.AllObjects().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).Where(b => b != null).ToList();
        Button button = buttons.FirstOrDefault(b => b.Unreachable() == null) ?? buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy) ?? buttons.FirstOrDefault();
        if (button == null) { Engine.Out.WriteLine("[player] no button " + name); Engine.Frame(); return; }
        Engine.QueueInput(() =>
        {
            string why = button.Unreachable();
            if (why != null) Engine.Out.WriteLine("[player] " + name + " not reachable: " + why);
            else button.Press();
        });
        Engine.Frame();
    }

    /// <summary>Drags the shown scroll view to position V in the next frame, if a finger can reach it.</summary>
    static void Scroll(string[] cmd)
    {
        ScrollRect view = Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<ScrollRect>()).FirstOrDefault(s => s != null);
        if (view == null) { Engine.Out.WriteLine("[player] nothing to scroll"); Engine.Frame(); return; }
        float v = float.Parse(cmd[1], CultureInfo.InvariantCulture);
        Engine.QueueInput(() =>
        {
            string why = view.Unreachable();
            if (why != null) Engine.Out.WriteLine("[player] " + view.name + " not reachable: " + why);
            else view.verticalNormalizedPosition = v;
        });
        Engine.Frame();
    }

    static void Tap(float x, float y)
    {
        Camera cam = Camera.main;
        if (cam == null) { Engine.Out.WriteLine("[player] no main camera"); return; }
        Vector3 p = cam.WorldToScreenPoint(new Vector3(x, y, 0f));
        Input.SetTouch(true, p);
        for (int i = 0; i < 4; i++) Engine.Frame();
        Input.SetTouch(false, p);
        Engine.Frame();
    }
}
