/*
 * Drives the in-game HUD. Start skins buttons from GameSpriteManager and caches the bomb and speed
 * Button components, and Update polls ScoreManager, DiamondManager, BallManager, UIManager and
 * other singletons every frame to refresh labels and to show, hide or enable buttons. Click
 * handlers spend diamonds or request rewarded ads through SDKManager, and they report events
 * through SBTJManager. Two timed offers, video clear-line and "try it", are rebuilt with Node
 * tweens that count a label down from 5 and hide the button at 0. Update depends on
 * ShowVideoClearBtn ignoring calls while its node is already created.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameUI : MonoBehaviour
{
    [Header("game ui component")]
    public Text bestLabel;
    public Text bestScoreLabel;
    public Text scoreLabel;
    public Text diamondLabel;
    public Text haveTryBtnTimeLabel;//最新发布的道具的按钮的倒计时

    public Text videoClearTimeLabel;//视频爆块的倒计时

    public GameObject speedUpBtn;
    public GameObject bombBtn;
    public GameObject videoClearBtn;
    public GameObject videoAddBallBtn;
    public GameObject videoAddDiamondBtn;
    public GameObject removeAdsBtn;

    /// <summary>
    /// The show and hide methods call Destroy and Create on these Node wrappers to remove and
    /// rebuild the buttons and to run their tweens.
    /// </summary>
    public Node scoreLabelNode;
    public Node videoClearNode;
    public Node VideoClearFingerNode;
    public Node haveTryBtnNode;

    /// <summary>
    /// These are cached in Start only when their GameObjects are assigned. Update uses them as
    /// guards, so it never touches an unassigned speed or bomb button.
    /// </summary>
    private Button bombButton;
    private Button speedButton;
    private bool isTimeOut = false;

    // Use this for initialization
    void Start()
    {
        if (bestLabel)
        {
            bestLabel.text = MultiLaguageString.best;
        }

        if(videoClearBtn)
        {
            if (GameSpriteManager.GetInstance().GetSprite("btn_crush") != null)
            {
                videoClearBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_crush");
            }
        }
        if(haveTryBtnNode)
        {
            if (GameSpriteManager.GetInstance().GetSprite("tryit") != null)
            {
                haveTryBtnNode.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("tryit");
            }
        }

        if (bombBtn)
        {
            bombBtn.SetActive(true);
            bombButton = bombBtn.GetComponent<Button>();
        }

        if (speedUpBtn)
        {
            speedUpBtn.SetActive(true);
            speedButton = speedUpBtn.GetComponent<Button>();
        }

        if(videoAddDiamondBtn)
        {
            if (GameSpriteManager.GetInstance().GetSprite("btn_diamond") != null)
            {
                videoAddDiamondBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_diamond");
            }
        }

        if (videoAddBallBtn)
        {
            if (GameSpriteManager.GetInstance().GetSprite("btn_ball") != null)
            {
                videoAddBallBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_ball");
            }
        }

        if (removeAdsBtn)
        {
            if (GameSpriteManager.GetInstance().GetSprite("btn_removeads") != null)
            {
                removeAdsBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_removeads");
            }
        }

        // Both timed offers start hidden until Update or a ShowHaveTryBtn call brings them up.
        HideVideoClearBtn();
        HideHaveTryBtn();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Removes both timed buttons and clears their countdown labels while the HUD is off.
        HideVideoClearBtn();
        HideHaveTryBtn();
    }

    // Update is called once per frame
    void Update()
    {
        // Labels are rewritten from the managers every frame, not only when a value changes.
        if (bestScoreLabel)
        {
            bestScoreLabel.text = ScoreManager.Instance.BestScore.ToString();
        }

        if (scoreLabel)
        {
            scoreLabel.text =  ScoreManager.Instance.Score.ToString();
        }

        if (diamondLabel)
        {
            diamondLabel.text = DiamondManager.Instance.DiamondAmont.ToString();
        }

        if (speedButton)
        {
			// The speed button is shown only while the equipped ball runs at time scale 1.0, and
			// any other scale hides it.
			if (BallManager.Instance.GetBallTimeScale (StoreManager.Instance.UsedBallId) != 1.0f) 
			{
				speedUpBtn.SetActive (false);
			} 
			else 
			{
				speedUpBtn.SetActive (true);
				// A speedUpBtnTime of -1 locks the button. Otherwise it unlocks once the current
				// timestamp reaches that time: with 1000 it is disabled at 999 and enabled from
				// 1000 on.
				if (UIManager.Instance.speedUpBtnTime != -1 && (TimeUtils.GetTimeStamp() - UIManager.Instance.speedUpBtnTime) >= 0)
				{
					speedButton.interactable = true;
				}
				else
				{
					speedButton.interactable = false;
				}
			}
        }
        if (bombButton)
        {
            // Both branches amount to setting interactable to isCanUseItem.
            if (UIManager.Instance.isCanUseItem)
            {
                bombButton.interactable = UIManager.Instance.isCanUseItem;
            }
            else
            {
                bombButton.interactable = false;
            }
        }

        if (videoClearNode)
        {
            // The offer needs items to be usable, a shape at the top and no earlier timeout.
            // ShowVideoClearBtn returns early once the node is created, so calling it every frame
            // does not restart the countdown.
            if (UIManager.Instance.isCanUseItem && ShapeManager.Instance.hasShapeTop  && !UIManager.Instance.isGameUIVideoClearTimeOut)
            {
                ShowVideoClearBtn();
            }
            else
            {
                HideVideoClearBtn();
            }
        }

        if (videoAddBallBtn)
        {
            // Hidden whenever AddBallChance is below 1.
            if(ScoreManager.Instance.AddBallChance<1)
            {
                videoAddBallBtn.SetActive(false);
            }
            else
            {
                videoAddBallBtn.SetActive(true);
            }
        }

        if(removeAdsBtn)
        {
            removeAdsBtn.SetActive(!SDKManager.Instance.IsNoAD());
        }
    }

    public void OnPauseBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnGamePause();
        SBTJManager.Instance.SBTJ("event_click", "pause_click", 0, 0, 0);
    }

    public void OnDiamondBtnClick()
    {

    }

    public void OnSpeedUpBtnClick()
    {
		// When GuardStateSpeed is 0 the click does nothing at all, not even the click sound.
		if (StoreManager.Instance.GuardStateSpeed == 0) 
		{
			return;
		}
        UIManager.Instance.PlayBtnClickSound();
        int speedPrice = 5;
        // Costs 5 diamonds. With 4 or fewer it shows the shortage tip and reports result 2 instead
        // of 1.
        if (DiamondManager.Instance.DiamondAmont < speedPrice)
        {
            UIManager.Instance.ShowTipUI(MultiLaguageString.tip_lack_of_diamonds);
            SBTJManager.Instance.SBTJ("event_click", "speedup_click", 2, 0, 0);
            return;
        }

        // Speeds shapes up to time scale 1.6 before the diamonds are taken.
        ShapeManager.Instance.ChangeTimeScale(1.6f);
        DiamondManager.Instance.SubDiamond(speedPrice);

        if (speedUpBtn)
        {
            if (speedButton)
            {
                speedButton.interactable = false;
            }
            // A value of -1 keeps the button locked in Update until some other code sets a new
            // unlock time.
            UIManager.Instance.speedUpBtnTime = -1;
        }
        SBTJManager.Instance.SBTJ("event_click", "speedup_click", 1, 0, 0);
        SBTJManager.Instance.SBTJ("others", "diamonds_change", 2, 4, 4);
        // Counts one speed-up use toward the daily tasks.
        DailyTaskManager.Instance.RefreshDailyData(Daily_Value_Index.DAILY_IDX_USESPEED,1);
    }

    public void OnBombBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        // Follows the same pattern as speed-up but costs 50 diamonds and has no GuardStateSpeed
        // gate. DestroyLineShape runs only after payment.
        int bombPrice = 50;
        if (DiamondManager.Instance.DiamondAmont < bombPrice)
        {
            UIManager.Instance.ShowTipUI(MultiLaguageString.tip_lack_of_diamonds);
            SBTJManager.Instance.SBTJ("event_click", "bomb_click", 2, 0, 0);
            return;
        }

        DiamondManager.Instance.SubDiamond(bombPrice);

        ShapeManager.Instance.DestroyLineShape();

        SBTJManager.Instance.SBTJ("event_click", "bomb_click", 1, 0, 0);
        SBTJManager.Instance.SBTJ("others", "diamonds_change", 2, 1, 1);
        DailyTaskManager.Instance.RefreshDailyData(Daily_Value_Index.DAILY_IDX_USEBOMB,1);
    }

    public void OnVideoClearBtnClick()//清除一行
    {
        // Each ad entrance sets its own source number before the ad call: 1 for diamonds, 2 for
        // balls, 3 for clear-line.
        SBTJManager.Instance.video_entrance_click_source = 3;
        UIManager.Instance.PlayBtnClickSound();
        // Nothing is cleared in this method; it only passes "CLEARLINE" to the rewarded-ad
        // request.
        SDKManager.Instance.U2M_ShowAdReward("CLEARLINE", false);
    }

    public void OnShopBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.ShowShopUI();
        SBTJManager.Instance.SBTJ("event_click", "shop_entrance_click", 2, 0, 0);
    }

    public void OnVideoAddDiamondBtnClick()
    {
        SBTJManager.Instance.video_entrance_click_source = 1;
        SBTJManager.Instance.diamonds_change_remark = 1;
        SBTJManager.Instance.diamonds_change_number = 1;//这个地方是1，说明还没有开始视频
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_ShowAdReward("ADDGOLD", false);
    }

    public void OnVideoAddBallBtnClick()
    {
        SBTJManager.Instance.video_entrance_click_source = 2;
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_ShowAdReward("ADDBALL", false);
    }

    public void OnRemoveAdsBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        // Starts a purchase of the product id held in removeAdsForAdndroid. Update hides
        // removeAdsBtn once IsNoAD returns true.
        SDKManager.Instance.U2M_BuyProduct(ShopManager.Instance.removeAdsForAdndroid);
        SBTJManager.Instance.SBTJ("event_click", "noads_click", 2, 0, 0);
    }

    public void RemoveVideoAddBallBtn()
    {
        if (videoAddBallBtn)
        {
            videoAddBallBtn.SetActive(false);
        }

    }

    public void OnHaveTryBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SBTJManager.Instance.SBTJ("event_click", "skinpopups_click", 1, 0, 0);
        UIManager.Instance.ShowShopUI();
        HideHaveTryBtn();
    }

    public void ShowVideoClearBtn()
    {
        // Skips when the node is missing, when it is already created, or when the game is not in
        // GAME_ST_PLAYING.
        if (videoClearNode == null || videoClearNode.states.create || Controller.Instance.GameState != Game_State.GAME_ST_PLAYING)
        {
            return;
        }

        if (videoClearNode)
        {
            // Destroy followed by Create resets the node before the countdown starts from 5.
            videoClearNode.Destroy(true);
            videoClearNode.Create(true);
            int time = 5;

            if(videoClearTimeLabel)
            {
                videoClearTimeLabel.text = time.ToString();
            }

            videoClearNode.StopTweens();
            videoClearNode.SetScale(1);
            // Each loop waits 1 second and then decrements, five loops in all, so the label reads
            // 5, 4, 3, 2, 1, 0. At 0 it sets isGameUIVideoClearTimeOut, which stops Update from
            // showing the offer again.
            videoClearNode.Sequence(videoClearNode.Delay(1), videoClearNode.Finish(() =>
                {
                    if (videoClearTimeLabel)
                    {
                        time--;
                        videoClearTimeLabel.text = time.ToString();
                        if (time <= 0)
                        {
                            UIManager.Instance.isGameUIVideoClearTimeOut = true;
                            HideVideoClearBtn();
                        }
                    }
                }
            ), videoClearNode.Loops(5, LoopType.Restart));

            if (VideoClearFingerNode)
            {
                VideoClearFingerNode.Destroy(true);
                VideoClearFingerNode.Create(true);
                VideoClearFingerNode.SetScale(1);
                // The finger pulses through four scale steps between 0.8 and 1 and repeats with a
                // loop count of -1.
                VideoClearFingerNode.Sequence(VideoClearFingerNode.Scale(0.16, 0.8), VideoClearFingerNode.Scale(0.12, 1), VideoClearFingerNode.Scale(0.12, 0.8), VideoClearFingerNode.Scale(0.2, 1), VideoClearFingerNode.Loops(-1, LoopType.Restart));
            }

        }

    }

    public void HideVideoClearBtn()
    {

        if (videoClearNode)
        {
            // This does not touch isGameUIVideoClearTimeOut, so a timed-out offer stays off until
            // that flag is reset.
            videoClearNode.Destroy(true);
        }

            if(videoClearTimeLabel)
            {
                videoClearTimeLabel.text = string.Empty;
            }
            if (VideoClearFingerNode)
            {
                VideoClearFingerNode.Destroy(true);
            }
    }

    public void ShowHaveTryBtn()
    {
        if (haveTryBtnNode)
        {
            int time = 5;

            if(haveTryBtnTimeLabel)
            {
                haveTryBtnTimeLabel.text = time.ToString();
            }

            // Unlike ShowVideoClearBtn there is no already-created check, so a second call
            // rebuilds the button and restarts the count at 5.
            haveTryBtnNode.Destroy(true);
            haveTryBtnNode.Create(true);

            haveTryBtnNode.SetScale(1);

            // Spawn groups the five-step countdown with a 0.9 to 1 pulse that has a loop count of
            // -1.
            haveTryBtnNode.Spawn(

                //定时减少文本
                haveTryBtnNode.Sequence(
                    haveTryBtnNode.Delay(1), haveTryBtnNode.Finish(() =>
                        {
                            time--;
                            if (haveTryBtnTimeLabel)
                            {
                                haveTryBtnTimeLabel.text = time.ToString();
                            }

                            // Reaching 0 on the fifth loop hides the button and clears its label.
                            if (time <= 0)
                            {
                                HideHaveTryBtn();

                            }
                        }
                    ), haveTryBtnNode.Loops(5, LoopType.Restart)
                ),

                //缩放,一直执行直到被终结
                haveTryBtnNode.Sequence(
                    haveTryBtnNode.Scale(1, 0.9), haveTryBtnNode.Scale(1, 1),
                    haveTryBtnNode.Loops(-1, LoopType.Restart)
                )
            );

        }
    }

    public void HideHaveTryBtn()
    {
        if (haveTryBtnNode)
        {
            haveTryBtnNode.Destroy(true);
        }

        if (haveTryBtnTimeLabel)
            haveTryBtnTimeLabel.text = string.Empty;
    }

    public void addScoreAnimate()
    {
        if(scoreLabelNode)
        {
            // Stopping tweens and resetting to scale 1 first keeps rapid calls from stacking the
            // pop, which grows to 1.5 and back.
            scoreLabelNode.StopTweens();
            scoreLabelNode.SetScale(1);
            scoreLabelNode.Sequence(scoreLabelNode.Scale(0.1, 1.5), scoreLabelNode.Scale(0.1, 1));

        }
    }

    /// <summary>
    /// Locks the speed button the way a purchase does, but without spending diamonds or changing
    /// the time scale.
    /// </summary>
    public void HideSpeedUpBtn()
    {
        if (speedUpBtn)
        {
            if (speedButton)
            {
                speedButton.interactable = false;
            }
            UIManager.Instance.speedUpBtnTime = -1;
        }

    }

}
