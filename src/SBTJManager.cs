using UnityEngine;

// Analytics reporter: each event goes to the log.
public class SBTJManager : MonoBehaviour
{
    public static SBTJManager Instance { get; private set; }

    // Context the next video or diamond event reports.
    [HideInInspector] public int video_entrance_click_source;
    [HideInInspector] public int diamonds_change_remark;
    [HideInInspector] public int diamonds_change_number;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void SBTJ(string category, string name, params int[] values)
    {
        Debug.Log("SBTJ " + category + " " + name + (values.Length > 0 ? " " + string.Join(",", values) : ""));
    }
}
