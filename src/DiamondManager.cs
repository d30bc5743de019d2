/*
 * Holds the diamond balance as a singleton: it is read from PlayerPrefs in Awake and written back
 * after every change, and spending is also reported to the daily tasks.
 */
using UnityEngine;

// The player's diamonds, kept between runs.
public class DiamondManager : MonoBehaviour
{
    public static DiamondManager Instance { get; private set; }

    public int DiamondAmont { get; private set; }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
        // The same key that SaveData writes; a first run starts at 0.
        DiamondAmont = PlayerPrefs.GetInt("diamond_save_key", 0);
    }

    public void AddDiamond(int n)
    {
        DiamondAmont += n;
        SaveData();
    }

    // Spending counts for the daily tasks.
    public void SubDiamond(int n)
    {
        DiamondAmont -= n;
        SaveData();
        // The amount spent, not the new balance, counts towards the diamonds target.
        DailyTaskManager.Instance.RefreshDailyData(Daily_Value_Index.DAILY_IDX_USEDIAMONDS, n);
    }

    void SaveData()
    {
        PlayerPrefs.SetInt("diamond_save_key", DiamondAmont);
        PlayerPrefs.Save();
    }
}
