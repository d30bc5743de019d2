/*
 * Runs the home screen. Start applies skinned button sprites, hides the restore button and marks
 * the panel as started. Every frame, Update refreshes the diamond count and the sound on/off pair,
 * sets remove-ads, more-games and red-point visibility from SDKManager, and opens the daily task
 * panel once when DailyTaskManager flags a new day. Most click handlers play the click sound, hand
 * off to Controller, UIManager, SoundManager or SDKManager, and log through SBTJManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartUI : MonoBehaviour
{
    [Header("start ui component")]
    public GameObject musicOnBtn;
    public GameObject musicOffBtn;
    public GameObject removeAdsBtn;
    public GameObject MoreGameBtn;
    public GameObject redPoint;
    public GameObject restoreBtn;
    public Text diamondLabel;
    public GameObject dailyRedPoint;
   

    public GameObject startBtn;
    public GameObject luckBtn;
    public GameObject dailyBtn;

    /// <summary>
    /// Set at the end of Start, so that OnEnable refreshes the daily red point only after Start has
    /// run.
    /// </summary>
    private bool isStart = false;

    private void OnEnable()
    {
        // If SBTJManager.Instance is still null at this point, the home_show event is skipped
        // rather than throwing.
        if (SBTJManager.Instance)
        {
            SBTJManager.Instance.SBTJ("event_show", "home_show");
        }

        // On the first activation OnEnable runs before Start, so the refresh is left to Start;
        // later re-enables refresh here.
        if (isStart)
        {
            RefreshDailyRedPoint();
        }
    }

    private void Start()
    {
        if (startBtn&& GameSpriteManager.GetInstance().GetSprite("btn_play")!= null)
        {
            startBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_play");
        }

        if (removeAdsBtn && GameSpriteManager.GetInstance().GetSprite("btn_noads") != null)
        {
            removeAdsBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_noads");
        }

        if (luckBtn && GameSpriteManager.GetInstance().GetSprite("btn_luck") != null)
        {
            luckBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_luck");
        }

        if(dailyBtn && GameSpriteManager.GetInstance().GetSprite("btn_daily") != null)
        {
            dailyBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_daily");
        }

        if(restoreBtn && GameSpriteManager.GetInstance().GetSprite("btn_restore") != null)
        {
            restoreBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_restore");
        }

        if(MoreGameBtn && GameSpriteManager.GetInstance().GetSprite("btn_more") != null)
        {
            MoreGameBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_more");
        }

        // Unlike the checks above, restoreBtn is used without a null test, so it must be assigned.
        restoreBtn.SetActive(false);
        isStart = true;
        RefreshDailyRedPoint();
    }

    void Update()
    {
        if (diamondLabel)
        {
            diamondLabel.text = DiamondManager.Instance.DiamondAmont.ToString();
        }

        // Same polling as in PauseUI: the music buttons swap here, never in their click handlers.
        if (SoundManager.Instance.IsSoundOn())
        {
            if (musicOnBtn)
            {
                musicOnBtn.SetActive(true);
            }

            if (musicOffBtn)
            {
                musicOffBtn.SetActive(false);
            }
        }
        else
        {
            if (musicOnBtn)
            {
                musicOnBtn.SetActive(false);
            }

            if (musicOffBtn)
            {
                musicOffBtn.SetActive(true);
            }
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

        // The flag is cleared before the panel opens, so the daily panel is shown once per new day
        // rather than every frame.
        if (DailyTaskManager.Instance.isNewDay)
        {
            DailyTaskManager.Instance.isNewDay = false;
            UIManager.Instance.ShowDailyTaskUI();
        }
    }

    /// <summary>
    /// Shows the red point while DailyTaskManager reports a completed task; does nothing when no
    /// red point is assigned.
    /// </summary>
    public void RefreshDailyRedPoint()
    {
        if (dailyRedPoint)
        {
            bool isNeedDraw= DailyTaskManager.Instance.HasCompleteTask();          
            dailyRedPoint.SetActive(isNeedDraw);
        }
    }

    public void OnPlayBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnGameStart();

        SBTJManager.Instance.SBTJ("event_click", "home_play_click");
    }

    public void OnLuckBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnPinBall();

        SBTJManager.Instance.SBTJ("event_click", "luck_click");
    }

    public void OnDailyBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.ShowDailyTaskUI();
    }

    /// <summary>
    /// The button shown while sound is on switches it off. The third SBTJ argument is 1 here, while
    /// PauseUI logs the same event with 2.
    /// </summary>
    public void OnMusicOnBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeSoundState(SoundManager.SOUND_OFF);

        SBTJManager.Instance.SBTJ("event_click", "sound_click", 1);
    }

    public void OnMusicOffBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeSoundState(SoundManager.SOUND_ON);

        SBTJManager.Instance.SBTJ("event_click", "sound_click", 1);
    }

    public void OnShopBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.ShowShopUI();

        SBTJManager.Instance.SBTJ("event_click", "shop_entrance_click", 1);
    }

    public void OnRemoveAdsBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_BuyProduct(ShopManager.Instance.removeAdsForAdndroid);

        SBTJManager.Instance.SBTJ("event_click", "noads_click", 1);
    }

    public void OnMoreGameBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_MoreGame();

        SBTJManager.Instance.SBTJ("event_click", "moregames_click", 1);

    }

    /// <summary>
    /// Logs no event, unlike the other SDK handlers here. Start hides restoreBtn, and nothing in
    /// this panel shows it again.
    /// </summary>
    public void OnRestoreBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_Restore();
    }
}
