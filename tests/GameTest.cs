using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Per test: a fresh preferences file, a fixed seed, the scene as the example builds it and its first frame,
// the program's printed lines captured; the first boot's daily panel is closed.
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly int exceptions = EngineHost.exceptions;
    int seen;

    protected GameTest()
    {
        Console.SetOut(log);
        System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Boot();
        Host.Tap("DailyTaskUI.OnCloseBtnClick");
    }

    void Boot()
    {
        PlayerPrefs.FilePath = prefs;
        UnityEngine.Random.InitState(7);
        GameScene.Load();
        EngineHost.Frame();
    }

    // The program ends and starts again on the same preferences file, with these saved in between.
    protected void Restart(params (string key, object value)[] saved)
    {
        EngineHost.EndScene();
        foreach (var (key, value) in saved) PlayerPrefs.SetString(key, value.ToString());
        PlayerPrefs.Save();
        Boot();
    }

    // The one-time guard tips already given.
    protected static readonly (string, object)[] Guarded = { ("guard_save_key", 1), ("guard_speed_save_key", 1) };

    // The saved form of an unfinished round: "kind x y value" shapes at world points (the rows' scroll at 0).
    protected static (string, object)[] Round(int balls, params string[] shapes)
    {
        var keys = new List<(string, object)> { ("game_data_save_key", $"3,8,2,3,4,0,0,2,1,{balls},0") };
        foreach (string kind in new[] { "circle", "triangle", "square", "coin", "bonusball" })
        {
            var mine = shapes.Select(s => s.Split(' ')).Where(s => s[0] == kind).ToArray();
            for (int i = 0; i < mine.Length; i++)
                keys.AddRange(new[] { "x", "y", "value" }.Select((k, j) => (kind + i + k, (object)mine[i][j + 1])));
            keys.Add((kind + "count", mine.Length));
        }
        return keys.ToArray();
    }

    // The device language for the next start; the program's texts and task table as they were come back after.
    protected static void InLanguage(string lang, Action act)
    {
        var texts = typeof(MultiLaguageString).GetFields().Select(f => (f, v: f.GetValue(null))).ToList();
        FieldInfo tasks = typeof(DailyTaskConfig).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        System.Environment.SetEnvironmentVariable("LANG", lang);
        tasks.SetValue(null, null);
        try { act(); }
        finally
        {
            System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            tasks.SetValue(null, null);
            foreach (var (f, v) in texts) f.SetValue(null, v);
        }
    }

    // What the program printed since the last call.
    protected string Printed()
    {
        string all = log.ToString(), s = all.Substring(seen);
        seen = all.Length;
        return s;
    }

    protected static string Screen => Host.Show();

    // A board whose shapes all stand in rows at these screen heights (a regular expression for Sees).
    protected static string Rows(string heights) => $@"~board: ((\w+ \d|bonus ball) at \(\d+, ({heights})\)(, |\n))+balls";

    // The screen shows each text; one starting with "~" is a regular expression, one starting with "!" must be absent.
    protected static string Sees(params string[] texts)
    {
        string s = Host.Show();
        foreach (string t in texts)
        {
            bool found = t[0] == '~' ? Regex.IsMatch(s, t.Substring(1)) : s.Contains(t.TrimStart('!'));
            Assert.True(found != (t[0] == '!'), (t[0] == '!' ? "shown: " : "not shown: ") + t + "\n" + s);
        }
        return s;
    }

    protected static Game_State State => Controller.Instance.GameState;
    protected static int Diamonds => DiamondManager.Instance.DiamondAmont;

    protected static void Play(float wait = 1)
    {
        Host.Tap("StartUI.OnPlayBtnClick");
        Host.Wait(wait);
    }

    // Aim from the middle of the screen and let go at (x, y); the default goes straight down.
    protected static void Shoot(float x = 360, float y = 600)
    {
        Host.Touch(360, 900);
        Host.Move(x, y);
        Host.Release(x, y);
    }

    // Frames until the condition holds, at most the given seconds; whether it came.
    protected static bool Until(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; t < seconds && !done(); t += EngineHost.FrameTime) EngineHost.Frame();
        return done();
    }

    // Frames until aiming is on again after a shot (a frame more for the buttons to follow), or the round ended.
    protected static bool NextTurn()
    {
        bool on = Until(() => UIManager.Instance.isCanUseItem || State != Game_State.GAME_ST_PLAYING, 20);
        EngineHost.Frame();
        return on && State == Game_State.GAME_ST_PLAYING;
    }

    // Turns straight down until the round ends.
    protected static void PlayUntilOver()
    {
        for (int i = 0; i < 15 && State == Game_State.GAME_ST_PLAYING; i++)
        {
            Shoot();
            NextTurn();
        }
        Host.Wait(0.5f);
    }

    public void Dispose()
    {
        EngineHost.EndScene();
        Console.SetOut(console);
        File.Delete(prefs);
        Assert.Equal(exceptions, EngineHost.exceptions);
    }
}
