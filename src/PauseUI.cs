/*
 * Drives the pause panel. On start it swaps in skinned sprites for the title and the main buttons.
 * While it is enabled, a gift button wiggles in a repeating rotation sequence. Every frame it
 * shows whichever button of each on/off pair matches the current sound and vibration state, and it
 * hides the remove-ads button while IsNoAD() is true. The public click handlers play the click
 * sound, ask Controller, SoundManager, UIManager or SDKManager to act, and all but the more-games
 * handler log an event through SBTJManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour
{
    [Header("pause ui component")]
    public GameObject musicOnBtn;
    public GameObject musicOffBtn;
    public GameObject vibratorOnBtn;
    public GameObject vibratorOffBtn;
    public GameObject continueBtn;
    public GameObject restartBtn;
    public GameObject mainmenuBtn;
    public GameObject removeAdsBtn;
    public GameObject MoreGameBtn;
    public GameObject redPoint;

    public Node giftBtnNode;

    public Image titleImage;

    /// <summary>
    /// Each sprite is looked up by key and applied only when the lookup returns one, so a missing
    /// key leaves the sprite set in the Inspector. The target must also carry an Image component,
    /// because GetComponent&lt;Image&gt;() is used without a null test.
    /// </summary>
    void Start()
    {
        if (titleImage && GameSpriteManager.GetInstance().GetSprite("pause") != null)
        {
            titleImage.sprite = GameSpriteManager.GetInstance().GetSprite("pause");
        }

        if (continueBtn && GameSpriteManager.GetInstance().GetSprite("btn_continue") != null)
        {
            continueBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_continue");
        }

        if (restartBtn && GameSpriteManager.GetInstance().GetSprite("btn_restart") != null)
        {
            restartBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_restart");
        }

        if (mainmenuBtn && GameSpriteManager.GetInstance().GetSprite("btn_mainmenu") != null)
        {
            mainmenuBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_mainmenu");
        }

        if (removeAdsBtn && GameSpriteManager.GetInstance().GetSprite("btn_noads") != null)
        {
            removeAdsBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_noads");
        }
    }

    private void OnEnable()
    {
        if (giftBtnNode)
        {
            // The node is destroyed and re-created on every enable, and its rotation is reset to 0
            // before the sequence is built, so each showing starts from the same angle.
            giftBtnNode.Destroy();
            giftBtnNode.Create();

            giftBtnNode.SetRotation(0);
            // The steps rotate by +10, -20, +10, +10, -20 and +10 degrees, taking 0.4 s in total
            // (0.05 + 0.1 + 0.05 + 0.05 + 0.1 + 0.05). After a 2 s delay the sequence loops with
            // count -1, giving a 2.4 s cycle. Every step carries SetUpdate(true).
            giftBtnNode.Sequence(
            giftBtnNode.RotateBy(0.05f, 10).SetUpdate(true),
            giftBtnNode.RotateBy(0.1f, -20).SetUpdate(true),


            giftBtnNode.RotateBy(0.05f, 10).SetUpdate(true),
            giftBtnNode.RotateBy(0.05f, 10).SetUpdate(true),
            giftBtnNode.RotateBy(0.1f, -20).SetUpdate(true),


            giftBtnNode.RotateBy(0.05f, 10).SetUpdate(true),
            

            giftBtnNode.Delay(2).SetUpdate(true),

            giftBtnNode.Loops(-1).SetUpdate(true)
            );

        }
    }

    /// <summary>
    /// Pairs with OnEnable: the gift node is destroyed whenever the panel is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (giftBtnNode)
        {
            giftBtnNode.Destroy();
        }
    }

    /// <summary>
    /// The click handlers never swap the paired buttons; the pairs are re-derived from SoundManager
    /// here every frame. A state changed elsewhere, such as by StartUI's sound toggle, therefore
    /// shows on the first frame after the panel is enabled. When both references of a pair are
    /// assigned, exactly one of them is active.
    /// </summary>
    void Update()
    {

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

        if (SoundManager.Instance.IsVibratorOn())
        {
            if (vibratorOnBtn)
            {
                vibratorOnBtn.SetActive(true);
            }

            if (vibratorOffBtn)
            {
                vibratorOffBtn.SetActive(false);
            }
        }
        else
        {
            if (vibratorOnBtn)
            {
                vibratorOnBtn.SetActive(false);
            }

            if (vibratorOffBtn)
            {
                vibratorOffBtn.SetActive(true);
            }
        }

        if (removeAdsBtn)
        {
            // Checked every frame, so the button disappears as soon as IsNoAD() starts returning
            // true.
            removeAdsBtn.SetActive(!SDKManager.Instance.IsNoAD());
        }

    }

    public void OnContinueBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnGameResume();

        SBTJManager.Instance.SBTJ("event_click", "continue_click");
    }

    public void OnRestartBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnGameRestart();

        SBTJManager.Instance.SBTJ("event_click", "restart_click");
    }

    public void OnMainMenuBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnGameReady();

        SBTJManager.Instance.SBTJ("event_click", "mainmenu_click");
    }

    /// <summary>
    /// The button shown while sound is on switches it off, and its partner switches it back on. The
    /// third SBTJ argument is 2 here, while StartUI logs the same sound_click event with 1.
    /// </summary>
    public void OnMusicOnBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeSoundState(SoundManager.SOUND_OFF);

        SBTJManager.Instance.SBTJ("event_click", "sound_click", 2);
    }

    public void OnMusicOffBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeSoundState(SoundManager.SOUND_ON);

        SBTJManager.Instance.SBTJ("event_click", "sound_click", 2);
    }

    /// <summary>
    /// Logs shop_entrance_click with 3; StartUI logs the same event with 1.
    /// </summary>
    public void OnShopBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.ShowShopUI();

        SBTJManager.Instance.SBTJ("event_click", "shop_entrance_click", 3);
    }

    public void OnRemoveAdsBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        // Buys the product whose id ShopManager holds in removeAdsForAdndroid. StartUI and ShopUI
        // make the same call and log noads_click with 1 and 4 instead of 3.
        SDKManager.Instance.U2M_BuyProduct(ShopManager.Instance.removeAdsForAdndroid);

        SBTJManager.Instance.SBTJ("event_click", "noads_click", 3);
    }

    public void OnMoreGameBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();       
        SDKManager.Instance.U2M_MoreGame();
    }

    /// <summary>
    /// The three SBTJManager fields are assigned before U2M_ShowAdReward, so they already hold
    /// these values when the ADDGOLD reward request is made. ShopUI's reward button sends the same
    /// key without setting them.
    /// </summary>
    public void OnAppMarketBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SBTJManager.Instance.SBTJ("event_click", "gifts_click", 1);

        SBTJManager.Instance.video_entrance_click_source = 6;
        SBTJManager.Instance.diamonds_change_remark = 3;
        SBTJManager.Instance.diamonds_change_number = 3;
        SDKManager.Instance.U2M_ShowAdReward("ADDGOLD");
        
    }

    /// <summary>
    /// Same pattern as the music pair: the on-state button switches vibration off and the off-state
    /// button switches it on.
    /// </summary>
    public void OnVibratorOnBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeVibratorState(SoundManager.VIBRATOR_OFF);

        SBTJManager.Instance.SBTJ("event_click", "vibrate_click", 2);
    }

    public void OnVibratorOffBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SoundManager.Instance.ChangeVibratorState(SoundManager.VIBRATOR_ON);

        SBTJManager.Instance.SBTJ("event_click", "vibrate_click", 2);
    }
}
