/*
 * Links store product ids to ball unlocks and diamond grants, and answers the price and sprite
 * lookups the shop needs. Purchases and restores arrive as SKU strings matched against the
 * inspector arrays, while the id list built in Start feeds random sprite picks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour
{

    public static ShopManager Instance { get; private set; }


    [Header("remove ads for android")]
    public string removeAdsForAdndroid;
    public float priceForAndroid;

    [Header("remove ads for ios")]
    public string removeAdsForIos;
    public float priceForIos;

    [Header("buy ball money")]
    public BallProducts[] useMoneyBalls;

    [Header("buy ball diamond")]
    public BallProducts[] useDiamondBalls;

    [Header("diamond purchase")]
    public DiamondPurchase[] diamondPurchase;

    /// <summary>
    /// Ball ids for GetRandomBallSprite: every money ball plus each diamond ball except id 1001.
    /// </summary>
    private List<int> ballIdList = new List<int>();

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    void Start()
    {
        for (int i = 0; i < useMoneyBalls.Length; i++)
        {
            ballIdList.Add(useMoneyBalls[i].id);
        }

        for (int i = 0; i < useDiamondBalls.Length; i++)
        {
            if (useDiamondBalls[i].id != 1001)
            {
                ballIdList.Add(useDiamondBalls[i].id);
            }
        }
    }

    /// <summary>
    /// Both arrays are searched, so a SKU present in each gets both effects. A ball purchase
    /// unlocks and equips the ball and refreshes the shop; a diamond pack adds its value, shows a
    /// tip and reports the change.
    /// </summary>
    public void BuyComplete(string sku)
    {
        for (int i = 0; i < useMoneyBalls.Length; i++)
        {
            if (sku == useMoneyBalls[i].sku)
            {
                StoreManager.Instance.BuyBall(useMoneyBalls[i].id);
                StoreManager.Instance.SetUsedBall(useMoneyBalls[i].id);
                UIManager.Instance.updateShopUI();

                UIManager.Instance.HidePayTipUI();
                break;
            }
        }

        for (int i = 0; i < diamondPurchase.Length; ++i)
        {
            if (sku == diamondPurchase[i].sku)
            {
                DiamondManager.Instance.AddDiamond(diamondPurchase[i].value);

                string info = string.Format(MultiLaguageString.tip_add_diamonds, diamondPurchase[i].value);
                UIManager.Instance.ShowTipUI(info);

                SBTJManager.Instance.SBTJ("others", "diamonds_change", 1,
                                          SBTJManager.Instance.diamonds_change_remark, SBTJManager.Instance.diamonds_change_number);

                break;
            }
        }
    }

    /// <summary>
    /// Restores only unlock money balls: nothing is equipped and diamond packs are not granted
    /// again.
    /// </summary>
    public void RestoreComplete(string sku)
    {
        for (int i = 0; i < useMoneyBalls.Length; i++)
        {
            if (sku == useMoneyBalls[i].sku)
            {
                StoreManager.Instance.BuyBall(useMoneyBalls[i].id);
                break;
            }
        }
    }


    /// <summary>
    /// Checks the two remove-ads ids first, then ball SKUs, then diamond SKUs; an unknown id
    /// returns 0.
    /// </summary>
    public double GetPriceById(string proId)
    {
        if (proId.Equals(removeAdsForAdndroid))
        {
            return priceForAndroid;
        }
        else if (proId.Equals(removeAdsForIos))
        {
            return priceForIos;
        }

        for (int i = 0; i < useMoneyBalls.Length; i++)
        {
            if (useMoneyBalls[i].sku.Equals(proId))
            {
                return useMoneyBalls[i].price;
            }
        }

        for (int i = 0; i < diamondPurchase.Length; ++i)
        {
            if (diamondPurchase[i].sku.Equals(proId))
            {
                return diamondPurchase[i].price;
            }
        }


        return 0;
    }


    /// <summary>
    /// Diamond balls are searched before money balls; an unmatched id gets the first diamond ball's
    /// sprite.
    /// </summary>
    public Sprite GetBallSpriteById(int ballId)
    {
        for (int i = 0; i < useDiamondBalls.Length; i++)
        {
            if (useDiamondBalls[i].id == ballId)
            {
                return useDiamondBalls[i].unlockedSprite;
            }
        }

        for (int i = 0; i < useMoneyBalls.Length; i++)
        {
            if (useMoneyBalls[i].id == ballId)
            {
                return useMoneyBalls[i].unlockedSprite;
            }
        }

        // just for not return null
        return useDiamondBalls[0].unlockedSprite;
    }

    /// <summary>
    /// Another init ball can be bought while fewer than five are owned.
    /// </summary>
    public bool IsCanBuyInitBall()
    {
        return StoreManager.Instance.OwnInitBallCounter < 5;
    }

    /// <summary>
    /// Price doubles per owned ball: owning 1 costs 500 and owning 4 costs 4000, while 0, 5 or any
    /// other count yields 0.
    /// </summary>
    public int GetBuyInitBallPrice()
    {
        int ret;
        switch (StoreManager.Instance.OwnInitBallCounter)
        {
            case 1:
                ret = 500;
                break;
            case 2:
                ret = 1000;
                break;
            case 3:
                ret = 2000;
                break;
            case 4:
                ret = 4000;
                break;
            case 5:
                ret = 0;
                break;
            default:
                ret = 0;
                break;
        }
        return ret;
    }


    /// <summary>
    /// Falls back to ball 1002 when the drawn index is not below the list size.
    /// </summary>
    public Sprite GetRandomBallSprite()
    {
        int listNum = ballIdList.Count;
        int ballNum = Math.Random(0, listNum - 1);
        int ballId = 1002;
        if (ballNum < listNum)
        {
            ballId = ballIdList[ballNum];
        }

        return GetBallSpriteById(ballId);
    }


}
