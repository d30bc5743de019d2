/*
 * Shows a prompt for either the speed-up or the bomb item. The speed prompt pauses shapes with
 * time scale 0, and each button tries to spend diamonds, applies the item and closes the panel
 * through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuardUI : MonoBehaviour {

    public GameObject guardSpeed;
    public GameObject guardBomb;
    void Start()
    {
        if(guardSpeed)
        {
            if(GameSpriteManager.GetInstance().GetSprite("news02") != null)
            {
                guardSpeed.transform.Find("TipImg").GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("news02");
            }
        }

        if(guardBomb)
        {
            guardBomb.transform.Find("TipImg").GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("news");
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// flag 1 shows the speed prompt and flag 2 the bomb prompt; any other value only activates the
    /// panel.
    /// </summary>
    public void Show(int flag)
    {
        gameObject.SetActive(true);
        if(flag == 1)
        {
            guardSpeed.SetActive(true);
            guardBomb.SetActive(false);
            ShapeManager.Instance.ChangeTimeScale(0);//点击提升速度得时候，时间设置为0，即游戏暂停
        }
        else if(flag == 2)
        {
            guardBomb.SetActive(true);
            guardSpeed.SetActive(false);
        }
    }

    public void OnbombBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        int price = 50;
        // With fewer than 50 diamonds nothing is spent or destroyed, yet the panel still closes
        // and the click is reported with 0.
        if (DiamondManager.Instance.DiamondAmont >= price)
        {
            DiamondManager.Instance.SubDiamond(price);

            ShapeManager.Instance.DestroyLineShape();
            SBTJManager.Instance.SBTJ("others", "diamonds_change", 2, 1, 1);
        }
        UIManager.Instance.HideGuardUI();
        SBTJManager.Instance.SBTJ("event_click", "bomb_click", 0, 0, 0);
    }

    public void OnSpeedBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        // The panel is hidden before the price check, so it closes even when the shortage tip is
        // shown.
        UIManager.Instance.HideGuardUI();
        int speedPrice = 5;
        if (DiamondManager.Instance.DiamondAmont < speedPrice)
        {
            UIManager.Instance.ShowTipUI(MultiLaguageString.tip_lack_of_diamonds);
            SBTJManager.Instance.SBTJ("event_click", "speedup_click", 2, 0, 0);
            return;
        }

        DiamondManager.Instance.SubDiamond(speedPrice);
        // Replaces the time scale of 0 that Show set, resuming shapes at 1.6.
        ShapeManager.Instance.ChangeTimeScale(1.6f);
        UIManager.Instance.GameUIUpdateSpeedBtn();
        SBTJManager.Instance.SBTJ("event_click", "speedup_click", 1, 0, 0);
        SBTJManager.Instance.SBTJ("others", "diamonds_change", 2, 4, 4);
    }



}
