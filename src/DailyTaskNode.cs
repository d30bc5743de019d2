/*
 * Holds the widgets of one daily-task row. On Start it skins the claim button and the claimed
 * badge from GameSpriteManager sprites when they exist, while DailyTaskUI fills in the widgets and
 * wires the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskNode : Node {

    /// <summary>
    /// These are alternating row backgrounds: DailyTaskUI shows bg01 on even rows and bg02 on odd
    /// rows.
    /// </summary>
    public GameObject bg01;
    public GameObject bg02;
    public Text decribeLabel;
    public Text processLabel;
    public Text rewardLable;
    public Button getBtn;
    public Image slider;
    public GameObject gotImg;

    protected override void OnCreate()
    {
        base.OnCreate();
    }

    // Use this for initialization
    protected override void Start () {
        base.Start();
        if (getBtn)
        {
            // Both "GO" and "get" must exist before any sprite is swapped, so the button keeps its
            // prefab look instead of being partly reskinned.
            if (GameSpriteManager.GetInstance().GetSprite("GO") != null && GameSpriteManager.GetInstance().GetSprite("get") != null)
            {
                getBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("get");
                SpriteState st = new SpriteState();
                st.pressedSprite = GameSpriteManager.GetInstance().GetSprite("get");
                st.disabledSprite = GameSpriteManager.GetInstance().GetSprite("GO");
                getBtn.spriteState = st;
            }
        }

        if (gotImg)
        {
            if(GameSpriteManager.GetInstance().GetSprite("got") != null)
            {
                gotImg.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("got");
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (getBtn)
        {
            // Drops the claim listener that DailyTaskUI added, so its closure no longer runs for
            // this node.
            getBtn.onClick.RemoveAllListeners();
        }
    }
}
