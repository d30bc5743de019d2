/*
 * Holds one persistent ticket count: the first instance loads it from PlayerPrefs and becomes
 * Instance, any later copy destroys its own object, and each add or spend is saved at once.
 */
using UnityEngine;

// Pinball tickets, kept between runs; a new install has one.
public class PinBallManager : MonoBehaviour
{
    public static PinBallManager Instance { get; private set; }

    public int PinBallCounter { get; private set; }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
        PinBallCounter = PlayerPrefs.GetInt("pinball_save_key", 1);
    }

    public void AddPinBallCounter(int n)
    {
        PinBallCounter += n;
        SaveData();
    }

    public void SubPinBallCounter()
    {
        // Spending at zero keeps 0.
        PinBallCounter = Mathf.Max(0, PinBallCounter - 1);
        SaveData();
    }

    void SaveData()
    {
        PlayerPrefs.SetInt("pinball_save_key", PinBallCounter);
        PlayerPrefs.Save();
    }
}
