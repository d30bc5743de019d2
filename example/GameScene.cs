/*
 * Builds the whole game scene in code: camera, walls, physics prefabs with their object pools, the
 * manager objects with their tuning values, the pinball board and the UI panels with their
 * buttons. Load empties the button table and hands Build to EngineHost.LoadScene. Build creates
 * objects through small factory helpers (Go, Look, Img, Btn and the like) and fills each game
 * script's public fields the way a saved scene would. Wire binds a handler to a button by
 * reflection and records it in Handlers, which the host's tap command searches by "Type.Method".
 * The static pools and canvas transforms are shared between Build and the helpers, so pools must
 * be set before the first MakePool call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game's scene, built in code: every object the scripts reference, with the values a scene would hold.
public static class GameScene
{
    // Scene buttons and the handler ("Type.Method") their onClick calls.
    public static readonly Dictionary<Button, string> Handlers = new Dictionary<Button, string>();
    /// <summary>
    /// Pinball pocket tags from left to right: index i puts pocket i at x = -266 + 76·i, so array
    /// order is board order, and the host reads this array to find pockets by tag. Two entries
    /// share PINBALL_BONUS, so a tag alone does not single out one pocket.
    /// </summary>
    public static readonly string[] PocketTags =
        { "POCKET_5", "PINBALL_DIAMOND20", "PINBALL_BONUS", "PINBALL_DIAMOND100", "PINBALL_DIAMOND40", "PINBALL_BONUS", "POCKET_6", "POCKET_7" };

    /// <summary>
    /// Shared between Build and the helpers: pools is the parent of every pool MakePool creates,
    /// and canvas is the parent the Panel helper and WaitUI use.
    /// </summary>
    static Transform canvas, pools;

    public static void Load()
    {
        // Emptying the table first keeps buttons from an earlier load out of the lookups that
        // Host.Tap and Host.Show run over Handlers.
        Handlers.Clear();
        EngineHost.LoadScene(Build);
    }

    static GameObject Go(string name, Transform parent = null, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        // Unity's bool test treats a null parent as no parent. Passing false to SetParent keeps
        // the object's local values, so the At offsets that follow are relative to the parent.
        if (parent) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Extension method so creation calls can chain. It sets the local position, which is relative
    /// to any parent given in Go, and returns the same object.
    /// </summary>
    static GameObject At(this GameObject go, float x, float y, float z = 0)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Sprites carry only a name. That name is what Host reports, for example the medal sprite.
    /// </summary>
    static Sprite Spr(string name) => new Sprite { name = name };

    static SpriteRenderer Look(this GameObject go, string name)
    {
        var r = go.AddComponent<SpriteRenderer>();
        r.sprite = Spr(name);
        return r;
    }

    /// <summary>
    /// Adds a Node-derived component to an object whose sprite is named after the object itself;
    /// passing active false builds it hidden.
    /// </summary>
    static T MakeNode<T>(string name, Transform parent, bool active = true) where T : Node
    {
        var go = Go(name, parent, null, active);
        go.Look(name);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Registers the object as a prefab through EngineHost and returns it unchanged, so it can be
    /// passed inline.
    /// </summary>
    static GameObject Prefab(GameObject go)
    {
        EngineHost.MakePrefab(go);
        return go;
    }

    static Pool MakePool(string name, GameObject prefab)
    {
        var pool = Go(name, pools).AddComponent<Pool>();
        // Pool keeps its prefab in a non-public field named reference, so the field is set by
        // reflection. If no field by that name exists, GetField returns null and SetValue throws.
        typeof(Pool).GetField("reference", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pool, Prefab(prefab));
        return pool;
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        var t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(Transform parent, string name, bool active = true)
    {
        var i = Go(name, parent, null, active).AddComponent<Image>();
        i.sprite = Spr(name);
        return i;
    }

    /// <summary>
    /// An Image plus a Button. With no target, Wire adds no listener and no Handlers entry; the
    /// shop's pack buttons, ball cells and daily claim buttons are built this way.
    /// </summary>
    static GameObject Btn(Transform parent, string name, MonoBehaviour target = null, string method = null, bool active = true)
    {
        var go = Img(parent, name, active).gameObject;
        Wire(go.AddComponent<Button>(), target, method);
        return go;
    }

    // A button that is also a Node: the script shows and hides it with Create and Destroy, so it starts hidden.
    static Node NodeBtn(Transform parent, string name, MonoBehaviour target, string method)
    {
        var go = Btn(parent, name, target, method, false);
        return go.AddComponent<Node>();
    }

    static void Wire(Button b, MonoBehaviour target, string method)
    {
        if (target == null) return;
        // Type.EmptyTypes matches only a public method with no parameters, as UnityAction takes
        // none. A name that doesn't resolve fails here at build time, with the type and method in
        // the message.
        MethodInfo m = target.GetType().GetMethod(method, Type.EmptyTypes) ?? throw new MissingMethodException(target.GetType().Name, method);
        b.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, m));
        // The key is the Button itself and the value reads like "StartUI.OnPlayBtnClick". Values
        // need not be unique; Host.Tap chooses among the matches.
        Handlers[b] = target.GetType().Name + "." + method;
    }

    static Transform Grid(Transform parent, float cell, int columns)
    {
        var go = Go("ScrollGrid", parent);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(680, 0);
        var g = go.AddComponent<GridLayoutGroup>();
        // A single column stretches the cell to 660 wide. The daily list's Grid(…, 100, 1) gets
        // 660x100 rows, while the shop's Grid(…, 200, 3) gets 200x200 cells in three columns.
        g.cellSize = new Vector2(columns == 1 ? 660 : cell, cell);
        g.spacing = new Vector2(10, 10);
        g.constraintCount = columns;
        return go.transform;
    }

    static Animator Anim(GameObject go, string clip, float length)
    {
        var a = go.AddComponent<Animator>();
        // A controller that holds one clip of the given name and length. For example, Great and
        // Excellent each get a one-second clip named after themselves.
        a.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = clip, length = length } } };
        return a;
    }

    /// <summary>
    /// A silent mono clip at 44100 Hz whose sample count sets its length: 0.2 s gives 8820 samples
    /// and 1 s gives 44100.
    /// </summary>
    static State Sound(string name, float seconds) =>
        new State { clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false), pitch = 1 };

    static void Build()
    {
        // Camera and walls.
        var cam = Go("Main Camera", null, "MainCamera").At(0, 0, -10);
        // An orthographic camera with a half-height of 640 world units, so 1280 units fit the
        // screen height; Host.ToScreen scales by this value.
        cam.AddComponent<Camera>().orthographicSize = 640;
        cam.AddComponent<CameraAdapter>();
        var walls = Go("Walls").AddComponent<WallManager>();
        BoxCollider2D Wall(string name) => Go(name, walls.transform, "SCREEN").AddComponent<BoxCollider2D>();
        walls.upWall = Wall("UpWall");
        walls.downWall = Wall("DownWall");
        // Only the bottom wall is a trigger, so it reports overlaps where the other three walls
        // collide. All four carry the SCREEN tag from Wall.
        walls.downWall.isTrigger = true;
        walls.leftWall = Wall("LeftWall");
        walls.rightWall = Wall("RightWall");

        // Prefabs and their pools.
        var ballMaterial = new PhysicsMaterial2D { name = "BallMaterial", bounciness = 0.8f };
        // This must be assigned before any MakePool call below, because each pool is parented
        // here.
        pools = Go("Pools").transform;
        GameObject Body(string name, string tag, RigidbodyType2D type, float radius, bool box = false)
        {
            var go = Go(name, null, tag);
            go.Look(name);
            go.AddComponent<Rigidbody2D>().bodyType = type;
            // A box body gets a square with sides twice the radius, so a shape of size 71 is 142
            // across either way, the same as a circle's diameter.
            if (box) go.AddComponent<BoxCollider2D>().size = new Vector2(radius * 2, radius * 2);
            else go.AddComponent<CircleCollider2D>().radius = radius;
            return go;
        }
        // Every board shape is a static body tagged SHAPE with size 71. The circle gets a circle
        // collider; the triangle and the square get a box.
        GameObject Shape<T>(string name, bool box) where T : Shape { var go = Body(name, "SHAPE", RigidbodyType2D.Static, 71, box); go.AddComponent<T>(); return go; }
        GameObject Plain(string name) { var go = Go(name); go.Look(name); go.AddComponent<Node>(); return go; }

        var circlePool = MakePool("ShapeCirclePool", Shape<ShapeCircle>("ShapeCircle", false));
        var trianglePool = MakePool("ShapeTrianglePool", Shape<ShapeTriangle>("ShapeTriangle", true));
        var squarePool = MakePool("ShapeSquarePool", Shape<ShapeSquare>("ShapeSquare", true));
        var coin = Body("ShapeCoin", "COIN", RigidbodyType2D.Static, 40);
        coin.AddComponent<ShapeCoin>();
        var coinPool = MakePool("ShapeCoinPool", coin);
        var bonus = Body("ShapeBonusBall", "BONUS_BALL", RigidbodyType2D.Static, 40);
        // The bonus ball's collider is a trigger, so balls pass through it instead of bouncing
        // off.
        bonus.GetComponent<Collider2D>().isTrigger = true;
        var bonusBall = bonus.AddComponent<ShapeBonusBall>();
        bonusBall.decoration = MakeNode<Node>("Decoration", bonus.transform);
        bonusBall.newBallMinVelocityX = 100;
        bonusBall.newBallMaxVelocityX = 400;
        bonusBall.newBallMinVelocityY = 600;
        bonusBall.newBallMaxVelocityY = 1000;
        var bonusPool = MakePool("ShapeBonusBallPool", bonus);
        var text = Go("ShapeText");
        text.AddComponent<TextMesh>();
        text.AddComponent<ShapeText>();
        var textPool = MakePool("ShapeTextPool", text);
        var ball = Body("Ball", "BALL", RigidbodyType2D.Dynamic, 20);
        // The ball prefab and the controller, further down, share this one material with
        // bounciness 0.8.
        ball.GetComponent<Collider2D>().sharedMaterial = ballMaterial;
        ball.AddComponent<TrailRenderer>();
        ball.AddComponent<Ball>();
        var ballPool = MakePool("BallPool", ball);
        var dotPool = MakePool("LineDotPool", Plain("LineDot"));
        var diamondAdd = Go("DiamondAdd");
        diamondAdd.AddComponent<TextMesh>().text = "+1";
        diamondAdd.AddComponent<Node>();

        // Managers.
        Go("SDKManager").AddComponent<SDKManager>();
        Go("SBTJManager").AddComponent<SBTJManager>();
        Go("ScoreManager").AddComponent<ScoreManager>();
        var sound = Go("SoundManager");
        sound.AddComponent<AudioSource>();
        var sm = sound.AddComponent<SoundManager>();
        sm.greatSource = Go("GreatSource", sound.transform).AddComponent<AudioSource>();
        // Every clip comes from Sound, so each is silent and differs from the others only in name
        // and length.
        sm.btnClickSound = Sound("btnClick", 0.1f); sm.startSound = Sound("start", 0.5f); sm.selectBallSound = Sound("selectBall", 0.2f);
        sm.overSound = Sound("over", 1f); sm.hitShapeSound = Sound("hitShape", 0.2f); sm.pickCoinSound = Sound("pickCoin", 0.2f);
        sm.destroyShapeSound = Sound("destroyShape", 0.2f); sm.pickBallSound = Sound("pickBall", 0.2f);
        sm.greatSound = Sound("great", 1f); sm.excellentSound = Sound("excellent", 1f);
        Go("StoreManager").AddComponent<StoreManager>();
        Go("DiamondManager").AddComponent<DiamondManager>();
        Go("PinBallManager").AddComponent<PinBallManager>();
        Go("DailyTaskManager").AddComponent<DailyTaskManager>();

        var shop = Go("ShopManager").AddComponent<ShopManager>();
        // Common prefix of every store SKU built below.
        const string pkg = "com.melrira.bulletball.";
        shop.removeAdsForAdndroid = pkg + "removeads";
        shop.priceForAndroid = 2.99f;
        shop.removeAdsForIos = pkg + "ios.removeads";
        shop.priceForIos = 2.99f;
        // Builds a shop entry whose three sprites are named from its id; id 1003, for example,
        // gets ball_1003, ball_1003_locked and ball_1003_des.
        BallProducts Product(int id, string sku, float price) => new BallProducts
        {
            id = id, sku = sku, price = price,
            unlockedSprite = Spr("ball_" + id), lockedSprite = Spr("ball_" + id + "_locked"), describleSprite = Spr("ball_" + id + "_des")
        };
        float[] dollars = { 0.99f, 1.99f, 1.99f, 2.99f, 2.99f, 4.99f };
        // Six money balls, ids 1101 to 1106, priced by position in dollars: 1101 costs 0.99, 1104
        // costs 2.99 and 1106 costs 4.99. Each SKU is the prefix plus "ball" plus the id.
        shop.useMoneyBalls = Enumerable.Range(0, 6).Select(i => Product(1101 + i, pkg + "ball" + (1101 + i), dollars[i])).ToArray();
        // Twenty-seven diamond balls, ids 1001 to 1027, with an empty SKU. Price steps by id: 1001
        // is free, 1002–1009 cost 200, 1010–1018 cost 500 and 1019–1027 cost 1000.
        shop.useDiamondBalls = Enumerable.Range(1001, 27).Select(id => Product(id, "", id == 1001 ? 0 : id < 1010 ? 200 : id < 1019 ? 500 : 1000)).ToArray();
        int[] packs = { 150, 300, 800 };
        float[] packPrices = { 0.99f, 1.99f, 4.99f };
        // Three packs matched by index across packs and packPrices: 150 for 0.99, 300 for 1.99 and
        // 800 for 4.99. Each SKU is the prefix plus "diamonds" plus the count.
        shop.diamondPurchase = Enumerable.Range(0, 3).Select(i => new DiamondPurchase { sku = pkg + "diamonds" + packs[i], value = packs[i], price = packPrices[i] }).ToArray();

        var ballManager = Go("BallManager").AddComponent<BallManager>();
        ballManager.ballsPool = ballPool;
        // The ball count is a world-space TextMesh at y 550, not a UI Text.
        var count = Go("BallsText").At(0, 550);
        count.AddComponent<TextMesh>();
        ballManager.ballsText = count.AddComponent<ShapeText>();

        var shapes = Go("ShapeManager").AddComponent<ShapeManager>();
        // The chained assignment sets both the minimum and the maximum horizontal count to 1.
        shapes.minHorizontalCnt = shapes.maxHorizontalCnt = 1;
        shapes.minVerticalCnt = 1;
        shapes.maxVerticalCnt = 3;
        shapes.shapeSpaceX = shapes.shapeSpaceY = 20;
        shapes.shapeCirclePool = circlePool;
        shapes.shapeTrianglePool = trianglePool;
        shapes.shapeSquarePool = squarePool;
        shapes.shapeCoinPool = coinPool;
        shapes.shapeBonusBallPool = bonusPool;
        shapes.shapeTextPool = textPool;
        shapes.shapeDestroyPool01 = MakePool("ShapeDestroyPool01", Plain("ShapeDestroy01"));
        shapes.shapeDestroyPool02 = MakePool("ShapeDestroyPool02", Plain("ShapeDestroy02"));
        shapes.diamondAddPool = MakePool("DiamondAddPool", diamondAdd);
        shapes.shapeDestroyEffect101 = MakePool("ShapeDestroyEffect101", Plain("Effect101"));
        shapes.shapeDestroyEffect102 = MakePool("ShapeDestroyEffect102", Plain("Effect102"));
        shapes.shapeDestroyEffect103 = MakePool("ShapeDestroyEffect103", Plain("Effect103"));
        shapes.shapeDestroyEffect104 = MakePool("ShapeDestroyEffect104", Plain("Effect104"));
        shapes.destroyLine = Go("DestroyLine", shapes.transform).AddComponent<Node>();

        // Pairs each shape pool with its save-name pattern and turns the tuples into Element
        // objects in the order listed.
        Go("GameDataManager").AddComponent<GameDataManager>().elements = new[]
        {
            (circlePool, "circle{0}"), (trianglePool, "triangle{0}"), (squarePool, "square{0}"), (coinPool, "coin{0}"), (bonusPool, "bonusball{0}")
        }.Select(e => new GameDataManager.Element { elements = e.Item1, saveName = e.Item2 }).ToArray();

        // The board: controller, environment the rows ride on, drag hint, Great and Excellent, aim line.
        var controller = Go("Controller").AddComponent<Controller>();
        // Chained assignments give both x bounds 300, and below, both start-impulse components
        // 1500.
        controller.ballsVelocityMinX = controller.ballsVelocityMaxX = 300;
        controller.finishPositionY = 400;
        controller.ballsShapeCollisionVelocityX = 300;
        controller.ballsShapeCollisionVelocityY = 1500;
        controller.ballsStartImpulseX = controller.ballsStartImpulseY = 1500;
        controller.ballMaterial = ballMaterial;
        controller.environment = Go("Environment").AddComponent<Environment>();
        // The drag hint is built hidden, with a Finger child node, and reaches the controller
        // through controller.tip.
        var tip = MakeNode<Tip>("Tip", null, false);
        tip.finger = MakeNode<Node>("Finger", tip.transform);
        controller.tip = tip;
        // Both cheer objects start inactive, with a sprite, a one-second clip of their own name
        // and the Great component. Host reports each one while it is active.
        GameObject Cheer(string name)
        {
            var go = Go(name, null, null, false);
            go.Look(name);
            Anim(go, name, 1f);
            go.AddComponent<Great>();
            return go;
        }
        controller.greatAnim = Cheer("Great");
        controller.excellentAnim = Cheer("Excellent");

        var line = Go("ControlLine").AddComponent<ControlLine>();
        line.linePool = dotPool;
        // The aim line starts with an empty point list.
        line.point = new List<Node>();
        var gameController = Go("GameController").AddComponent<GameController>();
        gameController.line = line;

        // Lucky pinball: side and bottom boards, pins, pockets a falling ball passes on its way out.
        var pin = Go("PinBall", null, null, false);
        // The pinball board is inactive until shown. The controller holds it, and every board
        // piece below is its child.
        controller.pinBall = pin;
        var pinBall = pin.AddComponent<PinBall>();
        Transform Board(string name, bool trigger)
        {
            var go = Go(name, pin.transform, "SCREEN");
            go.Look(name);
            go.AddComponent<BoxCollider2D>().isTrigger = trigger;
            return go.transform;
        }
        pinBall.leftBg = Board("LeftBg", false);
        pinBall.rightBg = Board("RightBg", false);
        // The side boards are solid, while the bottom board is a trigger that reports a ball
        // reaching it.
        pinBall.buttomBg = Board("ButtomBg", true);
        // Five staggered pin rows, 110 apart, from y 300 down to -140. Even rows start at x -280
        // and hold 8 pins (-280 to 280); odd rows start at -230 and hold 7 (-230 to 250, since 330
        // passes 280). That makes 38 pins, each a radius-8 collider tagged PIN.
        for (int r = 0; r < 5; r++)
            for (float x = r % 2 == 0 ? -280 : -230; x <= 280; x += 80)
            {
                var p = Go("Pin", pin.transform, "PIN").At(x, 300 - r * 110);
                p.Look("pin");
                p.AddComponent<CircleCollider2D>().radius = 8;
                p.AddComponent<Node>();
            }
        // Eight pockets 76 apart, from x -266 to 266 at y -320. Each is a 10x60 trigger tagged
        // with, and named after, its PocketTags entry.
        for (int i = 0; i < PocketTags.Length; i++)
        {
            float x = -266 + i * 76;
            var pocket = Go(PocketTags[i], pin.transform, PocketTags[i]).At(x, -320).AddComponent<BoxCollider2D>();
            pocket.size = new Vector2(10, 60);
            pocket.isTrigger = true;
            // Dividers sit halfway between neighbouring pockets, so pocket 0 adds none and there
            // are seven in all; pocket 1 at -190, for example, adds one at -228.
            if (i > 0) Go("Divider", pin.transform).At(x - 38, -307).AddComponent<BoxCollider2D>().size = new Vector2(6, 114);
        }
        // Hidden bonus nodes at y -300, each with a decoration child. The x values -114 and 114
        // are those of pockets 2 and 5, the two PINBALL_BONUS pockets.
        PinBallBonus Bonus(string name, float x)
        {
            var b = MakeNode<PinBallBonus>(name, pin.transform, false);
            b.gameObject.At(x, -300);
            b.decoration = MakeNode<Node>("Decoration", b.transform);
            return b;
        }
        pinBall.pinBallBonus01 = Bonus("PinBallBonus01", -114);
        pinBall.pinBallBonus02 = Bonus("PinBallBonus02", 114);

        // UI: the canvas, UIManager and its panels, as UIManager.Reset leaves them.
        var canvasGo = Go("Canvas");
        // UIManager sits on the canvas, so Host finds the panels as children of UIManager's
        // transform. Their sibling order, which is the build order here, decides which active
        // panel covers another.
        canvasGo.AddComponent<Canvas>();
        canvasGo.AddComponent<GraphicRaycaster>();
        canvas = canvasGo.transform;
        gameController.uiCanvas = canvasGo.GetComponent<Canvas>();
        var ui = canvasGo.AddComponent<UIManager>();
        // Panels start inactive unless asked otherwise; StartUI is the only panel built active.
        T Panel<T>(string name, bool active = false) where T : MonoBehaviour => Go(name, canvas, null, active).AddComponent<T>();

        var start = Panel<StartUI>("StartUI", true);
        var st = start.transform;
        start.startBtn = Btn(st, "StartBtn", start, "OnPlayBtnClick");
        start.luckBtn = Btn(st, "LuckBtn", start, "OnLuckBtnClick");
        start.dailyBtn = Btn(st, "DailyBtn", start, "OnDailyBtnClick");
        start.dailyRedPoint = Img(start.dailyBtn.transform, "RedPoint", false).gameObject;
        start.musicOnBtn = Btn(st, "MusicOnBtn", start, "OnMusicOnBtnClick");
        // Each music pair is built with On shown and Off hidden, and PauseUI does the same for
        // vibration.
        start.musicOffBtn = Btn(st, "MusicOffBtn", start, "OnMusicOffBtnClick", false);
        start.removeAdsBtn = Btn(st, "RemoveAdsBtn", start, "OnRemoveAdsBtnClick");
        start.MoreGameBtn = Btn(st, "MoreGameBtn", start, "OnMoreGameBtnClick");
        start.redPoint = Img(start.MoreGameBtn.transform, "RedPoint", false).gameObject;
        start.restoreBtn = Btn(st, "RestoreBtn", start, "OnRestoreBtnClick");
        // A button that isn't kept in a field is still wired, so it can still be tapped through
        // its handler name.
        Btn(st, "ShopBtn", start, "OnShopBtnClick");
        start.diamondLabel = Label(st, "DiamondLabel");

        var game = Panel<GameUI>("GameUI");
        var gt = game.transform;
        game.bestLabel = Label(gt, "BestLabel");
        game.bestScoreLabel = Label(gt, "BestScoreLabel");
        game.scoreLabel = Label(gt, "ScoreLabel");
        // Puts a Node on the score label's own object.
        game.scoreLabelNode = game.scoreLabel.gameObject.AddComponent<Node>();
        game.diamondLabel = Label(gt, "DiamondLabel");
        Btn(gt, "PauseBtn", game, "OnPauseBtnClick");
        Btn(gt, "ShopBtn", game, "OnShopBtnClick");
        game.speedUpBtn = Btn(gt, "SpeedUpBtn", game, "OnSpeedUpBtnClick");
        game.bombBtn = Btn(gt, "BombBtn", game, "OnBombBtnClick");
        game.videoAddBallBtn = Btn(gt, "VideoAddBallBtn", game, "OnVideoAddBallBtnClick");
        game.videoAddDiamondBtn = Btn(gt, "VideoAddDiamondBtn", game, "OnVideoAddDiamondBtnClick");
        game.removeAdsBtn = Btn(gt, "RemoveAdsBtn", game, "OnRemoveAdsBtnClick");
        // A hidden container. Its button, label and finger show only once it is activated, because
        // activeInHierarchy follows the parent.
        var clear = Go("VideoClear", gt, null, false);
        game.videoClearNode = clear.AddComponent<Node>();
        game.videoClearBtn = Btn(clear.transform, "VideoClearBtn", game, "OnVideoClearBtnClick");
        game.videoClearTimeLabel = Label(clear.transform, "VideoClearTimeLabel");
        game.VideoClearFingerNode = MakeNode<Node>("VideoClearFinger", clear.transform, false);
        // Built hidden by NodeBtn; its time label is a child of the button.
        game.haveTryBtnNode = NodeBtn(gt, "HaveTryBtn", game, "OnHaveTryBtnClick");
        game.haveTryBtnTimeLabel = Label(game.haveTryBtnNode.transform, "HaveTryTimeLabel");

        var pinUI = Panel<PinBallUI>("PinBallUI");
        pinUI.diamondLabel = Label(pinUI.transform, "DiamondLabel");
        pinUI.pannel = Go("Pannel", pinUI.transform).AddComponent<Node>();
        pinUI.freeBtn = NodeBtn(pinUI.transform, "FreeBtn", pinUI, "OnFreeBtnClick");
        Btn(pinUI.transform, "BackBtn", pinUI, "OnBackBtnClick");

        var over = Panel<OverUI>("OverUI");
        var ot = over.transform;
        over.bestLabel = Label(ot, "BestLabel");
        over.bestScoreLabel = Label(ot, "BestScoreLabel");
        over.scoreLable = Label(ot, "ScoreLabel");
        over.medalImg = Img(ot, "MedalImg");
        over.medalLabel = Label(ot, "MedalLabel");
        over.anim = Anim(over.medalImg.gameObject, "New bull", 0.5f);
        // Three medal tiers, at rates 50, 90 and 100, each with a sprite named for it; Host
        // reports the shown sprite by name.
        over.medalInfo = new[] { (50f, "medal_bronze"), (90f, "medal_silver"), (100f, "medal_gold") }
            .Select(m => new OverUI.MedalInfo { rate = m.Item1, img = Spr(m.Item2) }).ToArray();
        over.replayBtn = Btn(ot, "ReplayBtn", over, "OnRePlayBtnclick");
        over.mainmenuBtn = Btn(ot, "MainMenuBtn", over, "OnMainMenuBtnClick");
        // The task button calls OnDailyBtnClick.
        over.taskBtn = Btn(ot, "TaskBtn", over, "OnDailyBtnClick");
        over.dailyRedPoint = Img(over.taskBtn.transform, "RedPoint", false).gameObject;
        over.musicOnBtn = Btn(ot, "MusicOnBtn", over, "OnMusicOnBtnClick");
        over.musicOffBtn = Btn(ot, "MusicOffBtn", over, "OnMusicOffBtnClick", false);
        over.removeAdsBtn = Btn(ot, "RemoveAdsBtn", over, "OnRemoveAdsBtnClick");
        over.MoreGameBtn = Btn(ot, "MoreGameBtn", over, "OnMoreGameBtnClick");
        over.redPoint = Img(over.MoreGameBtn.transform, "RedPoint", false).gameObject;
        Btn(ot, "ShopBtn", over, "OnShopBtnClick");
        over.watchRewardBtnNode = NodeBtn(ot, "WatchRewardBtn", over, "OnWatchRewardBtnClick");
        over.giftBtnNode = NodeBtn(ot, "GiftBtn", over, "OnAppMarketBtnClick");

        var relive = Panel<ReliveUI>("ReliveUI");
        var rt = relive.transform;
        relive.bestLabel = Label(rt, "BestLabel");
        relive.bestScoreLabel = Label(rt, "BestScoreLabel");
        relive.scoreLable = Label(rt, "ScoreLabel");
        relive.reliveByAdsBtnNode = NodeBtn(rt, "ReliveByAdsBtn", relive, "OnReliveByAdsBtnClick");
        relive.relivebyDiamondBtnNode = NodeBtn(rt, "ReliveByDiamondBtn", relive, "OnReliveByDiamondBtnClick");
        var noThanks = Btn(rt, "NoThanksBtn", relive, "OnNothanksBtnClick");
        relive.noThanksLabel = Label(noThanks.transform, "NoThanksLabel");

        var pause = Panel<PauseUI>("PauseUI");
        var pt = pause.transform;
        pause.titleImage = Img(pt, "Title");
        pause.continueBtn = Btn(pt, "ContinueBtn", pause, "OnContinueBtnClick");
        pause.restartBtn = Btn(pt, "RestartBtn", pause, "OnRestartBtnClick");
        pause.mainmenuBtn = Btn(pt, "MainMenuBtn", pause, "OnMainMenuBtnClick");
        pause.musicOnBtn = Btn(pt, "MusicOnBtn", pause, "OnMusicOnBtnClick");
        pause.musicOffBtn = Btn(pt, "MusicOffBtn", pause, "OnMusicOffBtnClick", false);
        pause.vibratorOnBtn = Btn(pt, "VibratorOnBtn", pause, "OnVibratorOnBtnClick");
        pause.vibratorOffBtn = Btn(pt, "VibratorOffBtn", pause, "OnVibratorOffBtnClick", false);
        pause.removeAdsBtn = Btn(pt, "RemoveAdsBtn", pause, "OnRemoveAdsBtnClick");
        pause.MoreGameBtn = Btn(pt, "MoreGameBtn", pause, "OnMoreGameBtnClick");
        pause.redPoint = Img(pause.MoreGameBtn.transform, "RedPoint", false).gameObject;
        Btn(pt, "ShopBtn", pause, "OnShopBtnClick");
        pause.giftBtnNode = NodeBtn(pt, "GiftBtn", pause, "OnAppMarketBtnClick");

        var guard = Panel<GuardUI>("GuardUI");
        GameObject Guard(string name, string method)
        {
            var go = Go(name, guard.transform, null, false);
            Img(go.transform, "TipImg");
            Btn(go.transform, "Btn", guard, method);
            return go;
        }
        guard.guardSpeed = Guard("GuardSpeed", "OnSpeedBtnClick");
        guard.guardBomb = Guard("GuardBomb", "OnbombBtnClick");

        var shopUI = Panel<NewShopUI>("ShopUI");
        var sh = shopUI.transform;
        shopUI.titleImg = Img(sh, "Title");
        shopUI.diamondLabel = Label(sh, "DiamondLabel");
        Btn(sh, "BackBtn", shopUI, "OnBackBtnClick");
        shopUI.removeAdsBtn = Btn(sh, "RemoveAdsBtn", shopUI, "OnRemoveAdsBtnClick");
        shopUI.desImg = Img(sh, "NoAdsDesImg", false).gameObject;
        shopUI.watchVideoBtn = Btn(sh, "WatchVideoBtn", shopUI, "OnWatchRewardBtnClick");
        // The install-video button starts hidden, while the plain video button beside it starts
        // shown.
        shopUI.watchVideoInstallBtn = Btn(sh, "WatchVideoInstallBtn", shopUI, "OnWatchRewardInstallBtnClick", false);
        var initBall = Btn(sh, "BuyInitBallBtn", shopUI, "OnBuyInitBallBtnClick");
        // Kept as its Button component, unlike the other stored buttons, which are kept as
        // GameObjects.
        shopUI.BuyInitBallBtn = initBall.GetComponent<Button>();
        shopUI.buyInitBallNeedDiamondLabel = Label(Go("Price", initBall.transform).transform, "NeedDiamondLabel");
        // Five hidden images, InitBallFg1 to InitBallFg5, under the buy button.
        shopUI.buyInitBallFg = Enumerable.Range(1, 5).Select(i => Img(initBall.transform, "InitBallFg" + i, false).gameObject).ToArray();
        // One button per pack, in the order of shop.diamondPurchase, labelled like "150 diamonds
        // $0.99" in invariant culture so the decimal point is a dot. They get no handler; Host
        // pairs them with the packs by index.
        shopUI.diamondPurchase = shop.diamondPurchase.Select(d =>
        {
            var b = Btn(sh, "Diamonds" + d.value);
            Label(b.transform, "Label", d.value + " diamonds $" + d.price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            return b;
        }).ToArray();
        shopUI.scrollGrid = Grid(sh, 200, 3);
        // The shop cell template has no parent and no handler and becomes a prefab with four child
        // images. Host pairs the cells under scrollGrid with ball ids by position.
        var cell = Btn(null, "BallCell");
        foreach (string part in new[] { "DescribleImg", "BallUnlockImg", "BallLockedImg", "BallSelectImg" }) Img(cell.transform, part);
        shopUI.ballBuyPrefab = Prefab(cell);

        var payTip = Panel<PayTipUI>("PayTipUI");
        payTip.desLabel = Label(payTip.transform, "DesLabel");
        payTip.priceLabel = Label(payTip.transform, "PriceLabel");
        Btn(payTip.transform, "PayBtn", payTip, "OnPayBtnClick");
        Btn(payTip.transform, "CloseBtn", payTip, "OnCloseBtnClick");
        payTip.payTipAnimObj = Go("PayTipAnim", payTip.transform, null, false);
        payTip.animator = Anim(payTip.payTipAnimObj, "PayTip", 1f);
        // One hidden preview image per money ball, keyed by its id, for example Preview1101.
        payTip.animObj = shop.useMoneyBalls.Select(b => new PayTipUI.PayAnimObject
        {
            id = b.id, animObj = Img(payTip.payTipAnimObj.transform, "Preview" + b.id, false).gameObject
        }).ToArray();

        var daily = Panel<DailyTaskUI>("DailyTaskUI");
        daily.titleImg = Img(daily.transform, "Title");
        daily.scrollGrid = Grid(daily.transform, 100, 1);
        Btn(daily.transform, "CloseBtn", daily, "OnCloseBtnClick");
        // The daily task row is built hidden and becomes the pool prefab. Its GetBtn has no
        // handler and is reached as "daily:" plus the task id.
        var row = Go("DailyTaskNode", null, null, false).AddComponent<DailyTaskNode>();
        var rw = row.transform;
        row.bg01 = Img(rw, "Bg01").gameObject;
        row.bg02 = Img(rw, "Bg02").gameObject;
        row.decribeLabel = Label(rw, "DescribeLabel");
        row.processLabel = Label(rw, "ProcessLabel");
        row.rewardLable = Label(rw, "RewardLabel");
        row.slider = Img(rw, "Slider");
        row.getBtn = Btn(rw, "GetBtn").GetComponent<Button>();
        row.gotImg = Img(rw, "GotImg", false).gameObject;
        daily.ItemPool = MakePool("DailyTaskPool", row.gameObject);

        var market = Panel<MarketUI>("MarketUI");
        // The market panel starts with an empty product list.
        market.productBtn = new GameObject[0];
        Btn(market.transform, "CloseBtn", market, "OnClosedBtnClick");

        var tipUI = Panel<TipUI>("TipUI");
        tipUI.tipLabel = Label(tipUI.transform, "TipLabel");
        // The tip panel's close button calls UIManager.HideTipUI, not a method of TipUI.
        Btn(tipUI.transform, "CloseBtn", ui, "HideTipUI");

        // Assigned only after every panel exists. WaitUI is a bare hidden object with no script.
        ui.startUI = start.gameObject;
        ui.gameUI = game.gameObject;
        ui.pauseUI = pause.gameObject;
        ui.shopUI = shopUI.gameObject;
        ui.overUI = over.gameObject;
        ui.marketUI = market.gameObject;
        ui.waitUI = Go("WaitUI", canvas, null, false);
        ui.pinBallUI = pinUI.gameObject;
        ui.tipUI = tipUI.gameObject;
        ui.guardUI = guard.gameObject;
        ui.reliveUI = relive.gameObject;
        ui.DailyTaskUI = daily.gameObject;
        ui.guardUIScript = guard;
        ui.payTipUIScript = payTip;
    }
}
