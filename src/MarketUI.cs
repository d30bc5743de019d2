using UnityEngine;

/// <summary>
/// Market panel; it only handles closing itself.
/// </summary>
public class MarketUI : MonoBehaviour {
    [Header("shop ui component")]
    public GameObject[] productBtn;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClosedBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.HideMarketUI();
    }
}
