/*
 * Controls the game's UI panels from one instance that survives scene loads, switching them on and
 * off as Controller reports game-state changes. Reset runs from Start, leaves only the start panel
 * visible and caches the GameUI script that the GameUI* helpers use. Other code calls the
 * Show/Hide methods directly. Some of these also touch ads, time scale, diamonds and
 * StoreManager's guard flags.
 */
using UnityEngine;
public class UIManager : MonoBehaviour {
	// Singlenton instance object
	public static UIManager Instance { get; private set; }

    [Header("ui component")]
    public GameObject startUI;
    public GameObject gameUI;
    public GameObject pauseUI;
    public GameObject shopUI;
	public GameObject overUI;
	public GameObject marketUI;
	public GameObject waitUI;
	public GameObject pinBallUI;
	public GameObject tipUI;
    public GameObject guardUI;
    public GameObject reliveUI;
    public GameObject DailyTaskUI;

    public GuardUI guardUIScript;

    public PayTipUI payTipUIScript;

    /// <summary>
    /// ShowTipUI stores the text here before activating tipUI, so the text is already set when the
    /// panel becomes active.
    /// </summary>
    [HideInInspector]
	public string tipString = string.Empty;

    [HideInInspector]
    public long speedUpBtnTime = 0;

    [HideInInspector]
    public bool isCanUseItem = false;

    [HideInInspector]
    public bool isGameUIVideoClearTimeOut = true;

    /// <summary>
    /// This is null until Reset runs, and the GameUI* helpers check it before use.
    /// </summary>
    private GameUI gameUIScript;

