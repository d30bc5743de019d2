/*
 * Runs the screen shown before and after a round. Start swaps button sprites from
 * GameSpriteManager. OnEnable fills the score labels, restarts the wobble loops on the two button
 * nodes and picks a medal from the score's rank. It also plays the panel animation, logs tracking
 * events and passes the score to the daily tasks. OnDisable destroys the nodes that OnEnable
 * built, while Update polls sound, ad, more-game and red-point state every frame to show the right
 * buttons. The button handlers forward to UIManager, Controller, SoundManager and SDKManager, most
 * of them playing the click sound first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏前ui和游戏结束ui 组件
/// </summary>
public class OverUI : MonoBehaviour
{
    [Header("over ui component")]
    public GameObject musicOnBtn; //声音开关
    public GameObject musicOffBtn;//声音开关
    public GameObject removeAdsBtn;
    public GameObject MoreGameBtn;
    public GameObject redPoint;
    public GameObject dailyRedPoint;
    public GameObject replayBtn;
    public GameObject mainmenuBtn;
    public GameObject taskBtn;
    public Text bestLabel;
    public Text bestScoreLabel;
    public Text scoreLable;
    public Node watchRewardBtnNode;
    public Node giftBtnNode;
    public Image medalImg;
    public Text medalLabel;
    public Animator anim;
    [Space]
    public MedalInfo[] medalInfo;

    /// <summary>
    /// Diamonds taken by OnUsediamondRelieveBtnClick for one relive.
    /// </summary>
    const int reliveNeedDiamond = 100;
    void Start()
    {
        // A sprite swap happens only when both the target and a sprite under its key exist.
        if (bestLabel)
        {
            bestLabel.text = MultiLaguageString.best;
        }
        //替换皮肤
        if (replayBtn && GameSpriteManager.GetInstance().GetSprite("btn_replay")!=null)
        {
            replayBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_replay");
        }
        if (mainmenuBtn && GameSpriteManager.GetInstance().GetSprite("btn_mainmenu") != null)
        {
            mainmenuBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_mainmenu");
        }
        if (taskBtn && GameSpriteManager.GetInstance().GetSprite("btn_daily02") != null)
        {
            taskBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_daily02");
        }
        if (removeAdsBtn && GameSpriteManager.GetInstance().GetSprite("btn_noads") != null)
        {
            removeAdsBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_noads");
        }
        if (MoreGameBtn && GameSpriteManager.GetInstance().GetSprite("btn_more") != null)
        {
            MoreGameBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_more");
        }
    }

    void OnEnable() {
        if (bestScoreLabel)
        {
            bestScoreLabel.text = ScoreManager.Instance.BestScore.ToString();
        }
        if (scoreLable)
        {
            scoreLable.text = ScoreManager.Instance.Score.ToString();
        }
        // Each enable destroys and recreates the node before building a new sequence. From 30
        // degrees, six RotateBy steps with angles 10, -20, 10, 10, -20, 10 sum to zero, so the
        // button ends where it started; a delay of 2 follows, and the whole sequence loops.
        if (watchRewardBtnNode) {
            watchRewardBtnNode.Destroy(true);
            watchRewardBtnNode.Create(true);
            watchRewardBtnNode.SetRotation(30);
            watchRewardBtnNode.Sequence(watchRewardBtnNode.RotateBy(0.05f, 10), watchRewardBtnNode.RotateBy(0.1f , -20) , watchRewardBtnNode.RotateBy(0.05f, 10), watchRewardBtnNode.RotateBy(0.05f, 10), watchRewardBtnNode.RotateBy(0.1f, -20), watchRewardBtnNode.RotateBy(0.05f, 10) , watchRewardBtnNode.Delay(2),  watchRewardBtnNode.Loops());
        }
        // The same wobble as the watch button, but starting from rotation 0.
        if (giftBtnNode) {
            giftBtnNode.Destroy(true);
            giftBtnNode.Create(true);
            giftBtnNode.SetRotation(0);
            giftBtnNode.Sequence(giftBtnNode.RotateBy(0.05f, 10), giftBtnNode.RotateBy(0.1f, -20), giftBtnNode.RotateBy(0.05f, 10), giftBtnNode.RotateBy(0.05f, 10), giftBtnNode.RotateBy(0.1f, -20), giftBtnNode.RotateBy(0.05f, 10), giftBtnNode.Delay(2), giftBtnNode.Loops());
        }
        // The rank is computed even without medalImg, because medalLabel also formats it.
        float rank = CalculateRank(ScoreManager.Instance.Score);
        if (medalImg) {
            Sprite tempSprite = null;
            // E.g. with rates 30, 60 and 100 and a rank of 52.5, the second medal is chosen; if no
            // rate reaches the rank, the current sprite stays.
            for (int i = 0; i < medalInfo.Length; i++) {
                if (rank <= medalInfo[i].rate) {
                    tempSprite = medalInfo[i].img;
                    break;
                }
            }
            if (tempSprite != null) {
                medalImg.sprite = tempSprite;
            }
        }
        if (medalLabel) {
            medalLabel.text = string.Format(MultiLaguageString.medal_tip, rank);
        }

        // anim is used without a null check, so it must be assigned.
        anim.Play("New bull");
        SBTJManager.Instance.SBTJ("event_show", "scores_show", 0);
        SBTJManager.Instance.SBTJ("event_show", "scores_achievement", ScoreManager.Instance.Score);

        // The round's score goes to the daily single-score task before the red point is refreshed,
        // so a task just completed by this score shows at once.
        DailyTaskManager.Instance.RefreshDailyData(Daily_Value_Index.DAILY_IDX_SINGLESCORE, ScoreManager.Instance.Score);
        RefreshDailyRedPoint();
    }
     
    /// <summary>
    /// Counterpart of OnEnable: destroys the looping nodes while the panel is hidden.
    /// </summary>
    public void OnDisable() {
        if (watchRewardBtnNode) {
            watchRewardBtnNode.Destroy(true);
        }
        if (giftBtnNode) {
            giftBtnNode.Destroy(true);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        // Exactly one of the two sound buttons shows, following the current sound state.
        if (SoundManager.Instance.IsSoundOn())
        {
            if (musicOnBtn) musicOnBtn.SetActive(true);
            if (musicOffBtn) musicOffBtn.SetActive(false);
        }
        else
        {
            if (musicOnBtn) musicOnBtn.SetActive(false);
            if (musicOffBtn) musicOffBtn.SetActive(true);
           
        }

        if (removeAdsBtn)
        {
            removeAdsBtn.SetActive(!SDKManager.Instance.IsNoAD());
        }
        if (MoreGameBtn)
        {
            MoreGameBtn.SetActive(SDKManager.Instance.IsHasMoreGame);
        }
        if (redPoint)
        {
            redPoint.SetActive(SDKManager.Instance.IsShowRedPoint);
        }

    }

    public void RefreshDailyRedPoint() {
        if (dailyRedPoint)
        {
            bool show = DailyTaskManager.Instance.HasCompleteTask();
            dailyRedPoint.SetActive(show);
        }
    }
    /// <summary>
    /// 重玩
    /// </summary>
    public void OnRePlayBtnclick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnGameRestart();
    }
    /// <summary>
    /// 主页
    /// </summary>
    public void OnMainMenuBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnGameReady();

        //事件活动主页计数
        SDKManager.Instance.U2M_EventPlayCnt();
    }
    /// <summary>
    /// 每日任务
    /// </summary>
    public void OnDailyBtnClick() {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.ShowDailyTaskUI();
    }
    /// <summary>
    /// 看广告领取钻石
    /// </summary>
    public void OnWatchRewardBtnClick() {
        UIManager.Instance.PlayBtnClickSound();
        SBTJManager.Instance.video_entrance_click_source = 6;
        SBTJManager.Instance.diamonds_change_remark = 2;
        SBTJManager.Instance.diamonds_change_number = 2;
        SDKManager.Instance.U2M_ShowAdReward("ADDGOLD");
    }
    /**
     * 看广告复活
     */ 
    public void OnWatchRewardRelieveBtnClick() {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_ShowAdReward("RELIVE");
    }

    /// <summary>
    /// 使用钻石复活
    /// </summary>
    public void OnUsediamondRelieveBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        // With fewer than 100 diamonds the click only plays the sound.
        if (DiamondManager.Instance.DiamondAmont >= reliveNeedDiamond)
        {
            DiamondManager.Instance.SubDiamond(reliveNeedDiamond);
            Controller.Instance.OnGameRelive();
        }
    }
    /// <summary>
    /// 声音开 关闭
    /// </summary>
    public void OnMusicOnBtnClick()
    {
        // The On button is visible while sound is on, so clicking it turns sound off; Update swaps
        // the visible button on the next frame.
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeSoundState(SoundManager.SOUND_OFF);
    }
    public void OnMusicOffBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeSoundState(SoundManager.SOUND_ON);
    }
    /// <summary>
    /// 显示商店面板
    /// </summary>
    public void OnShopBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.ShowShopUI();
    }
  
    public void OnRemoveAdsBtnClick() {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_BuyProduct(ShopManager.Instance.removeAdsForAdndroid);
    }

   
    public void OnMoreGameBtnClick() {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_MoreGame();
    }

    /// <summary>
    /// Logs a gift click, sets the tracking fields with remark 4 and requests the same ADDGOLD
    /// reward ad as the watch button.
    /// </summary>
    public void OnAppMarketBtnClick() {
        UIManager.Instance.PlayBtnClickSound();
        SBTJManager.Instance.SBTJ("event_click", "gifts_click", 2);
        SBTJManager.Instance.video_entrance_click_source = 6;
        SBTJManager.Instance.diamonds_change_remark = 4;
        SBTJManager.Instance.diamonds_change_number = 4;
        SDKManager.Instance.U2M_ShowAdReward("ADDGOLD");
    }

    //计算rank
    public float CalculateRank(int score) {
        // A score at or below 0 gives 0.01, and one at or above 450000 gives 99.99. In between,
        // each full interval adds its width times its rate, and the interval holding the score
        // adds only the part up to the score. E.g. 1000 gives 100×0.2=20, then 400×0.05=20, then
        // 500×0.025=12.5, so 52.5; 300 gives 20+200×0.05=30.
        float rank = 0;
        if (score <= 0)
        {
            rank = 0.01f;
        }
        else if (score >= 450000)
        {
            rank = 99.99f;
        }
        else
        {
            int[] intervals = new int[] { 0, 100, 500, 1000, 5000, 10000, 100000 , 500000};
            float[] proportions = new float[] { 0, 0.2f, 0.05f, 0.025f, 0.005f ,0.001f, 0.0002f,0.00001f};
            for (int i = 1;i < intervals.Length;i ++) {
                if (score <= intervals[i]) {
                    rank += (score - intervals[i - 1]) * proportions[i];
                    break;
                }
                else {
                    rank += (intervals[i] - intervals[i - 1]) * proportions[i];
                }
            }
            if (rank >= 99.99f)
            {
                rank = 99.99f;
            }
        }
        return rank;
    }

    /// <summary>
    /// Serializable so medalInfo entries can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct MedalInfo {
        public float rate;
        public Sprite img;
    }
}
