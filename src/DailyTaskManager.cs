/*
 * Keeps today's daily task progress per task id in one PlayerPrefs string stamped with the day it
 * belongs to; on first use, a stamp from another day, or no stamp at all, drops the saved progress
 * and sets isNewDay. Gameplay code such as DiamondManager.SubDiamond reports amounts through
 * RefreshDailyData, which adds them to each task's matching target slot. GetDailyTaskList and
 * HasCompleteTask work out each task's state by comparing that progress with the config targets.
 * RewardedDailyTask sets the rewarded flag and pays the diamonds. Every public method calls Load
 * first, so calls made before Start still see the saved data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Targets, in the order of DailyTaskConfig.TaskInfo.taskValue.
public enum Daily_Value_Index
{
    DAILY_IDX_WATCHREWARD = 0,
    DAILY_IDX_USEDIAMONDS,
    DAILY_IDX_USESPEED,
    DAILY_IDX_USEBOMB,
    DAILY_IDX_SINGLESCORE,
}

public enum Task_State
{
    TASK_ST_DOING,
    TASK_ST_COMPLETE,
    TASK_ST_REWARDED,
}

// One row of DailyTaskUI.
public class DailyTask
{
    public int taskId;
    public string taskDescribe;
    public string processDescribe;
    public float processValue;
    public int diamondsCnt;
    public Task_State taskState;
}

// Today's daily tasks: progress towards each target, claimed rewards; starts over each day.
public class DailyTaskManager : MonoBehaviour
{
    public static DailyTaskManager Instance { get; private set; }

    [HideInInspector] public bool isNewDay = false;

    const string SaveKey = "daily_task_save_key";
    /// <summary>
    /// Both the number of target slots and the index of the rewarded flag, so every progress array
    /// has six entries.
    /// </summary>
    const int Rewarded = 5;

    // Per task id: the five target values reached, then 1 once rewarded.
    Dictionary<int, int[]> progress = new Dictionary<int, int[]>();
    /// <summary>
    /// The day the saved progress belongs to, from TimeUtils.GetTimeStamp and compared through
    /// ConvertLongToDateTime.
    /// </summary>
    long dayStamp;
    bool loaded = false;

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

    void Start()
    {
        Load();
    }

    static Dictionary<int, DailyTaskConfig.TaskInfo> Config
    {
        get { return DailyTaskConfig.GetInstance().TaskConfigDic; }
    }

    // Runs once, on first use: the config needs SDKManager's language.
    void Load()
    {
        if (loaded) return;
        loaded = true;
        // The config is loaded here only when it is still empty.
        if (Config.Count == 0) DailyTaskConfig.GetInstance().LoadTaskConfig();

        // Saved as "stamp;id:v0,v1,v2,v3,v4,rewarded;..."
        string[] parts = PlayerPrefs.GetString(SaveKey, string.Empty).Split(';');
        // An empty save splits into one empty part, which fails TryParse, so a first run takes the
        // new-day branch just like a stamp from an earlier day.
        if (long.TryParse(parts[0], out dayStamp) && TimeUtils.IsSameDay(TimeUtils.ConvertLongToDateTime(dayStamp), DateTime.Now))
        {
            for (int i = 1; i < parts.Length; i++)
            {
                string[] kv = parts[i].Split(':');
                // For example, "3:2,0,0,0,120,1" gives task 3 two watched rewards, a best score of
                // 120 and the rewarded flag.
                progress[int.Parse(kv[0])] = Array.ConvertAll(kv[1].Split(','), int.Parse);
            }
        }
        else
        {
            // Progress is still empty here, so the save holds only the new stamp; saving at once
            // keeps isNewDay from being raised again on the same day.
            dayStamp = TimeUtils.GetTimeStamp();
            isNewDay = true;
            SaveData();
        }
    }

    void SaveData()
    {
        StringBuilder sb = new StringBuilder(dayStamp.ToString());
        foreach (KeyValuePair<int, int[]> p in progress)
            sb.Append(';').Append(p.Key).Append(':').Append(string.Join(",", p.Value));
        PlayerPrefs.SetString(SaveKey, sb.ToString());
        PlayerPrefs.Save();
    }

    int[] Progress(int taskId)
    {
        int[] v;
        // A missing task gets a zeroed array that is stored in the dictionary, so changes made
        // through the returned array reach SaveData.
        if (!progress.TryGetValue(taskId, out v)) progress[taskId] = v = new int[Rewarded + 1];
        return v;
    }

    Task_State State(DailyTaskConfig.TaskInfo info)
    {
        int[] v = Progress(info.taskId);
        // The rewarded flag outranks progress, so a claimed task never reads as complete again.
        if (v[Rewarded] != 0) return Task_State.TASK_ST_REWARDED;
        for (int i = 0; i < Rewarded; i++)
        {
            // Any slot below its target keeps the task in progress; a target of 0 is already met
            // by zero progress.
            if (v[i] < info.taskValue[i]) return Task_State.TASK_ST_DOING;
        }
        return Task_State.TASK_ST_COMPLETE;
    }

    public void RefreshDailyData(Daily_Value_Index index, int value)
    {
        Load();
        int i = (int)index;
        foreach (DailyTaskConfig.TaskInfo info in Config.Values)
        {
            int[] v = Progress(info.taskId);
            // Rewarded tasks and tasks with no target in this slot stop counting.
            if (v[Rewarded] != 0 || info.taskValue[i] <= 0) continue;
            // A round's score counts by the best round, the others add up.
            v[i] = index == Daily_Value_Index.DAILY_IDX_SINGLESCORE ? Mathf.Max(v[i], value) : v[i] + value;
        }
        // The save runs after every report, even when no task changed.
        SaveData();
    }

    public List<DailyTask> GetDailyTaskList()
    {
        Load();
        List<DailyTask> list = new List<DailyTask>();
        foreach (DailyTaskConfig.TaskInfo info in Config.Values)
        {
            int[] v = Progress(info.taskId);
            int done = 0, total = 0;
            for (int i = 0; i < Rewarded; i++)
            {
                // Each slot counts only up to its target; with targets {2,0,0,0,500} and progress
                // {5,0,0,0,300}, done is 2+300=302 of 502, about 0.6.
                total += info.taskValue[i];
                done += Mathf.Min(v[i], info.taskValue[i]);
            }
            // A task whose targets sum to 0 shows as full rather than dividing by zero.
            list.Add(new DailyTask
            {
                taskId = info.taskId,
                taskDescribe = info.taskDescribe,
                processDescribe = done + "/" + total,
                processValue = total > 0 ? (float)done / total : 1f,
                diamondsCnt = info.taskRewardDiamond,
                taskState = State(info),
            });
        }
        return list;
    }

    public bool HasCompleteTask()
    {
        Load();
        foreach (DailyTaskConfig.TaskInfo info in Config.Values)
        {
            if (State(info) == Task_State.TASK_ST_COMPLETE) return true;
        }
        return false;
    }

    // A complete task gives its diamonds once.
    public bool RewardedDailyTask(int taskId)
    {
        Load();
        DailyTaskConfig.TaskInfo info;
        // Unknown ids, and tasks still in progress or already rewarded, return false without any
        // change.
        if (!Config.TryGetValue(taskId, out info) || State(info) != Task_State.TASK_ST_COMPLETE) return false;
        // The flag is saved before the diamonds are added.
        Progress(taskId)[Rewarded] = 1;
        SaveData();
        DiamondManager.Instance.AddDiamond(info.taskRewardDiamond);
        return true;
    }
}
