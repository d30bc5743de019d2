/*
 * Drives the built scene the way a player would and reports what is on screen. Run reads one
 * command per line and dispatches it to Tap, Touch, Move, Release, Wait, Show or focus. Tap
 * resolves its target to a button from GameScene.Handlers, to a run-time button named by
 * RuntimeButtons, or to a public method of a canvas script. It checks that target against the
 * panel stacking from Panels, PanelOf and Cover, then simulates a touch and invokes it with
 * exceptions logged. Tap and the finger methods advance one frame through EngineHost.Frame, and
 * Show writes a text snapshot that ends with the taps currently accepted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The player's side: taps, touches, waiting and a look at the screen, as methods and as typed commands.
public static class Host
{
    /// <summary>
    /// Printed for an unknown or malformed command and for an empty tap.
    /// </summary>
    const string Help = "commands: tap X [args] | touch X Y | move X Y | release X Y | wait S | show | focus on|off | help";
    /// <summary>
    /// Invariant culture for all parsing and formatting, so "0.5" parses and prices print with a
    /// dot whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo C = CultureInfo.InvariantCulture;

    // Panels are the canvas's children; a later active one lies on top of those before it.
    static List<GameObject> Panels() =>
        UIManager.Instance ? UIManager.Instance.transform.Cast<Transform>().Select(t => t.gameObject).ToList() : new List<GameObject>();

    /// <summary>
    /// Climbs from t to the ancestor that is a direct child of UIManager's transform, that is, the
    /// panel holding t. Without a UIManager it climbs to the root.
    /// </summary>
    static GameObject PanelOf(Transform t)
    {
        while (t && t.parent && !(UIManager.Instance && t.parent == UIManager.Instance.transform)) t = t.parent;
        return t ? t.gameObject : null;
    }

    /// <summary>
    /// True when t or any ancestor is UIManager's transform.
    /// </summary>
    static bool OnCanvas(Transform t)
    {
        for (; t; t = t.parent) if (UIManager.Instance && t == UIManager.Instance.transform) return true;
        return false;
    }

    /// <summary>
    /// Returns the first active panel after the given one in sibling order, or null. With StartUI
    /// and ShopUI both active, a StartUI button is covered by ShopUI.
    /// </summary>
    static GameObject Cover(GameObject panel)
    {
        var panels = Panels();
        return panels.Skip(panels.IndexOf(panel) + 1).FirstOrDefault(p => p.activeInHierarchy);
    }

    // Buttons the game builds at run time: shop cells, diamond packs, daily claim buttons.
    static IEnumerable<(string name, Button button)> RuntimeButtons()
    {
        // Shop cells and pack buttons are listed only when both the shop panel script and
        // ShopManager exist.
        NewShopUI shop = EngineHost.All<NewShopUI>().FirstOrDefault();
        ShopManager sm = ShopManager.Instance;
        if (shop && sm)
        {
            // Cells are named by position, money balls first and then diamond balls, so the first
            // cell is "shop:1101"; any cells past the id count get no name. The names assume the
            // cells were created in that order.
            var ids = sm.useMoneyBalls.Concat(sm.useDiamondBalls).Select(b => b.id).ToList();
            int i = 0;
            foreach (Transform cell in shop.scrollGrid)
                if (i < ids.Count) yield return ("shop:" + ids[i++], cell.GetComponent<Button>());
            // Pack buttons pair with ShopManager's packs by index, stopping at the shorter array.
            for (int k = 0; k < shop.diamondPurchase.Length && k < sm.diamondPurchase.Length; k++)
                yield return ("pack:" + sm.diamondPurchase[k].value, shop.diamondPurchase[k].GetComponent<Button>());
        }
        DailyTaskUI daily = EngineHost.All<DailyTaskUI>().FirstOrDefault();
        if (daily && DailyTaskManager.Instance)
        {
            // Only active rows are paired with tasks, by index, so row k claims tasks[k].
            var tasks = DailyTaskManager.Instance.GetDailyTaskList();
            var rows = Rows(daily);
            for (int k = 0; k < rows.Count && k < tasks.Count; k++) yield return ("daily:" + tasks[k].taskId, rows[k].getBtn);
        }
    }

    /// <summary>
    /// The daily grid's children that carry a DailyTaskNode and are active themselves, in child
    /// order.
    /// </summary>
    static List<DailyTaskNode> Rows(DailyTaskUI daily) =>
        daily.scrollGrid.Cast<Transform>().Select(t => t.GetComponent<DailyTaskNode>()).Where(n => n && n.gameObject.activeSelf).ToList();

    // Why the button can't be pressed now, or null when it can.
    static string Blocked(Button b)
    {
        // Checks in order: shown, not under a later active panel, then enabled and interactable.
        // The first check that fails gives the reason.
        if (!b || !b.gameObject.activeInHierarchy) return "not on screen";
        GameObject cover = Cover(PanelOf(b.transform));
        if (cover) return "covered by " + cover.name;
        if (!b.enabled || !b.interactable) return "not available now";
        return null;
    }

    /// <summary>
    /// Prints the reason and returns false, so callers can return it directly.
    /// </summary>
    static bool Refuse(string why)
    {
        Console.WriteLine("tap refused: " + why);
        return false;
    }

    // target: "Type.Method" (a scene button's handler, or a method of an active script), or a run-time button
    // from `show` ("shop:1003", "pack:150", "daily:101"); words after it are the method's arguments.
    public static bool Tap(string target)
    {
        // Splitting on null separators splits on any whitespace; a null target counts as empty.
        string[] words = (target ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Refuse("tap what? " + Help);
        string name = words[0];
        Button button = null;
        // A colon marks a run-time button name from show, such as "shop:1003".
        if (name.Contains(':'))
        {
            button = RuntimeButtons().FirstOrDefault(b => b.name == name).button;
            if (!button) return Refuse(name + ": not on screen");
        }
        else
        {
            // Live scene buttons whose handler matches this name; destroyed buttons fail the bool
            // test and drop out.
            var wired = GameScene.Handlers.Where(h => h.Value == name && h.Key).Select(h => h.Key).ToList();
            // Prefers a match that can be pressed, then one that is shown, then the first, so a
            // refusal gives the most relevant reason.
            if (wired.Count > 0) button = wired.FirstOrDefault(b => Blocked(b) == null) ?? wired.FirstOrDefault(b => b.gameObject.activeInHierarchy) ?? wired[0];
        }
        if (button)
        {
            // Checked again because the chosen button may still be blocked.
            string why = Blocked(button);
            if (why != null) return Refuse(name + ": " + why);
            Press();
            // Runs whatever listeners the button holds; any words after the name are ignored for
            // buttons.
            Guard(() => button.onClick.Invoke());
        }
        else if (!CallScript(name, words.Skip(1).ToArray())) return false;
        // One frame lets the game react before the next command. Refusals return earlier and so
        // don't advance time.
        EngineHost.Frame();
        return true;
    }

    // A tap is a touch on the UI too: the game sees a finger come down that frame.
    static void Press()
    {
        // Marks the pointer as over the UI so the game treats the touch as a UI tap, and puts a
        // Began touch at the screen centre.
        EventSystem.current.pointerOverUI = true;
        Input.SetTouch(TouchPhase.Began, new Vector2(Screen.width / 2f, Screen.height / 2f));
    }

    static bool CallScript(string name, string[] args)
    {
        // The last dot splits the type from the method. A name with no dot, or with the dot first,
        // is refused.
        int dot = name.LastIndexOf('.');
        if (dot <= 0) return Refuse(name + ": give Type.Method, or a button that show lists");
        string type = name.Substring(0, dot), method = name.Substring(dot + 1);
        // The first live script whose class name, without namespace, matches.
        MonoBehaviour script = EngineHost.All<MonoBehaviour>().FirstOrDefault(s => s.GetType().Name == type);
        if (!script) return Refuse(type + ": not on screen");
        // Buttons and the game's own UI only; the host's "no video" answer is the one callback a user may send.
        if (!OnCanvas(script.transform) && name != "SDKManager.M2U_RewardNotReady") return Refuse(name + ": not a button");
        // A public instance method with this name that takes as many parameters as there are
        // words, or a single string that takes all of them.
        MethodInfo m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == method &&
            (x.GetParameters().Length == args.Length || x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(string)));
        if (m == null) return Refuse(name + ": no such handler taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = m.GetParameters();
        // A lone string parameter gets the words joined by single spaces, so "a  b" arrives as "a
        // b". Otherwise each word is converted to its parameter's type, enums through Enum.Parse
        // and the rest in invariant culture.
        object[] values = ps.Length == 1 && ps[0].ParameterType == typeof(string) ? new object[] { string.Join(" ", args) }
            : ps.Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, C)).ToArray();
        Press();
        Guard(() => m.Invoke(script, values));
        return true;
    }

    /// <summary>
    /// Logs any exception instead of passing it up, unwrapping TargetInvocationException so the log
    /// shows the handler's own error.
    /// </summary>
    static void Guard(Action a)
    {
        try { a(); }
        catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
    }

    /// <summary>
    /// Each sends one touch phase at a screen point and advances one frame.
    /// </summary>
    public static void Touch(float x, float y) => Finger(TouchPhase.Began, x, y);
    public static void Move(float x, float y) => Finger(TouchPhase.Moved, x, y);
    public static void Release(float x, float y) => Finger(TouchPhase.Ended, x, y);

    // A screen point in pixels from the bottom left. The top 100 pixels are the score bar; a panel over the game takes touches too.
    static void Finger(TouchPhase phase, float x, float y)
    {
        // The UI flag is decided only on Began: true in the top 100 pixels, or while any active
        // panel other than GameUI and PinBallUI is up. On a 1280-pixel-high screen that bar starts
        // at y 1180; Moved and Ended leave the flag as set.
        if (phase == TouchPhase.Began)
            EventSystem.current.pointerOverUI = y >= Screen.height - 100 ||
                Panels().Any(p => p.activeInHierarchy && !p.GetComponent<GameUI>() && !p.GetComponent<PinBallUI>());
        Input.SetTouch(phase, new Vector2(x, y));
        EngineHost.Frame();
    }

    public static void Wait(float seconds) => EngineHost.Run(seconds);

    /// <summary>
    /// Maps a world point to pixels through the orthographic camera, whose view is orthographicSize
    /// high and that times aspect wide on each side of centre. With size 640, the camera at the
    /// origin and a 1280-pixel-high screen, world y 320 gives 320/640·640 + 640 = 960.
    /// </summary>
    public static (int x, int y) ToScreen(Vector3 world)
    {
        Camera cam = Camera.main;
        float half = cam ? cam.orthographicSize : Screen.height / 2f;
        Vector3 c = cam ? cam.transform.position : Vector3.zero;
        return ((int)System.Math.Round((world.x - c.x) / (half * cam.aspect) * Screen.width / 2 + Screen.width / 2f),
                (int)System.Math.Round((world.y - c.y) / half * Screen.height / 2 + Screen.height / 2f));
    }

    static string Px(Vector3 world)
    {
        var p = ToScreen(world);
        return "(" + p.x + ", " + p.y + ")";
    }

    /// <summary>
    /// Pre-order walk: t itself, then each child's subtree in child order.
    /// </summary>
    static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.Cast<Transform>().SelectMany(Tree));

    public static string Show()
    {
        var s = new StringBuilder();
        Controller ctl = Controller.Instance;
        // Without a Controller there is no scene to report on.
        if (!ctl) return "no scene\n";
        s.Append("state ").Append(ctl.GameState.ToString().Replace("GAME_ST_", "")).Append(", time x").Append(Time.timeScale.ToString("0.00", C))
         .Append(", launch point ").Append(Px(new Vector3(ctl.ballsStartPositionX, ctl.ballsStartPositionY))).Append(" px\n");

        // Active panels in sibling order, so a later name lies over earlier ones.
        var active = Panels().Where(p => p.activeInHierarchy).ToList();
        s.Append("panels: ").Append(string.Join(", ", active.Select(p => p.name))).Append('\n');
        foreach (GameObject panel in active)
        {
            // Visible Text labels with non-empty text. Labels inside daily rows are skipped here
            // because the tasks are listed below.
            var labels = Tree(panel.transform).Where(t => t.gameObject.activeInHierarchy && !t.GetComponentInParentOf<DailyTaskNode>())
                .Select(t => t.GetComponent<Text>()).Where(t => t && !string.IsNullOrEmpty(t.text))
                .Select(t => t.name + " \"" + t.text.Replace("\n", "\\n") + "\"").ToList();
            // Each visible RedPoint is reported by the name of its parent button.
            labels.AddRange(Tree(panel.transform).Where(t => t.name == "RedPoint" && t.gameObject.activeInHierarchy).Select(t => "red dot on " + t.parent.name));
            OverUI over = panel.GetComponent<OverUI>();
            if (over && over.medalImg.sprite) labels.Add("medal " + over.medalImg.sprite.name);
            if (labels.Count > 0) s.Append("  ").Append(panel.name).Append(": ").Append(string.Join(", ", labels)).Append('\n');
        }
        DailyTaskUI daily = EngineHost.All<DailyTaskUI>().FirstOrDefault();
        if (daily && DailyTaskManager.Instance)
            foreach (DailyTask t in DailyTaskManager.Instance.GetDailyTaskList())
                s.Append("  daily:").Append(t.taskId).Append(" \"").Append(t.taskDescribe).Append("\" ").Append(t.processDescribe)
                 .Append(" +").Append(t.diamondsCnt).Append(' ').Append(t.taskState.ToString().Replace("TASK_ST_", "").ToLowerInvariant()).Append('\n');
        if (EngineHost.All<NewShopUI>().Any() && ShopManager.Instance)
        {
            StoreManager store = StoreManager.Instance;
            // A ball reads "chosen" if it is in use, "owned" if bought, and otherwise shows its
            // price in dollars or diamonds.
            string Ball(BallProducts b, bool money) => b.id + (store.UsedBallId == b.id ? " chosen" : store.IsOwnerBall(b.id) ? " owned" :
                money ? " $" + b.price.ToString("0.00", C) : " " + b.price + " diamonds");
            s.Append("  balls: ").Append(string.Join(", ", ShopManager.Instance.useMoneyBalls.Select(b => Ball(b, true))
                .Concat(ShopManager.Instance.useDiamondBalls.Select(b => Ball(b, false))))).Append('\n');
        }

        var shapes = new List<string>();
        if (ShapeManager.Instance)
            foreach (Pool pool in ShapeManager.Instance.GetShapePools())
                foreach (Node n in pool.GetElements().Where(n => n && n.states.create))
                {
                    // The kind is the class name minus "Shape", lower-cased, so ShapeCircle gives
                    // "circle"; a bonus ball is listed without a value.
                    string kind = n.GetType().Name.Replace("Shape", "").ToLowerInvariant();
                    shapes.Add(kind == "bonusball" ? "bonus ball at " + Px(n.transform.position) : kind + " " + ((Shape)n).value + " at " + Px(n.transform.position));
                }
        s.Append("board: ").Append(shapes.Count == 0 ? "empty" : string.Join(", ", shapes)).Append('\n');
        if (BallManager.Instance)
        {
            // Balls in play are the ball pool's elements whose create state is set.
            var balls = BallManager.Instance.ballsPool.GetElements().Where(n => n && n.states.create).Select(n => Px(n.transform.position)).ToList();
            TextMesh count = BallManager.Instance.ballsText.GetComponent<TextMesh>();
            // The count text is shown only when it is non-empty, not faded (alpha above 0.01) and
            // visible.
            s.Append("balls: ").Append(balls.Count).Append(balls.Count > 0 ? " at " + string.Join(" ", balls) : "")
             .Append(count && count.text != "" && count.color.a > 0.01f && BallManager.Instance.ballsText.gameObject.activeInHierarchy ? ", count \"" + count.text + "\"" : "").Append('\n');
        }
        s.Append("diamonds ").Append(DiamondManager.Instance ? DiamondManager.Instance.DiamondAmont : 0)
         .Append(", score ").Append(ScoreManager.Instance.Score).Append(", best ").Append(ScoreManager.Instance.BestScore).Append('\n');
        if (SoundManager.Instance && StoreManager.Instance && SDKManager.Instance)
            s.Append("sound ").Append(SoundManager.Instance.IsSoundOn() ? "on" : "off").Append(", vibration ").Append(SoundManager.Instance.IsVibratorOn() ? "on" : "off")
             .Append(", ads ").Append(SDKManager.Instance.IsNoAD() ? "removed" : "on").Append(", ball ").Append(StoreManager.Instance.UsedBallId)
             .Append(", starting balls ").Append(StoreManager.Instance.OwnInitBallCounter)
             .Append(PinBallManager.Instance ? ", pinball tickets " + PinBallManager.Instance.PinBallCounter : "").Append('\n');
        // Only x is given because all pockets share one y.
        if (ctl.GameState == Game_State.GAME_ST_PINBALL && PinBallManager.Instance)
            s.Append("pinball pockets at x px: ")
             .Append(string.Join(", ", Tree(ctl.pinBall.transform).Where(t => GameScene.PocketTags.Contains(t.tag)).Select(t => t.tag + " " + ToScreen(t.position).x))).Append('\n');
        if (GameController.Instance && GameController.Instance.line.IsShow())
        {
            // The rounded angle in [0, 360) is mapped to (-180, 180], so 350 reads as -10 and 90
            // stays 90.
            float z = (float)System.Math.Round(GameController.Instance.line.transform.localEulerAngles.z) % 360;
            s.Append("aim line at ").Append(z > 180 ? z - 360 : z).Append(" degrees (0 straight down, + to the right)\n");
        }
        if (ShapeManager.Instance)
        {
            ShapeManager m = ShapeManager.Instance;
            var effects = new[] { m.shapeDestroyEffect101, m.shapeDestroyEffect102, m.shapeDestroyEffect103, m.shapeDestroyEffect104, m.diamondAddPool }
                .SelectMany(p => p.GetElements().Where(n => n && n.states.create).Select(n => n.name.Replace("(Clone)", "") + " at " + Px(n.transform.position))).ToList();
            if (effects.Count > 0) s.Append("effects: ").Append(string.Join(", ", effects)).Append('\n');
        }
        if (ctl.tip && ctl.tip.gameObject.activeInHierarchy) s.Append("drag hint shown\n");
        if (ctl.greatAnim && ctl.greatAnim.activeInHierarchy) s.Append("Great!\n");
        if (ctl.excellentAnim && ctl.excellentAnim.activeInHierarchy) s.Append("Excellent!\n");
        if (UIManager.Instance && UIManager.Instance.tipUI.activeInHierarchy) s.Append("tip: \"").Append(UIManager.Instance.tipString.Replace("\n", "\\n")).Append("\"\n");

        // Every scene handler and run-time button that Blocked lets through, each name listed
        // once, in the form tap accepts.
        var taps = GameScene.Handlers.Where(h => h.Key && Blocked(h.Key) == null).Select(h => h.Value)
            .Concat(RuntimeButtons().Where(b => Blocked(b.button) == null).Select(b => b.name)).Distinct();
        s.Append("taps: ").Append(string.Join(", ", taps)).Append('\n');
        return s.ToString();
    }

    /// <summary>
    /// The nearest T on t or any of its ancestors, or null.
    /// </summary>
    static T GetComponentInParentOf<T>(this Transform t) where T : Component
    {
        for (; t; t = t.parent) { T c = t.GetComponent<T>(); if (c) return c; }
        return null;
    }

    /// <summary>
    /// Parses word i in invariant culture. A missing word throws IndexOutOfRangeException and bad
    /// text throws FormatException, both of which Run reports.
    /// </summary>
    static float F(string[] w, int i) => float.Parse(w[i], C);

    // One command a line; the program's log lines print as they happen.
    public static void Run(TextReader input, bool echo = false)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (echo) Console.WriteLine("> " + line);
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // The command word is case-insensitive. Tap receives the rest of the line after
                // the first three characters, so "TAP StartUI.OnPlayBtnClick" works as well.
                switch (w[0].ToLowerInvariant())
                {
                    case "tap": Tap(line.Substring(3)); break;
                    case "touch": Touch(F(w, 1), F(w, 2)); break;
                    case "move": Move(F(w, 1), F(w, 2)); break;
                    case "release": Release(F(w, 1), F(w, 2)); break;
                    case "wait": Wait(F(w, 1)); break;
                    case "show": Console.Write(Show()); break;
                    // "focus on" passes true; any other word passes false.
                    case "focus": EngineHost.Focus(w[1] == "on"); break;
                    case "quit": case "exit": return;
                    default: Console.WriteLine(Help); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // Only parse and missing-word errors reach this handler; the line is echoed with
                // the help text and reading goes on.
                Console.WriteLine("bad command: " + line + " (" + Help + ")");
            }
        }
    }
}
