/*
 * Runs the pin-ball screen. The diamond count refreshes every frame. Show offers the free button,
 * pulses it and announces a reward ad only when PinBallCounter is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinBallUI : MonoBehaviour
{
    public Text diamondLabel;
    public Node freeBtn;

    public Node pannel;


    private void Start()
    {
        if (freeBtn && GameSpriteManager.GetInstance().GetSprite("btn_change") != null)
        {
            freeBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_change");
        }

    }

    private void OnEnable()
    {
    }

    public void Show()
    {
        if (PinBallManager.Instance.PinBallCounter > 0)
        {
            // With a positive PinBallCounter the node is created and then destroyed, so this
            // branch ends without a free button.
            freeBtn.Create();
            freeBtn.Destroy();          
           
        }
        else
        {
            freeBtn.Create();
            freeBtn.StopTweens();
            freeBtn.SetScale(1);

            // One cycle is a 0.2 s wait, scaling to 1.1, to 0.9 and back to 1 over 0.4 s, then a
            // 1.5 s rest: 2.1 s in all.
            freeBtn.Sequence(
            freeBtn.Delay(0.2f),
            freeBtn.Scale(0.1f, 1.1f),
            freeBtn.Scale(0.2f, 0.9f),
            freeBtn.Scale(0.1f, 1f),

            freeBtn.Delay(1.5f),
           freeBtn.Loops(-1)

            );

            SDKManager.Instance.U2M_EventRewardPreShow();
        }
    }

    void Update()
    {
        if (diamondLabel)
        {
            diamondLabel.text = DiamondManager.Instance.DiamondAmont.ToString();
        }
    }

    public void OnBackBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        Controller.Instance.OnQuitPinBall();
    }

    public void OnFreeBtnClick()
    {
        // Source 4 is set before the ADDPINBALL reward request is made.
        SBTJManager.Instance.video_entrance_click_source = 4;
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_ShowAdReward("ADDPINBALL");
    }

    
}
