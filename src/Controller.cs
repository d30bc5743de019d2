/*
 * Holds the game's tunable physics and layout values and the current Game_State, and steps the
 * managers through the ready, play, pause, game over, relive and pinball phases. One instance
 * survives scene loads, and other components read its fields through Controller.Instance. Each
 * phase method sets GameState, which raises GameStateChanged only on a real change, and adjusts
 * shared globals such as Time.timeScale, Time.fixedDeltaTime, ball bounciness and the shape time
 * scale. The camera helpers derive world bounds from the main orthographic camera.
 */
using System;
using DG.Tweening;
using UnityEngine;

public enum Game_State
{
    /// <summary>
    /// Values start at 1, so the enum's default of 0 matches no named state.
    /// </summary>
    GAME_ST_READY = 1,
    GAME_ST_PLAYING,
    GAME_ST_PAUSE,
    GAME_ST_OVER,
    GAME_ST_PINBALL,
}

/// <summary>
/// 游戏控制类
/// </summary>
public class Controller : MonoBehaviour
{
    [Header("balls velocity")]
    public float ballsVelocityMinX = 0;
    public float ballsVelocityMinY = 0;
    public float ballsVelocityMaxX = 0;
    public float ballsVelocityMaxY = 0;

    [Header("shape finish position Y")]
    public float finishPositionY = 0;

    [Header("balls collision shapes velocity")]
    public float ballsShapeCollisionVelocityX = 0;
    public float ballsShapeCollisionVelocityY = 0;

    [Header("balls start Impulse")]
    public float ballsStartImpulseX = 1000f;
    public float ballsStartImpulseY = 1000f;

    [Header("balls start position")]
    public float ballsStartPositionX = 0f;
    public float ballsStartPositionY = 506f;

    [Header("environment")]
    public Environment environment = null;

    [Header("pin ball")]
    public GameObject pinBall;

    [Header("Tips")]
    public Tip tip;

    [Header("ball material")]
    public PhysicsMaterial2D ballMaterial;

    // 大玩家二字
    [Header("great animation")]
    public GameObject greatAnim;
    [Header("Excellent animation")]
    public GameObject excellentAnim;

    // 游戏状态
    private Game_State gameState = Game_State.GAME_ST_READY;
    public Game_State GameState
    {
        get
        {
            return gameState;
        }
        private set
        {
            // Assigning the current state again raises nothing, so OnQuitPinBall's second READY
            // and OnPinBall's repeated PINBALL assignments notify only once.
            if (value != gameState)
            {
                Game_State previousState = gameState;
                gameState = value;
                Controller.GameStateChanged(previousState, gameState);
            }
        }
    }
    /// <summary>
    /// Starts with an empty handler so the event can be raised with no null check when nobody has
    /// subscribed.
    /// </summary>
    public static event Action<Game_State, Game_State> GameStateChanged = (previousState, currentState) => { };

    [Header("physics2D gravity")]
    public float gravity = -5000f;
    [Header("fixed delta time")]
    public float fixedDeltaTime = 0.008333334f; // 120hz

