/*
 * Builds and runs the diamond shop. Start sizes the scroll grid for every ball in
 * ShopManager.useDiamondBalls and creates one cell per ball showing locked or unlocked art. Each
 * cell is wired to select an owned ball or buy an unowned one with diamonds. selectBox tracks the
 * highlighted cell, so at most one selection image is on after any click. A separate row buys
 * extra starting balls, and Update keeps the diamond label and that row's button state current
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopUI : MonoBehaviour
{
    [Header("shop ui component")]
    public Text diamondLabel;
    public Text buyInitBallNeedDiamondLabel;
    public GameObject[] productBtn;
    public Transform scrollGrid;
    public GameObject ballBuyPrefab;
    public GameObject[] buyInitBallFg;
    public Button BuyInitBallBtn;


    /// <summary>
    /// Selection image of the currently chosen cell, or null if no cell matched UsedBallId at build
    /// time. Every new selection hides it before pointing it at the new cell.
    /// </summary>
    private GameObject selectBox;

    private void Start()
    {
        GridLayoutGroup mGridLayoutGroup = scrollGrid.GetComponent<GridLayoutGroup>();
        float cellHeight = mGridLayoutGroup.cellSize.y + mGridLayoutGroup.spacing.y;
        int column = mGridLayoutGroup.constraintCount;
        // Rows round up: 10 balls over 3 columns give 10 % 3 = 1, so 3 + 1 = 4 rows. A
        // constraintCount of 0 throws on the division.
        int totalRow = ShopManager.Instance.useDiamondBalls.Length % column == 0 ? ShopManager.Instance.useDiamondBalls.Length / column : ShopManager.Instance.useDiamondBalls.Length / column + 1;

        // Height is rows times (cell + spacing) minus one trailing spacing, for example 4 × (200 +
        // 20) − 20 = 860. Only the height of sizeDelta changes.
        float value = totalRow * (cellHeight) - mGridLayoutGroup.spacing.y;
        scrollGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollGrid.GetComponent<RectTransform>().sizeDelta.x, value);




        for (int i = 0; i < ShopManager.Instance.useDiamondBalls.Length; i++)
        {
            BallProducts ballInfo = ShopManager.Instance.useDiamondBalls[i];

            GameObject newBallObj = GameObject.Instantiate(ballBuyPrefab, Vector3.zero, Quaternion.identity);
            newBallObj.transform.SetParent(scrollGrid);
            // Scale is reset to one after parenting, since SetParent keeps world scale by default.
            newBallObj.transform.localScale = Vector3.one;

            // The prefab must contain children named BallUnlockImg, BallLockedImg and
            // BallSelectImg; Find returns null for a missing one, and its first use throws.
            Transform unlockImg = newBallObj.transform.Find("BallUnlockImg");
            Transform lockedImg = newBallObj.transform.Find("BallLockedImg");
            Transform selectImg = newBallObj.transform.Find("BallSelectImg");
            unlockImg.GetComponent<Image>().sprite = ballInfo.unlockedSprite;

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

            // ballInfo, newBallObj and both images are declared inside the loop body, so each
            // listener keeps its own cell's values.
            newBallObj.GetComponent<Button>().onClick.AddListener(() => {
                UIManager.Instance.PlaySelectBallSound();
                if (StoreManager.Instance.IsOwnerBall(ballInfo.id))
                {
                    StoreManager.Instance.SetUsedBall(ballInfo.id);
                    
                    if (selectBox) selectBox.SetActive(false);

                    selectBox = newBallObj.transform.Find("BallSelectImg").gameObject;
                    selectBox.SetActive(true);
                }
                else
                {
                    // The unowned path plays this click sound on top of the select-ball sound.
                    UIManager.Instance.PlayBtnClickSound();

                    // The price is cast to int before comparing and subtracting, so a fractional
                    // price such as 99.9 becomes 99.
                    int price = (int)ballInfo.price;
                    if (DiamondManager.Instance.DiamondAmont >= price)
                    {
                        DiamondManager.Instance.SubDiamond(price);
                        StoreManager.Instance.BuyBall(ballInfo.id);


                        unlockImg.gameObject.SetActive(true);
                        lockedImg.gameObject.SetActive(false);

                        StoreManager.Instance.SetUsedBall(ballInfo.id);

                        if (selectBox) selectBox.SetActive(false);

                        selectBox = newBallObj.transform.Find("BallSelectImg").gameObject;
                        selectBox.SetActive(true);
                    }
                    else
                    {
                        UIManager.Instance.ShowTipUI(MultiLaguageString.tip_lack_of_diamonds);
                    }
                }
            });
        }



        UpdateAddInitBallState();

    }

    public void OnRemoveAdsBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_BuyProduct(ShopManager.Instance.removeAdsForAdndroid);

        SBTJManager.Instance.SBTJ("event_click", "noads_click", 4);
    }

    /// <summary>
    /// Nothing happens, not even the click sound, unless IsCanBuyInitBall() is true. It then
    /// charges only when the price is positive and affordable, and refreshes the row after the
    /// purchase.
    /// </summary>
    public void OnBuyInitBallBtnClick()
    {
        if (ShopManager.Instance.IsCanBuyInitBall())
        {
            UIManager.Instance.PlayBtnClickSound();
            int price = ShopManager.Instance.GetBuyInitBallPrice();
            if (price > 0)
            {
                if (DiamondManager.Instance.DiamondAmont >= price)
                {
                    DiamondManager.Instance.SubDiamond(price);
                    StoreManager.Instance.AddInitBall();

                    UpdateAddInitBallState();
                }
            }
        }
    }


    public void OnWatchRewardBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        SDKManager.Instance.U2M_ShowAdReward("ADDGOLD");
    }

    public void OnBackBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.HideShopUI();
    }

    void Update()
    {
        if (diamondLabel)
        {
            diamondLabel.text = DiamondManager.Instance.DiamondAmont.ToString();
        }

        if (BuyInitBallBtn)
        {
            // Disabling the Button component stops clicks while the button stays visible.
            BuyInitBallBtn.enabled = ShopManager.Instance.IsCanBuyInitBall();
        }
    }

    /// <summary>
    /// Marker i is lit when i + 1 ≤ OwnInitBallCounter; a count of 2 with four markers lights the
    /// first two. A price of 0 or less hides the price label's parent object.
    /// </summary>
    public void UpdateAddInitBallState()
    {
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
}