    /// <summary>
    /// A duplicate destroys itself and returns before Instance is touched.
    /// </summary>
    void Awake(){
    	if(Instance != null){
    		Destroy(gameObject);
    		return;
    	}
    	Instance = this;
    	DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable stops Controller from calling into a
    /// disabled or destroyed manager.
    /// </summary>
    void OnEnable(){
        Controller.GameStateChanged += OnGameStateChanged;
    }

    void OnDisable(){
        Controller.GameStateChanged -= OnGameStateChanged;
    }

	/// <summary>
	/// Reset leaves DailyTaskUI as it is in the scene.
	/// </summary>
	void Start () {
        SDKManager.Instance.U2M_GetDuGameCount();

        Reset();
    }

	void Update () {
		
	}

    public void PlayBtnClickSound()
    {
        SoundManager.Instance.Play(SoundManager.Instance.btnClickSound.clip, 1f, 1f);
    }

    public void PlaySelectBallSound()
    {
        SoundManager.Instance.Play(SoundManager.Instance.selectBallSound.clip, 1f, 1f);
    }

    public void Reset(){
        startUI.SetActive(true);
        gameUI.SetActive(false);
        pauseUI.SetActive(false);
        shopUI.SetActive(false);
		marketUI.SetActive (false);
        overUI.SetActive(false);
		waitUI.SetActive (false);
		pinBallUI.SetActive (false);
		tipUI.SetActive (false);
        guardUI.SetActive(false);
        reliveUI.SetActive(false);

        gameUIScript = gameUI.GetComponent<GameUI>();
    }

    /// <summary>
    /// Only the listed (old, new) pairs change panels. Any other transition leaves them as they
    /// are.
    /// </summary>
    public void OnGameStateChanged(Game_State oldState, Game_State newState)
    {
        //开始游戏,把开始面板隐藏,展示游戏中面板
        if (oldState == Game_State.GAME_ST_READY && newState == Game_State.GAME_ST_PLAYING)
        {
            startUI.SetActive(false);

            gameUI.SetActive(true);
        }
        //展示暂停面板
        else if (oldState == Game_State.GAME_ST_PLAYING && newState == Game_State.GAME_ST_PAUSE)
        {
            pauseUI.SetActive(true);
        }
        //取消暂停,关闭暂停面板
        else if(oldState == Game_State.GAME_ST_PAUSE && newState == Game_State.GAME_ST_PLAYING)
        {
            pauseUI.SetActive(false);
        }
        //游戏结束
        else if(oldState == Game_State.GAME_ST_PLAYING && newState == Game_State.GAME_ST_OVER)
        {
            // Relive is offered while 2 relives remain, or with 1 left if there are at least 100
            // diamonds. For example, 1 left and 80 diamonds shows the over panel instead.
            if (ScoreManager.Instance.RemainReliveCounter == 2)
            {
                ShowReliveUI();
                gameUI.SetActive(false);
            }
            else if (ScoreManager.Instance.RemainReliveCounter == 1)
            {
                if (DiamondManager.Instance.DiamondAmont >= 100)
                {
                    ShowReliveUI();
                    gameUI.SetActive(false);
                }
                else
                {
                    overUI.SetActive(true);
                    gameUI.SetActive(false);
                }
            }
            else
            {
                overUI.SetActive(true);
                gameUI.SetActive(false);
            }
        }
        //游戏结束退出,展示开始面板
        else if(oldState == Game_State.GAME_ST_OVER && newState == Game_State.GAME_ST_READY)
        {
            // Leaving the over panel returns to the start panel.
            startUI.SetActive(true);

            overUI.SetActive(false);
        }
		else if (oldState == Game_State.GAME_ST_READY && newState == Game_State.GAME_ST_PINBALL)
		{
			// The pinball panel replaces the start panel, and the start panel comes back on return
			// to READY.
			pinBallUI.SetActive (true);
			startUI.SetActive (false);
		}
		else if (oldState == Game_State.GAME_ST_PINBALL && newState == Game_State.GAME_ST_READY) {
			startUI.SetActive (true);
			pinBallUI.SetActive (false);
		}
        else if(oldState == Game_State.GAME_ST_PAUSE && newState == Game_State.GAME_ST_PLAYING)
        {
            gameUI.SetActive(true);

            pauseUI.SetActive(false);
        }
        else if(oldState == Game_State.GAME_ST_PAUSE && newState == Game_State.GAME_ST_READY)
        {
            // Quitting from pause goes straight back to the start panel and closes both game
            // panels.
            startUI.SetActive(true);

            gameUI.SetActive(false);

            pauseUI.SetActive(false);
        }
        else if(oldState == Game_State.GAME_ST_OVER && newState == Game_State.GAME_ST_PLAYING)
        {
            // Going from OVER back to PLAYING means a relive was taken, so the relive and over
            // panels close and the game panel returns.
            gameUI.SetActive(true);

            HideReliveUI();

            overUI.SetActive(false);
        }
    }

	public void ShowShopUI(){
        //当前处于暂停游戏状态
        if(Controller.Instance.GameState == Game_State.GAME_ST_PAUSE || Controller.Instance.GameState == Game_State.GAME_ST_PLAYING)
        {
            // While a round is paused or running, opening the shop hides the banner ad and sets
            // time scale 1. HideShopUI undoes both and restores the used ball's time scale.
            SDKManager.Instance.U2M_HideBannerAd();
            ShapeManager.Instance.ChangeTimeScale(1);
        }
		shopUI.SetActive(true);
	}

    public void updateShopUI()
    {
        // Does nothing while the shop panel is inactive.
        if (shopUI.activeSelf) {
           shopUI.GetComponent<NewShopUI>().updateMoneyBall();
        }
    }

    public void HideShopUI(){
        //当前处于暂停游戏状态
        if (Controller.Instance.GameState == Game_State.GAME_ST_PAUSE || Controller.Instance.GameState == Game_State.GAME_ST_PLAYING)
        {
            SDKManager.Instance.U2M_ShowBannerAd();
            // The restored scale comes from the current ball, which may have changed in the shop.
            ShapeManager.Instance.ChangeTimeScale(BallManager.Instance.GetBallTimeScale(StoreManager.Instance.UsedBallId));
        }

        shopUI.SetActive(false);
    }

	public void ShowMarketUI(){
		marketUI.SetActive(true);
	}

	public void HideMarketUI(){
		marketUI.SetActive(false);
	}

	public void ShowWaitUI(){
    }

	public void HideWaitUI(){
    }

	public void UpdatePinBallUI(){
		if (pinBallUI.activeSelf) {
			pinBallUI.GetComponent<PinBallUI> ().Show ();
		}
	}

	public void ShowTipUI(string str){
        tipString = str;

        tipUI.SetActive (true);
	}

	public void HideTipUI(){
		tipUI.SetActive(false);
	}

    public void ShowGuardUI(int flag)
    {
        // Without guardUIScript no reward is given either, because the flags are set only
        // alongside Show.
        if (null == guardUIScript)
        {
            return;
        }

        //当前封存球状态
		if (flag == 1 && BallManager.Instance.GetBallTimeScale(StoreManager.Instance.UsedBallId) == 1f)
        {
            // The speed reward needs a ball with time scale 1, the bomb reward already granted and
            // the speed reward not yet granted. It gives 5 diamonds once.
            if (StoreManager.Instance.GuardStateSpeed == 0 && StoreManager.Instance.GuardStateBomb != 0)
            {
                DiamondManager.Instance.AddDiamond(5);

                StoreManager.Instance.ChangeGuardStateSpeed();

                guardUIScript.Show(flag);
            }
        }
        else if (flag == 2)
        {
            // The bomb reward gives 50 diamonds once, and ChangeGuardStateBomb saves the flag so
            // later calls skip it.
            if (StoreManager.Instance.GuardStateBomb == 0)
            {
                DiamondManager.Instance.AddDiamond(50);

                StoreManager.Instance.ChangeGuardStateBomb();

                guardUIScript.Show(flag);
            }
        }
    }

    /// <summary>
    /// Hides the panel object directly rather than going through guardUIScript.
    /// </summary>
    public void HideGuardUI()
    {
        guardUI.SetActive(false);
    }

    public void ShowReliveUI()
    {
        if (reliveUI)
        {
            reliveUI.SetActive(true);
        }
    }

    public void HideReliveUI()
    {
        if (reliveUI)
        {
            reliveUI.SetActive(false);
        }
    }

    public void EnterOverUI()
    {
        if (overUI)
        {
            // The relive panel is closed first so it does not stay on top of the results.
            HideReliveUI();

            overUI.SetActive(true);
        }
    }

    public void GameUIAddScoreAnimate()
    {
        // Each GameUI helper does nothing unless the game panel is active and its script was
        // cached.
        if (gameUI.activeSelf && gameUIScript)
        {
            gameUIScript.addScoreAnimate();
        }
    }

    public void GameUIShowHaveTry()
    {
        if (gameUI.activeSelf && gameUIScript)
        {
            gameUIScript.ShowHaveTryBtn();
        }
    }

    public void GameUIUpdateSpeedBtn()
    {
        if (gameUI.activeSelf && gameUIScript)
        {
            gameUIScript.HideSpeedUpBtn();
        }
    }

    public void ShowDailyTaskUI()
    {
        if (DailyTaskUI)
        {
            DailyTaskUI.SetActive(true);
        }
    }

    /// <summary>
    /// After closing, the red point is refreshed on whichever of the start or over panels is
    /// active.
    /// </summary>
    public void HideDailyTaskUI()
    {
        if (DailyTaskUI)
        {
            DailyTaskUI.SetActive(false);
        }

        //刷新红点
        UIManager.Instance.RefreshDailyRedPoint();
    }

    /// <summary>
    /// Checks both panels, so if both are active both refresh.
    /// </summary>
    public void RefreshDailyRedPoint()
    {
        if (startUI.activeSelf)
        {
            startUI.GetComponent<StartUI>().RefreshDailyRedPoint();
        }

        if (overUI.activeSelf)
        {
            overUI.GetComponent<OverUI>().RefreshDailyRedPoint();
        }
    }

    #region 内购补充提示

    /// <summary>
    /// Both pay-tip calls do nothing when payTipUIScript is not assigned.
    /// </summary>
    public void ShowPayTipUI(int id,string sku)
    {
        if(payTipUIScript)
        {
            payTipUIScript.Show(id,sku);
        }
    }

    public void HidePayTipUI()
    {
        if (payTipUIScript)
        {
            payTipUIScript.Hide();
        }
    }

    #endregion
}