    /// <summary>
    /// 单例
    /// </summary>
    public static Controller Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        // A later duplicate destroys its own GameObject and leaves Instance pointing at the first
        // one, so only the first runs BallConfig's Init.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
            BallConfig.GetInstance().Init();
        }
    }

    /// <summary>
    /// 游戏准备
    /// </summary>
    public void OnGameReady()
    {
        if (ballMaterial)
        {
            // Normal play uses bounciness 0.8. OnPinBall lowers it to 0.35, and this call restores
            // it.
            ballMaterial.bounciness = 0.8f;
        }
        Time.timeScale = 1f;
        Time.fixedDeltaTime = fixedDeltaTime;

        // 准备管理器
        ShapeManager.Instance.OnGameReady();
        BallManager.Instance.OnGameReady();

        // 游戏状态
        GameState = Game_State.GAME_ST_READY;
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    public void OnGameStart()
    {
        GameState = Game_State.GAME_ST_PLAYING;
    }

    /// <summary>
    /// 游戏重新开始
    /// </summary>
    public void OnGameRestart()
    {
        // Both managers restart first, then the state becomes PLAYING, and
        // ShapeManager.OnGameStart runs last.
        ShapeManager.Instance.OnGameRestart();
        BallManager.Instance.OnGameRestart();

        // 玩游戏次数统计
        SDKManager.Instance.U2M_EventPlayCnt();

        GameState = Game_State.GAME_ST_PLAYING;

        ShapeManager.Instance.OnGameStart();
    }

    /// <summary>
    /// 游戏暂停
    /// </summary>
    public void OnGamePause()
    {
        // Pausing freezes shapes by setting their time scale to 0 after the banner is hidden.
        GameState = Game_State.GAME_ST_PAUSE;

        SDKManager.Instance.U2M_HideBannerAd();

        // 形状停止时间缩放
        ShapeManager.Instance.ChangeTimeScale(
            0f
        );

        SDKManager.Instance.U2M_ShowAdChaping("interstitial_pause_show", "interstitial_pause_show");
    }

    /// <summary>
    /// 游戏暂停继续
    /// </summary>
    public void OnGameResume()
    {
        // Shapes resume at the time scale BallManager gives for the equipped ball, not at any
        // value that was in effect before pausing.
        GameState = Game_State.GAME_ST_PLAYING;

        // 形状停止时间缩放
        ShapeManager.Instance.ChangeTimeScale(BallManager.Instance.GetBallTimeScale(StoreManager.Instance.UsedBallId));
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void OnGameOver()
    {
        // The method ends with Invoke by method name, so ShowInterstitialDelay runs 0.3 s later
        // and must keep exactly that name.
        GameState = Game_State.GAME_ST_OVER;

        // 形状停止时间缩放
        ShapeManager.Instance.ChangeTimeScale(1f);

        // 失败, 音效
        SoundManager.Instance.Play(SoundManager.Instance.overSound.clip, 1f, 1f);

        // The best score is saved only when ScoreManager reports a new best, and before
        // GameDataManager resets the per-round data.
        if (ScoreManager.Instance.HasNewBestScore)
        {
            ScoreManager.Instance.SaveBestScore();
        }

        // 重置每局数据
        GameDataManager.Instance.Reset();

        // 显示广告
        Invoke("ShowInterstitialDelay", 0.3f);
    }

    /// <summary>
    /// 游戏复活
    /// </summary>
    public void OnGameRelive()
    {
        // 减少复活次数
        --ScoreManager.Instance.RemainReliveCounter;

        // RemainReliveCounter drops by one before the managers relive, and play resumes with
        // ShapeManager.Create(0).
        ShapeManager.Instance.OnGameRelive();
        BallManager.Instance.OnGameRelive();

        GameState = Game_State.GAME_ST_PLAYING;

        ShapeManager.Instance.Create(0);
    }

    /// <summary>
    /// 彩票模式
    /// </summary>
    public void OnPinBall()
    {
        GameState = Game_State.GAME_ST_PINBALL;

        if (ballMaterial)
        {
            ballMaterial.bounciness = 0.35f;
        }

        // 显示PINBALL
        pinBall.SetActive(true);

        // With pinball balls left, controls are enabled, one ball is created and the count is
        // shown as "x" plus the counter, such as "x3". Otherwise the count text fades to 0. Both
        // paths refresh the pinball UI.
        if (PinBallManager.Instance.PinBallCounter > 0)
        {
            GameController.Instance.SetEnableController(true);
            BallManager.Instance.Create();

            BallManager.Instance.ballsText.SetText("x" + PinBallManager.Instance.PinBallCounter.ToString());
            BallManager.Instance.ballsText.Sequence(new Tween[]{
                BallManager.Instance.ballsText.Fade(0, 1)
            });

            // TIP
            if (tip)
            {
                // The state is PINBALL at this point, so ShowTip places the tip at (0, -400).
                ShowTip();
            }
        }
        else
        {
            BallManager.Instance.ballsText.Sequence(new Tween[]{
                BallManager.Instance.ballsText.Fade(0, 0)
            });
        }
        UIManager.Instance.UpdatePinBallUI();
    }

    /// <summary>
    /// 退出彩票模式
    /// </summary>
    public void OnQuitPinBall()
    {
        // OnGameReady below assigns READY again without a second event, and it resets bounciness
        // to 0.8.
        GameState = Game_State.GAME_ST_READY;

        // 隐藏PINBALL
        pinBall.SetActive(false);

        OnGameReady();

        // TIP
        HideTip();
    }

    private void Start()
    {
        // Keeps the screen awake, targets 60 frames per second, allows single touch only, sets
        // gravity to (0, gravity) and sets the physics step to fixedDeltaTime, which defaults to
        // 1/120 s.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        Physics2D.gravity = new Vector2(0f, gravity);
        Time.fixedDeltaTime = fixedDeltaTime;

        pinBall.SetActive(false);
    }

    /// <summary>
    /// 延迟显示广告
    /// </summary>
    public void ShowInterstitialDelay()
    {
        SDKManager.Instance.U2M_ShowAdChaping("interstitial_gameover_show", "interstitial_gameover");
    }

    /// <summary>
    /// 显示Tip
    /// </summary>
    public  void ShowTip()
    {
        if (tip)
        {
            tip.Create(true);

            // The tip sits at the centre during normal play and 400 units lower in any other
            // state.
            if (Instance.GameState == Game_State.GAME_ST_PLAYING)
            {
                tip.SetPosition(0, 0);
            }
            else {
                tip.SetPosition(0, -400);
            }
        }
    }

    /// <summary>
    /// 隐藏Tip
    /// </summary>
    public void HideTip()
    {
        if (tip)
        {
            tip.Destroy(true);
        }
    }

    // 获取相机边界最大点
    public virtual Vector2 GetBoundsMax()
    {
        return new Vector2(GetCameraBounds().max.x, GetCameraBounds().max.y);
    }
    // 获取相机边界最小点
    public virtual Vector2 GetBoundsMin()
    {
        return new Vector2(GetCameraBounds().min.x, GetCameraBounds().min.y);
    }
    // 获取相机边界
    public virtual Bounds GetCameraBounds()
    {
        // 视口宽高比
        float cameraAspect = (float)Screen.width / Screen.height;
        // 相机视口是经过摄像机中点的水平线, 镜头直径
        float cameraSize = Camera.main.orthographicSize * 2f;

        // The bounds are centred on the world origin, not on the camera position. Height is twice
        // orthographicSize and width is height times the screen aspect; size 640 on a 720x1280
        // screen gives 720 by 1280.
        Bounds cameraBounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(cameraSize * cameraAspect, cameraSize, 0f));
        return cameraBounds;
    }
    // 摄像机高度
    public virtual float GetHeight()
    {
        // max.y is half the height because the bounds are centred on the origin; GetWidth uses
        // max.x the same way.
        return GetCameraBounds().max.y * 2f;
    }
    // 获取鼠标位置
    public virtual Vector2 GetMousePosition()
    {
        // Returns the screen-space pixel position, with z dropped by the conversion to Vector2.
        return Input.mousePosition;
    }
    // 获取鼠标状态
    public virtual bool GetMouseState()
    {
        // True on every frame while the primary mouse button is held.
        return Input.GetMouseButton(0);
    }
    // 摄像机宽度
    public virtual float GetWidth()
    {
        return GetCameraBounds().max.x * 2f;
    }
}
