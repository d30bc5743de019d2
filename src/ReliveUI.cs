/*
 * Offers a second chance after losing. On enable it fills the score labels and, based on
 * ScoreManager's remaining relive count, shows either a pulsing ad button or a pulsing diamond
 * button. The ad path requests a RELIVE reward ad, and the diamond path spends diamonds and
 * resumes through Controller. No Thanks moves to the game-over screen and then requests an
 * interstitial.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReliveUI : MonoBehaviour
{
    public Node reliveByAdsBtnNode;
    public Node relivebyDiamondBtnNode;
    public Text bestLabel;
    public Text bestScoreLabel;
    public Text scoreLable;
    public Text noThanksLabel;


    /// <summary>
    /// Cost of the diamond relive; for example, 150 diamonds leaves 50 after reliving.
    /// </summary>
    private const int reliveNeedDiamond = 100;

    private void OnEnable()
    {
        if (bestLabel)
        {
            bestLabel.text = MultiLaguageString.best;
        }

        if (bestScoreLabel)
        {
            bestScoreLabel.text = ScoreManager.Instance.BestScore.ToString();
        }

        if (scoreLable)
        {
            scoreLable.text = ScoreManager.Instance.Score.ToString();
        }
        if (noThanksLabel)
        {
            noThanksLabel.text = MultiLaguageString.no_thanks;
        }
        // A count of 2 offers the ad relive and 1 the diamond relive. For any other value neither
        // branch runs, and neither node is created or destroyed here.
        if (ScoreManager.Instance.RemainReliveCounter == 2)
        {
            reliveByAdsBtnNode.Create();
            relivebyDiamondBtnNode.Destroy();
            reliveByAdsBtnNode.SetScale(1);
            // Scale grows from 1 to 1.1 over 0.5 s and yoyos back, looping with count -1.
            reliveByAdsBtnNode.Sequence(
            reliveByAdsBtnNode.Scale(0.5f, 1.1f),
            reliveByAdsBtnNode.Loops(-1, LoopType.Yoyo)
            );
            SDKManager.Instance.U2M_EventRewardPreShow();
        }
        else if (ScoreManager.Instance.RemainReliveCounter == 1)
        {
            reliveByAdsBtnNode.Destroy();
            relivebyDiamondBtnNode.Create();
            relivebyDiamondBtnNode.SetScale(1);
            relivebyDiamondBtnNode.Sequence(
            relivebyDiamondBtnNode.Scale(0.5f, 1.1f),
            relivebyDiamondBtnNode.Loops(-1, LoopType.Yoyo)
            );
        }
    }

    /// <summary>
    /// Both nodes are destroyed on every disable, so the next OnEnable re-creates only the one it
    /// chooses.
    /// </summary>
    public void OnDisable()
    {
        if (reliveByAdsBtnNode)
        {
            reliveByAdsBtnNode.Destroy();
        }

        if (relivebyDiamondBtnNode)
        {
            relivebyDiamondBtnNode.Destroy();
        }
    }

    private void Start()
    {
        if (reliveByAdsBtnNode && GameSpriteManager.GetInstance().GetSprite("btn_chance01") != null)
        {
            reliveByAdsBtnNode.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_chance01");
        }

        if (relivebyDiamondBtnNode && GameSpriteManager.GetInstance().GetSprite("btn_chance02") != null)
        {
            relivebyDiamondBtnNode.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_chance02");
        }
    }

    void Update()
    {

    }

    public void OnReliveByAdsBtnClick()
    {
        SBTJManager.Instance.video_entrance_click_source = 5;
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_ShowAdReward("RELIVE");
    }

    public void OnReliveByDiamondBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        // With too few diamonds the panel closes without charging anything.
        if (DiamondManager.Instance.DiamondAmont >= reliveNeedDiamond)
        {
            DiamondManager.Instance.SubDiamond(reliveNeedDiamond);
            Controller.Instance.OnGameRelive();
        }
        else
        {
            UIManager.Instance.HideReliveUI();            
        }
    }

    public void OnNothanksBtnClick()
    {
        SBTJManager.Instance.SBTJ("event_click", "nothanks_click", 1);
        UIManager.Instance.EnterOverUI();
        SDKManager.Instance.U2M_ShowAdChaping("interstitial_nothanks_show", "interstitial_nothanks");
    }
}
