/*
 * Builds and runs the shop panel. Start sets button sprites from GameSpriteManager and links the
 * diamond-pack buttons to SDK purchases. It then sizes the scroll grid and creates one cell per
 * money ball and per diamond ball from ballBuyPrefab. Each cell's click handler either selects an
 * owned skin or starts buying it. The selectBox field is shared by every cell handler and by
 * updateMoneyBall: it holds the selection marker currently shown, so the previous one can be
 * switched off. Update polls diamonds, the initial-ball button and the no-ad state every frame,
 * and OnEnable refreshes the money-ball cells once Start has built them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NewShopUI : MonoBehaviour
{
    [Header("shop ui component")]
    public Image     titleImg;
    public Text      diamondLabel;
    
    /// <summary>
    /// Shows the diamond price of the next initial ball; when that price is zero or less,
    /// UpdateAddInitBallState hides this label's parent instead.
    /// </summary>
    public Text      buyInitBallNeedDiamondLabel;
    /// <summary>
    /// Matched by index to ShopManager.Instance.diamondPurchase; only as many buttons as the
    /// shorter of the two arrays get a click listener.
    /// </summary>
    public GameObject[] diamondPurchase;
    public Transform scrollGrid;//显示皮肤ui
    public GameObject ballBuyPrefab;//皮肤面板预制体
    /// <summary>
    /// One flag per initial-ball slot; the first OwnInitBallCounter flags are shown as owned.
    /// </summary>
    public GameObject[] buyInitBallFg;

    public Button BuyInitBallBtn;
    public GameObject  removeAdsBtn;
    public GameObject desImg;
    public GameObject watchVideoBtn;
    public GameObject watchVideoInstallBtn;
    /// <summary>
    /// Selection marker of the ball in use; it stays null if no cell built in Start matches
    /// StoreManager.Instance.UsedBallId.
    /// </summary>
    GameObject selectBox = null;
    /// <summary>
    /// Set at the end of Start, so OnEnable refreshes cells only after they exist.
    /// </summary>
    bool isInit = false;
   
    /// <summary>
    /// On the first activation Unity calls OnEnable before Start, so isInit is still false and
    /// Start does the building; later activations rerun updateMoneyBall to resync the owned and
    /// selected state of money-ball cells.
    /// </summary>
    private void OnEnable()
    {
        if(isInit)
            updateMoneyBall();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each sprite swap happens only if the target is assigned and GameSpriteManager returns a
        // sprite for the key; otherwise the sprite set on the object stays.
        if (titleImg && GameSpriteManager.GetInstance().GetSprite("shop")!=null)
        {
            titleImg.sprite = GameSpriteManager.GetInstance().GetSprite("shop");
        }

        if (desImg && GameSpriteManager.GetInstance().GetSprite("noad") != null)
        {
            desImg.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("noad");
        }
        if (removeAdsBtn && GameSpriteManager.GetInstance().GetSprite("btn_noad") != null)
        {
            removeAdsBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_noad");
        }

        if (watchVideoBtn && GameSpriteManager.GetInstance().GetSprite("btn_watch") != null)
        {
            watchVideoBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_watch");
        }
        if (watchVideoInstallBtn && GameSpriteManager.GetInstance().GetSprite("btn_watch_unorgan") != null)
        {
            watchVideoInstallBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_watch_unorgan");
        }
        if (BuyInitBallBtn && GameSpriteManager.GetInstance().GetSprite("btn_initial") != null)
        {
            BuyInitBallBtn.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite("btn_initial");
        }

        // Exactly one of the two watch-video buttons is shown, chosen by the SDK install-reward
        // mode; OnWatchRewardBtnClick and OnWatchRewardInstallBtnClick are their handlers.
        if (SDKManager.Instance.U2M_IsInstallRewardMode()) {
            watchVideoBtn.SetActive(false);
            watchVideoInstallBtn.SetActive(true);
        }
        else {
            watchVideoBtn.SetActive(true);
            watchVideoInstallBtn.SetActive(false);
        }

        // The loop stops at the shorter array: with 4 UI buttons and 3 shop entries, the fourth
        // button gets no listener.
        for (int i = 0; i < diamondPurchase.Length; i++)
        {
            if (i >= ShopManager.Instance.diamondPurchase.Length)
            {
                break;
            }
            // Declared inside the loop body, so each lambda captures its own entry; capturing i
            // instead would give every listener the final index.
            DiamondPurchase diamond = ShopManager.Instance.diamondPurchase[i];
            diamondPurchase[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                // The pack value picks the tracking codes: 150 and 300 each have their own, and
                // every other value shares the third set; the purchase call with the pack's sku
                // runs in all cases.
                if (diamond.value == 150)
                {
                    SBTJManager.Instance.diamonds_change_remark = 5;
                    SBTJManager.Instance.diamonds_change_number = 5;
                    SBTJManager.Instance.SBTJ("event_click", "diamonds_click", 1);
                }
                else if (diamond.value == 300)
                {
                    SBTJManager.Instance.diamonds_change_remark = 6;
                    SBTJManager.Instance.diamonds_change_number = 6;
                    SBTJManager.Instance.SBTJ("event_click", "diamonds_click", 2);
                }
                else
                {
                    SBTJManager.Instance.diamonds_change_remark = 7;
                    SBTJManager.Instance.diamonds_change_number = 7;
                    SBTJManager.Instance.SBTJ("event_click", "diamonds_click", 3);
                }
                SDKManager.Instance.U2M_BuyProduct(diamond.sku);
            });
        }
        
        // Grid height is rows × (cell height + vertical spacing), where rows is the ball count
        // divided by the columns, rounded up; e.g. 7 balls in 3 columns give 3 rows.
        // constraintCount is read as the column count.
        GridLayoutGroup grid = scrollGrid.GetComponent<GridLayoutGroup>();
        float oneballH = (grid.cellSize.y + grid.spacing.y);
        int columns = grid.constraintCount;
        int num = ShopManager.Instance.useMoneyBalls.Length + ShopManager.Instance.useDiamondBalls.Length;
        int rows = num % columns == 0 ? num / columns : num / columns + 1;
        float height = rows * oneballH;
        scrollGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollGrid.GetComponent<RectTransform>().sizeDelta.x, height);

        for (int i = 0; i < ShopManager.Instance.useMoneyBalls.Length; i++)
        {
            // Money balls fill the grid first; the second loop appends the diamond balls after
            // them.
            BallProducts ballInfo = ShopManager.Instance.useMoneyBalls[i];
            GameObject newBallObj = Instantiate(ballBuyPrefab, Vector3.zero, Quaternion.identity);
            newBallObj.transform.SetParent(scrollGrid);
            newBallObj.transform.localScale = Vector3.one;
            // Storing the cell in the shop data lets updateMoneyBall find and refresh it later;
            // diamond cells are not stored this way.
            ShopManager.Instance.useMoneyBalls[i].obj = newBallObj;
            Transform describeImgTs = newBallObj.transform.Find("DescribleImg");
            Transform unlockImg = newBallObj.transform.Find("BallUnlockImg");
            Transform lockedImg = newBallObj.transform.Find("BallLockedImg");
            Transform selectImg = newBallObj.transform.Find("BallSelectImg");
            // A sprite registered in GameSpriteManager under the default description sprite's name
            // replaces it; the lookup reads describleSprite.name, so describleSprite must be set.
            if (GameSpriteManager.GetInstance().GetSprite(ballInfo.describleSprite.name) != null)
            {
                describeImgTs.GetComponent<Image>().sprite = GameSpriteManager.GetInstance().GetSprite(ballInfo.describleSprite.name);
            }
            else  {
                describeImgTs.GetComponent<Image>().sprite = ballInfo.describleSprite;
            }
            unlockImg.GetComponent<Image>().sprite = ballInfo.unlockedSprite;
            lockedImg.GetComponent<Image>().sprite = ballInfo.lockedSprite;
            if (StoreManager.Instance.IsOwnerBall(ballInfo.id))
            {
                unlockImg.gameObject.SetActive(true);
                lockedImg.gameObject.SetActive(false);
            }
            else
            {
                unlockImg.gameObject.SetActive(false);
                lockedImg.gameObject.SetActive(true);
            }
            // The cell whose id equals the used ball id becomes selectBox, so a later click on
            // another cell can hide its marker.
            if (StoreManager.Instance.UsedBallId == ballInfo.id)
            {
                selectImg.gameObject.SetActive(true);
                selectBox = selectImg.gameObject;
            }
            else
            {
                selectImg.gameObject.SetActive(false);
            }
            // newBallObj, ballInfo and the image transforms are fresh locals each iteration, so
            // each listener acts on its own cell.
            newBallObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The click is tracked only when the skin is not already in use; the position sent
                // is the id modulo 100, e.g. id 203 gives 3.
                if (StoreManager.Instance.UsedBallId != ballInfo.id)
                {
                    int pos = ballInfo.id % 100;
                    SBTJManager.Instance.SBTJ("event_click", "skins_click", pos);
                }

                //已拥有皮肤
                if (StoreManager.Instance.IsOwnerBall(ballInfo.id))
                {
                    //选择皮肤
                    if (StoreManager.Instance.UsedBallId != ballInfo.id)
                    {
                        // Selecting moves the marker: the old selectBox is hidden, then this
                        // cell's BallSelectImg becomes selectBox and is shown. Clicking the skin
                        // already in use changes nothing.
                        UIManager.Instance.PlaySelectBallSound();
                        StoreManager.Instance.SetUsedBall(ballInfo.id);
                        selectBox.SetActive(false);
                        selectBox = newBallObj.transform.Find("BallSelectImg").gameObject;
                        selectBox.SetActive(true);
                    }
                }
                else
                {
                    //购买皮肤
                    UIManager.Instance.PlayBtnClickSound();
                    // Money balls are not bought here; the pay tip UI receives the id and sku, and
                    // this panel updates the cell's lock state only through updateMoneyBall.
                    UIManager.Instance.ShowPayTipUI(ballInfo.id,ballInfo.sku);
                }
            });
        }


        for (int i = 0; i < ShopManager.Instance.useDiamondBalls.Length; i++)
        {
            BallProducts ballInfo = ShopManager.Instance.useDiamondBalls[i];
            GameObject newBallObj = Instantiate(ballBuyPrefab, Vector3.zero, Quaternion.identity);
            newBallObj.transform.SetParent(scrollGrid);
            newBallObj.transform.localScale = Vector3.one;
            Transform describeImgTs = newBallObj.transform.Find("DescribleImg");
            Transform unlockImg = newBallObj.transform.Find("BallUnlockImg");
            Transform lockedImg = newBallObj.transform.Find("BallLockedImg");
            Transform selectImg = newBallObj.transform.Find("BallSelectImg");
            // Diamond balls take their description sprite straight from the data, without the
            // GameSpriteManager override used for money balls.
            describeImgTs.GetComponent<Image>().sprite = ballInfo.describleSprite;
            unlockImg.GetComponent<Image>().sprite = ballInfo.unlockedSprite;
            lockedImg.GetComponent<Image>().sprite = ballInfo.lockedSprite;
            if (StoreManager.Instance.IsOwnerBall(ballInfo.id))
            {
                unlockImg.gameObject.SetActive(true);
                lockedImg.gameObject.SetActive(false);
            }
            else
            {
                unlockImg.gameObject.SetActive(false);
                lockedImg.gameObject.SetActive(true);
            }
            if (StoreManager.Instance.UsedBallId == ballInfo.id)
            {
                selectImg.gameObject.SetActive(true);
                selectBox = selectImg.gameObject;
            }
            else
            {
                selectImg.gameObject.SetActive(false);
            }
            newBallObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (StoreManager.Instance.UsedBallId != ballInfo.id)
                {
                    // Diamond skins are numbered after the money skins: id modulo 100 plus the
                    // money-ball count, e.g. id 2 with 10 money balls gives 12.
                    int pos = ballInfo.id % 100+ ShopManager.Instance.useMoneyBalls.Length;
                    SBTJManager.Instance.SBTJ("event_click", "skins_click", pos);
                }

                //已拥有皮肤
                if (StoreManager.Instance.IsOwnerBall(ballInfo.id))
                {
                    //选择皮肤
                    if (StoreManager.Instance.UsedBallId != ballInfo.id)
                    {
                        UIManager.Instance.PlaySelectBallSound();
                        StoreManager.Instance.SetUsedBall(ballInfo.id);
                        selectBox.SetActive(false);
                        selectBox = newBallObj.transform.Find("BallSelectImg").gameObject;
                        selectBox.SetActive(true);
                    }
                }
                else
                {
                    //购买皮肤
                    UIManager.Instance.PlayBtnClickSound();
                    // Diamond purchases finish here. The price is converted to int, and if the
                    // balance covers it the diamonds are deducted, the ball is recorded as bought,
                    // its cell is unlocked and it becomes the used ball at once, moving the
                    // marker.
                    int price = (int)ballInfo.price;
                    if (DiamondManager.Instance.DiamondAmont >= price)
                    {
                        DiamondManager.Instance.SubDiamond(price);
                        StoreManager.Instance.BuyBall(ballInfo.id);
                        unlockImg.gameObject.SetActive(true);
                        lockedImg.gameObject.SetActive(false);

                        StoreManager.Instance.SetUsedBall(ballInfo.id);
                        selectBox.SetActive(false);
                        selectBox = newBallObj.transform.Find("BallSelectImg").gameObject;
                        selectBox.SetActive(true);
                        SBTJManager.Instance.SBTJ("others", "diamonds_change", 2, 2, 2);
                    }
                    else
                    {
                        // With too few diamonds only a tip appears and nothing is deducted.
                        UIManager.Instance.ShowTipUI(MultiLaguageString.tip_lack_of_diamonds);
                    }
                }
            });
        }

        // Runs once the grid is built, so the initial-ball flags and price match the stored
        // counter before isInit lets OnEnable refresh.
        UpdateAddInitBallState();
        isInit = true;
    }

    /// <summary>
    /// Buys the remove-ads product through the SDK; Update hides this button once IsNoAD reports
    /// true.
    /// </summary>
    public void OnRemoveAdsBtnClick() {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_BuyProduct(ShopManager.Instance.removeAdsForAdndroid);
        SBTJManager.Instance.SBTJ("event_click", "noads_click", 4);
    }
    public void OnBuyInitBallBtnClick()
    {

        // Nothing happens when ShopManager says no initial ball can be bought. With a positive
        // price the two checks exclude each other: a short balance shows the tip; otherwise
        // diamonds are deducted, one initial ball is added and the flags are redrawn. A price of
        // zero or less does nothing beyond the click sound.
        if (ShopManager.Instance.IsCanBuyInitBall())
        {
            UIManager.Instance.PlayBtnClickSound();
            int price = ShopManager.Instance.GetBuyInitBallPrice();
            if (price > 0 &&  DiamondManager.Instance.DiamondAmont < price)
            {
                UIManager.Instance.ShowTipUI(MultiLaguageString.tip_lack_of_diamonds);
            }
            if (price > 0 && DiamondManager.Instance.DiamondAmont >= price)
            {
                DiamondManager.Instance.SubDiamond(price);
                StoreManager.Instance.AddInitBall();
                UpdateAddInitBallState();
                SBTJManager.Instance.SBTJ("others", "diamonds_change", 2, 3, 3);
            }
        }
    }

    /// <summary>
    /// The tracking fields are set before the reward ad is requested with the ADDGOLD key.
    /// </summary>
    public void OnWatchRewardBtnClick() {
        SBTJManager.Instance.video_entrance_click_source = 6;
        SBTJManager.Instance.diamonds_change_remark = 2;
        SBTJManager.Instance.diamonds_change_number = 2;
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_ShowAdReward("ADDGOLD");
    }

    public void OnWatchRewardInstallBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        // Install-reward variant: the same ad call with its own key and true as the second
        // argument.
        SDKManager.Instance.U2M_ShowAdReward("ADDGOLDINSTALL",true);
    }

    public void OnBackBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.HideShopUI();
    }

    /// <summary>
    /// Polled every frame, so balance changes from purchases or ads show up without any explicit
    /// refresh call.
    /// </summary>
    void Update()
    {

        if (diamondLabel)
        {
           diamondLabel.text = DiamondManager.Instance.DiamondAmont.ToString();
        }
        if (BuyInitBallBtn)
        {
            // Disabling the Button component stops clicks while no initial ball can be bought.
            BuyInitBallBtn.enabled = ShopManager.Instance.IsCanBuyInitBall();
        }
        // desImg and removeAdsBtn are always in opposite states: the description shows once ads
        // are removed, and the buy button shows otherwise.
        if (SDKManager.Instance.IsNoAD())
        {
            desImg.SetActive(true);
            removeAdsBtn.SetActive(false);
        }
        else
        {
            desImg.SetActive(false);
            removeAdsBtn.SetActive(true);
        }
    }

    public void UpdateAddInitBallState()
    {
        // Flag i is shown while i+1 is at most the owned count; e.g. with 2 owned and 4 flags,
        // flags 0 and 1 are on and flags 2 and 3 are off.
        for (int i = 0; i < buyInitBallFg.Length; i++)
        {
            if (i + 1 <= StoreManager.Instance.OwnInitBallCounter)
            {
                buyInitBallFg[i].SetActive(true);
            }
            else
            {
                buyInitBallFg[i].SetActive(false);
            }
        }
        // The price is read again after any purchase, so the label shows the cost of the next
        // initial ball.
        int price = ShopManager.Instance.GetBuyInitBallPrice();
        if (price > 0)
        {
            buyInitBallNeedDiamondLabel.text = price.ToString();
        }
        else
        {
            buyInitBallNeedDiamondLabel.transform.parent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 刷新金币皮肤框
    /// </summary>
    public void updateMoneyBall()
    {
        // Re-reads ownership and the used id for the money-ball cells created in Start; entries
        // without a stored obj are skipped, and diamond cells are never touched here.
        for (int i = 0; i < ShopManager.Instance.useMoneyBalls.Length; i++)
        {
            BallProducts ballInfo = ShopManager.Instance.useMoneyBalls[i];
            if (ballInfo.obj)
            {
                Transform unlockImg = ballInfo.obj.transform.Find("BallUnlockImg");
                Transform lockedImg = ballInfo.obj.transform.Find("BallLockedImg");
                Transform selectImg = ballInfo.obj.transform.Find("BallSelectImg");
                unlockImg.GetComponent<Image>().sprite = ballInfo.unlockedSprite;
                lockedImg.GetComponent<Image>().sprite = ballInfo.lockedSprite;
                if (StoreManager.Instance.IsOwnerBall(ballInfo.id))
                {
                    unlockImg.gameObject.SetActive(true);
                    lockedImg.gameObject.SetActive(false);
                }
                else
                {
                    unlockImg.gameObject.SetActive(false);
                    lockedImg.gameObject.SetActive(true);
                }
                if (StoreManager.Instance.UsedBallId == ballInfo.id)
                {
                    // selectBox is checked here because it is still null if no cell matched the
                    // used id in Start.
                    if (selectBox)
                    {
                        selectBox.SetActive(false);
                    }
                    selectImg.gameObject.SetActive(true);
                    selectBox = selectImg.gameObject;
                }
                else
                {
                    selectImg.gameObject.SetActive(false);
                }
            }
        }
    }
}
