using UnityEngine;

// The player's balls: their pool, the count shown by the launch point and the balls in a shot.
public class BallManager : MonoBehaviour
{
    public static BallManager Instance { get; private set; }

    public Pool ballsPool;
    public ShapeText ballsText;

    // Balls that left without a hit, and bonus balls caught, this turn.
    [HideInInspector] public int free = 0;
    [HideInInspector] public int catchBonusBallCnt = 0;

    public int BallCounter { get; private set; }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        ResetCounter();
    }

    // Owned starting balls plus the chosen ball's own; an unfinished round keeps its saved count.
    void ResetCounter()
    {
        if (GameDataManager.Instance.paramaters.index > 1)
            BallCounter = GameDataManager.Instance.paramaters.ballCounter;
        else
            BallCounter = StoreManager.Instance.OwnInitBallCounter + BallConfig.GetInstance().GetBallConfigInfo(StoreManager.Instance.UsedBallId).initBallCnt;
    }

    // One ball resting at the launch point for the next shot; one already waiting is reused.
    public void Create()
    {
        // The opening row of a round: the starting balls bought or chosen since count from here.
        if (ShapeManager.Instance.index == 1) ResetCounter();
        if (ballsPool.Count() > 0) return;
        Node ball = ballsPool.Create();
        ball.SetScale(1);
        ball.SetGravityScale(0);
        ball.SetVelocity(0, 0);
    }

    public void OnBall(int n)
    {
        BallCounter += n;
    }

    public void VideoAddBall()
    {
        BallCounter++;
        ScoreManager.Instance.AddBallChance--;
        ballsText.SetText("x" + BallCounter);
    }

    public float GetBallTimeScale(int ballId)
    {
        return BallConfig.GetInstance().GetBallConfigInfo(ballId).speedFactor;
    }

    public void OnChangeBallSprite(int oldBallId, int newBallId)
    {
        Sprite sprite = ShopManager.Instance.GetBallSpriteById(newBallId);
        foreach (Node ball in ballsPool.GetElements())
        {
            if (ball.states.create) ball.ChangeSprite(sprite);
        }
    }

    public void OnGameReady()
    {
        ballsPool.Clear();
        free = 0;
        catchBonusBallCnt = 0;
        ResetCounter();
        ballsText.StopTweens();
        ballsText.SetFade(0);
    }

    public void OnGameRestart()
    {
        OnGameReady();
    }

    public void OnGameRelive()
    {
        ballsPool.Clear();
    }
}
