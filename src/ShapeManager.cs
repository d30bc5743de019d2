/*
 * Spawns and clears the rows of blocks, coins and bonus balls the ball game plays against, as a
 * scene-persistent singleton driven by Controller state changes. Create lays out new rows from
 * pooled nodes, using countdown fields to decide when a row gets a triangle, square, coin or bonus
 * ball. It then slides the shared environment node up and, when the slide ends, saves through
 * GameDataManager and re-enables control. LoadOldGame rebuilds the board from that save after
 * Reset(true) has restored the counters. DestroyLineShape and CheckShapeTopPositon inspect the
 * live circle, triangle and square nodes to remove the topmost ones or flag that blocks have
 * reached the finish height.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShapeManager : MonoBehaviour
{

    /// <summary>
    /// Kinds Create can put in a row; the switch at the end of its layout loop maps each placed
    /// kind to its pool.
    /// </summary>
    public enum Shape_Type
    {
        NONE,
        TRIANGLE,
        SQUARE,
        CIRCLE,
        COIN,
        BONUSBALL
    }


    [Header ("born setting")]
    public int minHorizontalCnt = 1;
    public int maxHorizontalCnt = 1;
    [Space]
    public int minVerticalCnt = 1;
    public int maxVerticalCnt = 3;
    [Space]
    public int shapeWidth = 142;
    public int shapeHeight = 142;
    [Space]
    public int triangleCounter = 3;
    public int squareCounter = 2;
    public int bonusCounter = 6;

    /// <summary>
    /// Row count for the opening layout, of which the third row is left empty.
    /// </summary>
    public int startHorizontalCnt = 3;


    [Header ("shape pools")]
    public Pool shapeCirclePool;
    public Pool shapeTrianglePool;
    public Pool shapeSquarePool;
    public Pool shapeCoinPool;
    public Pool shapeBonusBallPool;
    public Pool shapeTextPool;
    public Pool shapeDestroyPool01;
    public Pool shapeDestroyPool02;
    public Pool diamondAddPool;
    public Pool shapeDestroyEffect101;
    public Pool shapeDestroyEffect102;
    public Pool shapeDestroyEffect103;
    public Pool shapeDestroyEffect104;

    [Header("destroy line")]
    public Node destroyLine;

    [HideInInspector]
    public int index = 1;
    [Space]
    public int shapeSpaceX;
    public int shapeSpaceY;

    [HideInInspector]
    public bool moveOver = true;

    /// <summary>
    /// Starts at 0 so the very first row already gets a coin.
    /// </summary>
    public int coinsCounter = 0;

    [HideInInspector]
    public int BBC = 0;

    [HideInInspector]
    public bool hasShapeTop = false;

    public static ShapeManager Instance { get; private set; }


    /// <summary>
    /// Only the first instance becomes Instance and survives scene loads; any later copy destroys
    /// its whole GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    void OnEnable()
    {
        Controller.GameStateChanged += OnGameStateChanged;
    }

    void OnDisable()
    {
        Controller.GameStateChanged -= OnGameStateChanged;
    }

    /// <summary>
    /// Only two transitions matter: ready to playing builds or restores the board, and over back to
    /// ready clears it.
    /// </summary>
    public void OnGameStateChanged(Game_State oldState, Game_State newState)
    {
        if (oldState == Game_State.GAME_ST_READY && newState == Game_State.GAME_ST_PLAYING)
        {
            OnGameStart();
        }
        else if (oldState == Game_State.GAME_ST_OVER && newState == Game_State.GAME_ST_READY)
        {
            OnGameOver();
        }
    }


    // Use this for initialization
    void Start()
    {
        index = 1;
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void OnGameReady()
    {
        Reset();
    }

    public void OnGameStart()
    {
        // A saved index above 1 marks a game in progress; Reset(true) must run first so counters,
        // environment and score are restored before nodes are recreated.
        if (GameDataManager.Instance.paramaters.index > 1) // read data from save file
        {
            Reset(true);
            LoadOldGame();
        }
        else
        {
            Create();
        }
    }

    public void OnGameRestart()
    {
        GameDataManager.Instance.Reset();
        Reset();
    }

    public void OnGameOver()
    {
        Reset();
    }

    public void OnGameRelive()
    {
        ClearAllShapes();
    }

    /// <summary>
    /// Rebuilds the board from saved data instead of generating rows, setting up time scale, balls
    /// and UI the same way Create does.
    /// </summary>
    public void LoadOldGame()
    {
        if (Controller.Instance.GameState != Game_State.GAME_ST_PLAYING) return;

        ChangeTimeScale(BallManager.Instance.GetBallTimeScale(StoreManager.Instance.UsedBallId));

        BallManager.Instance.free = 0;
        UIManager.Instance.speedUpBtnTime = -1;
        UIManager.Instance.isCanUseItem = false;

        GameController.Instance.SetEnableController(true);

        // Called once per saved node with its element description and list position; the save-name
        // pattern formatted with that position, plus x, y or value, gives the PlayerPrefs keys.
        GameDataManager.Instance.Read((GameDataManager.Element element, int index) =>
        {
            Shape shape = (Shape)element.elements.Create();
            shape.SetPositionX(PlayerPrefs.GetInt(string.Format(element.saveName, index) + "x"));
            shape.SetPositionY(PlayerPrefs.GetInt(string.Format(element.saveName, index) + "y"));
            shape.SetValue(PlayerPrefs.GetInt(string.Format(element.saveName, index) + "value"));
            shape.UpdateState();
        });

        BallManager.Instance.Create();

        BallManager.Instance.ballsText.SetText("x" + BallManager.Instance.BallCounter);
        BallManager.Instance.ballsText.Sequence(BallManager.Instance.ballsText.Fade(0, 1));


        Controller.Instance.HideTip();

        SoundManager.Instance.Play(SoundManager.Instance.startSound.clip, 1, 1);

        CheckShapeTopPositon();
        // Loading involves no slide, so moveOver is set at once.
        moveOver = true;
    }



    public void Create(double delay = 0)
    {

        if (Controller.Instance.GameState != Game_State.GAME_ST_PLAYING) return;

        // Stays false until the environment slide's finish callback below.
        moveOver = false;

        ChangeTimeScale(BallManager.Instance.GetBallTimeScale(StoreManager.Instance.UsedBallId));

        BallManager.Instance.free = 0;
        UIManager.Instance.speedUpBtnTime = -1;
        UIManager.Instance.isCanUseItem = false;

        // Row pitch: block height plus vertical gap, e.g. 142 + 20 = 162.
        int h = shapeSpaceY + shapeHeight;

        // The first call always uses startHorizontalCnt; later calls draw between the min and max
        // fields.
        int horizontalCnt = index == 1 ? startHorizontalCnt : Math.Random(minHorizontalCnt, maxHorizontalCnt);

        for (int j = 0; j < horizontalCnt; j++)
        {

            // On the first call the row at j == 2 is skipped, so the environment still moves three
            // rows while only two are filled.
            if (index == 1 && j == 2) continue;

            List<Shape_Type> shape_list = new List<Shape_Type>();

            // Each counter drops once per row and the row gets that kind when it reaches 0 or
            // below. From the fresh defaults triangle 3, square 2, coins 0, bonus 6, row one sees
            // 2, 1, -1, 5 and gets only a coin (coins reloads to 10); row two sees 1, 0, 9, 4 and
            // gets a square.
            triangleCounter--;
            squareCounter--;
            coinsCounter--;
            bonusCounter--;

            int triangle_cnt = triangleCounter > 0 ? 0 : 1;
            int square_cnt = squareCounter > 0 ? 0 : 1;
            int coins_cnt = coinsCounter > 0 ? 0 : 1;
            int bonus_cnt = bonusCounter > 0 ? 0 : 1;


            if (squareCounter <= 0) squareCounter = 2;
            if (triangleCounter <= 0) triangleCounter = 3;
            if (coinsCounter <= 0) coinsCounter = 10;
            // The first bonus reload sets a 6-row gap, every later one 12.
            if (bonusCounter <= 0)
            {
                BBC++;
                if (BBC < 2) bonusCounter = 6;
                else bonusCounter = 12;
            }

            // A triangle or square row pushes both countdowns further out: in row two above,
            // square reloads to 2, then both gain 3 and 2, leaving triangle 4 and square 4.
            if (triangle_cnt > 0)
            {
                triangleCounter += 3;
                squareCounter += 2;
            }
            if (square_cnt > 0)
            {
                triangleCounter += 3;
                squareCounter += 2;
            }

            // A bonus-ball row holds no triangle, square or coin, although the countdowns above
            // were already updated.
            if (bonus_cnt > 0)
            {
                triangle_cnt = 0;
                square_cnt = 0;
                coins_cnt = 0;
            }


            // Every row also gets a random number of circles.
            int circle_cnt = Math.Random(minVerticalCnt, maxVerticalCnt);

            for (int i = 0; i < bonus_cnt; i++) shape_list.Add(Shape_Type.BONUSBALL);
            for (int i = 0; i < coins_cnt; i++) shape_list.Add(Shape_Type.COIN);

            for (int i = 0; i < triangle_cnt; i++) shape_list.Add(Shape_Type.TRIANGLE);
            for (int i = 0; i < square_cnt; i++) shape_list.Add(Shape_Type.SQUARE);
            for (int i = 0; i < circle_cnt; i++) shape_list.Add(Shape_Type.CIRCLE);

            foreach (Shape_Type shape_type in shape_list)
            {
                float x = 0;
                // Row j sits h * (j + 0.5) below the base line; subtracting the environment's
                // current Y moves new rows down by as much as earlier calls moved the environment
                // up.
                float y = -(Controller.Instance.GetHeight() / 2 - 225) - Controller.Instance.environment.GetPositionY() - h * (j + 0.5f);
                bool spacing_judge = false;
                // Up to 10 random x values are tried; if all overlap a live node, this item is not
                // placed and the row has fewer items.
                int loop_cnt = 10;
                while (spacing_judge == false && loop_cnt > 0)
                {
                    loop_cnt--;

                    if (shape_type != Shape_Type.COIN)
                        x = Math.Random(Controller.Instance.GetBoundsMin().x + shapeWidth / 2 + shapeSpaceX / 2, Controller.Instance.GetBoundsMax().x - shapeWidth / 2 - shapeSpaceX / 2);
                    else
                    {
                        // Coins stay out of the middle: half the time x lies between the left
                        // bound and -100, otherwise between 100 and the right bound.
                        if (Math.Probably(50)) x = Math.Random(Controller.Instance.GetBoundsMin().x + shapeWidth / 2 + shapeSpaceX / 2, -100);
                        else x = Math.Random(100, Controller.Instance.GetBoundsMax().x - shapeWidth / 2 - shapeSpaceX / 2);
                    }

                    spacing_judge = true;

                    foreach (Pool pool in GetShapePools())
                    {
                        foreach (Node shape in pool.GetElements())
                        {
                            if (shape.states.create)
                            {
                                // Rejects x when a live node lies within half a height plus half a
                                // gap vertically and within a full width plus gap horizontally.
                                if (y < shape.GetPositionY() + shapeHeight / 2 + shapeSpaceY / 2 &&
                                    y > shape.GetPositionY() - shapeHeight / 2 - shapeSpaceY / 2 &&
                                    x > shape.GetPositionX() - shapeWidth - shapeSpaceX &&
                                    x < shape.GetPositionX() + shapeWidth + shapeSpaceX)
                                {
                                    spacing_judge = false;
                                }

                                // Also rejects when a live node lies within half a width plus half
                                // a gap horizontally and two heights vertically, keeping items out
                                // of the same column in nearby rows.
                                if (x > shape.GetPositionX() - shapeWidth / 2 - shapeSpaceX / 2 &&
                                    x < shape.GetPositionX() + shapeWidth / 2 + shapeSpaceX / 2 &&
                                    y < shape.GetPositionY() + shapeHeight * 2 &&
                                    y > shape.GetPositionY() - shapeHeight * 2)
                                {
                                    spacing_judge = false;
                                }
                            }
                        }
                    }
                }

                if (spacing_judge)
                {
                    switch (shape_type)
                    {
                        case Shape_Type.BONUSBALL:
                            shapeBonusBallPool.Create().SetPosition(x, y);
                            break;
                        case Shape_Type.TRIANGLE:
                            shapeTrianglePool.Create().SetPosition(x, y);
                            break;
                        case Shape_Type.SQUARE:
                            shapeSquarePool.Create().SetPosition(x, y);
                            break;
                        case Shape_Type.CIRCLE:
                            shapeCirclePool.Create().SetPosition(x, y);
                            break;
                        case Shape_Type.COIN:
                            shapeCoinPool.Create().SetPosition(x, y);
                            break;
                    }
                }
            }
        }



        // The environment rises h per row over 0.2 seconds per row after the optional delay; two
        // rows with a pitch of 162 move 324 units in 0.4 seconds.
        Controller.Instance.environment.Sequence(
            Controller.Instance.environment.Delay(delay),
            Controller.Instance.environment.MoveBy(0.2 * horizontalCnt, 0, h * horizontalCnt, 0)
                .SetEase(Ease.OutSine),
            Controller.Instance.environment.Finish(() =>
            {
                // If the game left the playing state during the slide, nothing is saved or
                // re-enabled.
                if (Controller.Instance.GameState != Game_State.GAME_ST_PLAYING) return;

                GameDataManager.Instance.write();

                GameController.Instance.SetEnableController(true);

                // True on the opening call, where the count is startHorizontalCnt.
                if (horizontalCnt == startHorizontalCnt)
                {
                    Controller.Instance.ShowTip();
                    SoundManager.Instance.Play(SoundManager.Instance.startSound.clip, 1, 1);

                    UIManager.Instance.GameUIShowHaveTry();
                }

                moveOver = true;
                CheckShapeTopPositon();
            })
        );


        // Balls are spawned at once while the slide is still running.
        BallManager.Instance.Create();

        BallManager.Instance.ballsText.SetText("x" + BallManager.Instance.BallCounter);
        BallManager.Instance.ballsText.Sequence(BallManager.Instance.ballsText.Fade(0, 1));

        // Advancing index raises ShapeValue and ShapeValueEx for what follows.
        index++;
    }


    /// <summary>
    /// Sets hasShapeTop when any live circle, triangle or square has a world Y above
    /// finishPositionY minus 172 (142 plus 30); coins and bonus balls are ignored. A hit also
    /// clears UIManager's isGameUIVideoClearTimeOut and ends the scan.
    /// </summary>
    public void CheckShapeTopPositon()
    {
        Pool[] pools = new Pool[] { shapeCirclePool, shapeTrianglePool, shapeSquarePool };
        float lastTopPositionY = -Screen.height;

        for (int i = 0; i < pools.Length; i++)
        {
            foreach (Node shape in pools[i].GetElements())
            {
                if (shape.states.create)
                {
                    if (shape.transform.position.y > Controller.Instance.finishPositionY - 142f - 30f)
                    {
                        hasShapeTop = true;
                        UIManager.Instance.isGameUIVideoClearTimeOut = false;
                        return;
                    }
                }
            }
        }
        hasShapeTop = false;
    }

    /// <summary>
    /// Puts counters, environment and score into either the saved state (isOld) or a fresh state,
    /// then empties the block, text and destroy pools. The fresh values equal the field defaults,
    /// so a new game's first Create follows the trace given there.
    /// </summary>
    public void Reset(bool isOld = false)
    {
        if (isOld)
        {
            index = GameDataManager.Instance.paramaters.index;
            coinsCounter = GameDataManager.Instance.paramaters.coinsCounter;
            squareCounter = GameDataManager.Instance.paramaters.squareCounter;
            triangleCounter = GameDataManager.Instance.paramaters.TriangleCounter;
            bonusCounter = GameDataManager.Instance.paramaters.bonusCounter;
            BBC = GameDataManager.Instance.paramaters.BBC;


            Controller.Instance.environment.StopTweens();
            Controller.Instance.environment.SetPosition(0, GameDataManager.Instance.paramaters.envPositionY, -10);

            ScoreManager.Instance.SetScore(GameDataManager.Instance.paramaters.score);
            ScoreManager.Instance.RemainReliveCounter = GameDataManager.Instance.paramaters.reliveCounter;
            ScoreManager.Instance.AddBallChance = GameDataManager.Instance.paramaters.addBallChance;
        }
        else
        {
            index = 1;
            coinsCounter = 0;
            squareCounter = 2;
            triangleCounter = 3;
            bonusCounter = 6;
            BBC = 0;

            Controller.Instance.environment.StopTweens();
            Controller.Instance.environment.SetPosition(0, 0);

            ScoreManager.Instance.Reset();
        }

        shapeCirclePool.Clear();
        shapeTrianglePool.Clear();
        shapeSquarePool.Clear();
        shapeCoinPool.Clear();
        shapeBonusBallPool.Clear();
        shapeTextPool.Clear();
        shapeDestroyPool01.Clear();
        shapeDestroyPool02.Clear();


        shapeDestroyEffect101.Clear();
        shapeDestroyEffect102.Clear();
        shapeDestroyEffect103.Clear();
        shapeDestroyEffect104.Clear();


        // Control comes back through Create's finish callback or LoadOldGame.
        GameController.Instance.SetEnableController(false);
    }


    /// <summary>
    /// Picks the effect pool from the equipped ball's destroyEffect id 102, 103 or 104, any other
    /// id using 101, and returns the node to its pool 1.5 seconds later.
    /// </summary>
    public void ShowDestroy(Vector2 position)
    {
        Node effect;
        //判断是否构建效果
        BallConfig.BallConfigInfo info = BallConfig.GetInstance().GetBallConfigInfo(StoreManager.Instance.UsedBallId);
        switch (info.destroyEffect)
        {
            case 102:
                effect = shapeDestroyEffect102.Create();
                break;
            case 103:
                effect = shapeDestroyEffect103.Create();
                break;
            case 104:
                effect = shapeDestroyEffect104.Create();
                break;
            default:
                effect = shapeDestroyEffect101.Create();
                break;
        }


        if (effect)
        {
            effect.SetPosition(position.x, position.y);

            effect.Sequence(
                effect.Delay(1.5f),
                effect.Finish(() =>
                {
                    effect.Destroy(true);
                })
            );
        }
    }


    /// <summary>
    /// Shows a diamond popup 50 units above the point at z -99, fully opaque, then fades it out
    /// over 0.5 seconds after a 0.1 second pause and returns it to its pool.
    /// </summary>
    public void ShowDiamondAdd(Vector2 position)
    {

        Node addNode = diamondAddPool.Create();
        addNode.SetPosition(position.x, position.y + 50, -99);
        addNode.SetFade(1);
        addNode.Sequence(
            addNode.Delay(0.1),
            addNode.Fade(0.5, 0),
            addNode.Finish(() =>
            {
                addNode.Destroy(true);
            })
        );
    }

    /// <summary>
    /// Counts live circles, triangles and squares only, so a board holding just coins or bonus
    /// balls counts as empty.
    /// </summary>
    public int GetShapesCount()
    {
        int cnt = 0;
        Pool[] pools = new Pool[] { shapeCirclePool, shapeTrianglePool, shapeSquarePool };

        for (int i = 0; i < pools.Length; i++)
        {
            foreach (Node shape in pools[i].GetElements())
            {
                if (shape.states.create)
                {
                    cnt++;
                }
            }
        }

        return cnt;
    }



    /// <summary>
    /// The first pass lowers a running threshold to half a block below each block found above it.
    /// Blocks at Y 500 then 300 with height 142: 500 sets 429 and 300 leaves it. The second pass
    /// then returns every block at or above 429.
    /// </summary>
    List<Node> GetTopLineShapes()
    {
        List<Node> top_line_shapes = new List<Node>();

        Pool[] pools = new Pool[] { shapeCirclePool, shapeTrianglePool, shapeSquarePool };

        float y = -Screen.height;
        for (int i = 0; i < pools.Length; i++)
        {
            foreach (Node shape in pools[i].GetElements())
            {
                if (shape.states.create)
                {
                    if (shape.transform.position.y > y)
                    {
                        y = shape.transform.position.y - shapeHeight * 0.5f;
                    }
                }
            }
        }

        for (int i = 0; i < pools.Length; i++)
        {
            foreach (Node shape in pools[i].GetElements())
            {
                if (shape.states.create)
                {
                    if (shape.transform.position.y >= y)
                    {
                        top_line_shapes.Add(shape);
                    }
                }
            }
        }

        return top_line_shapes;
    }

    /// <summary>
    /// Removes the blocks from GetTopLineShapes one at a time, 0.2 seconds apart, by looping
    /// destroyLine's delay-then-callback sequence once per block; the callback captures n and count
    /// and advances them on each pass. Player control stays off during the run.
    /// </summary>
    public void DestroyLineShape()
    {
        GameController.Instance.SetEnableController(false);

        List<Node> tmpList = GetTopLineShapes();
        int n = 0;
        int count = tmpList.Count;

        if (count > 0)
        {
            destroyLine.Sequence(
                destroyLine.Delay(0.2),
                destroyLine.Finish(() =>
                {
                    tmpList[n].Destroy(true);

                    ShowDestroy(tmpList[n].transform.position);

                    SoundManager.Instance.Play(SoundManager.Instance.hitShapeSound.clip, 1, 1);
                    SDKManager.Instance.U2M_Vibrator((int)SDKManager.VibratorType.VIBRATOR_NORMAL_TIME);
                    n++;
                    // Each removed block adds one point.
                    ScoreManager.Instance.AddScore(1);

                    // After the last block, an empty board gets new rows half a second later;
                    // otherwise control returns and the board is saved and rechecked.
                    if (--count <= 0)
                    {
                        if (GetShapesCount() == 0)
                        {
                            Create(0.5f);
                        }
                        else
                        {
                            GameController.Instance.SetEnableController(true);
                            GameDataManager.Instance.write();
                            CheckShapeTopPositon();
                        }
                    }
                }),
                destroyLine.Loops(tmpList.Count)
            );
        }
    }


    /// <summary>
    /// 视频清理底部顶点处数个
    /// </summary>
    public void VideoClearLine()
    {
        // Clearing only runs during play.
        if (Controller.Instance.GameState != Game_State.GAME_ST_PLAYING) return;

        DestroyLineShape();
    }

    /// <summary>
    /// Used on relive: removes blocks, coins, bonus balls and texts but keeps counters, index and
    /// environment position, so the row schedule carries on.
    /// </summary>
    public void ClearAllShapes()
    {
        shapeCirclePool.Clear();
        shapeTrianglePool.Clear();
        shapeSquarePool.Clear();
        shapeBonusBallPool.Clear();
        shapeCoinPool.Clear();
        shapeTextPool.Clear();
    }


    /// <summary>
    /// The pools Create checks for spacing; unlike GetShapesCount these include coins and bonus
    /// balls.
    /// </summary>
    public Pool[] GetShapePools()
    {
        return new Pool[]
        {
            shapeCirclePool,
            shapeTrianglePool,
            shapeSquarePool,
            shapeCoinPool,
            shapeBonusBallPool,
        };
    }

    /// <summary>
    /// 获取方块的值
    /// </summary>
    /// <returns></returns>
    public int ShapeValue()
    {
        // Value grows by one every three calls: index 1 or 2 gives 1, index 3 gives 2, index 9
        // gives 4.
        return 1 + (index / 3);
    }

    public int ShapeValueEx()
    {
        // Index 10 gives 3 + 3 + 1 = 7.
        return 3 + (index / 3) + (index / 10);
    }

    /// <summary>
    /// The fixed step is divided by the scale, so a base step of 0.02 at scale 2 becomes 0.01; at
    /// scale 0 the step is left as it was, avoiding a division by zero.
    /// </summary>
    public void ChangeTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
        if (Time.timeScale != 0)
        {
            Time.fixedDeltaTime = Controller.Instance.fixedDeltaTime / Time.timeScale;
        }
    }

}
