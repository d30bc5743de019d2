/*
 * Shows a purchase prompt for one ball. Show records the ball id and store sku, builds a
 * description from the ball's config and a dollar price from ShopManager, and then reveals the
 * matching preview object. The pay button buys the sku stored by the last Show call, so Show must
 * run first. Hide turns the panel and every preview off again.
 */
using UnityEngine;
using UnityEngine.UI;


public class PayTipUI : MonoBehaviour
{
    /// <summary>
    /// Links a ball id to the preview object that ShowRawImage turns on for it.
    /// </summary>
    [System.Serializable]
    public class PayAnimObject
    {
        public int id;
        public GameObject animObj;
    }

    public Text desLabel;
    public Text priceLabel;
    public PayAnimObject[] animObj;
    public Animator animator;

    public GameObject payTipAnimObj;

    private string ballSku;
    private int ballId;
    public void Show(int id,string sku)
    {
        this.gameObject.SetActive(true);
        payTipAnimObj.SetActive(true);
        ballId = id;
        ballSku = sku;

        BallConfig.BallConfigInfo ballInfo = BallConfig.GetInstance().GetBallConfigInfo(ballId);

        // A line is appended only for each feature the ball has. For example, initBallCnt 2 and
        // speedFactor 1.5 give the add-ball line plus the speed line with 150 ((int)(1.5 * 100)),
        // and destroyEffect 101 adds nothing more. A ball with none of these leaves the label
        // empty.
        string des = string.Empty;
        if (ballInfo.initBallCnt > 0)
        {
            des += MultiLaguageString.pay_tip_add_ball + "\n";
        }
        if (ballInfo.speedFactor > 1)
        {
            des += string.Format(MultiLaguageString.pay_tip_acc_speed + "\n", (int)(ballInfo.speedFactor * 100));
        }
        if (ballInfo.destroyEffect != 101)
        {
            des += MultiLaguageString.pay_tip_new_effect;
        }
        if (desLabel)
        {
            desLabel.text = des;
        }
        if (priceLabel)
        {
            double costUSD = ShopManager.Instance.GetPriceById(sku);
            // Formats 1.5 as $1.50; the decimal separator follows the current culture.
            string price = string.Format("${0:0.00}", costUSD);
            priceLabel.text = price;
        }

        ShowRawImage();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        payTipAnimObj.SetActive(false);
        HideRawImage();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void ShowRawImage()
    {
        if (animator)
        {
            // Restarts the PayTip state on layer 0 from normalized time 0, even if it was already
            // playing.
            animator.Play("PayTip", 0, 0);
        }

        // Exactly the entries whose id equals ballId end up active; if none match, every preview
        // is hidden.
        for (int i = 0; i < animObj.Length; i++)
        {
            if (ballId == animObj[i].id)
            {
                animObj[i].animObj.SetActive(true);
            }
            else
            {
                animObj[i].animObj.SetActive(false);
            }
        }
    }

    public void HideRawImage()
    {
        for (int i = 0; i < animObj.Length; i++)
        {
      
            animObj[i].animObj.SetActive(false);
            
        }
    }

    public void OnCloseBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.HidePayTipUI();
    }

    public void OnPayBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();        
        SDKManager.Instance.U2M_BuyProduct(ballSku);
    }
}
