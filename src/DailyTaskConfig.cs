/*
 * Loads daily task definitions from a JSON text resource chosen by the system language and indexes
 * them by task id. LoadTaskConfig walks the "data" array and builds one TaskInfo per element. Each
 * TaskInfo gets exactly five counter values in a fixed order, with 0 for any missing one. Elements
 * without a nonzero id are dropped. The dictionary is never cleared, so the loader is meant to run
 * once.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class DailyTaskConfig
{
    private static DailyTaskConfig instance;

    /// <summary>
    /// Keys are task ids read from the JSON; 0 never appears as a key.
    /// </summary>
    private Dictionary<int, TaskInfo> taskConfigDic = new Dictionary<int, TaskInfo>();
    
    public Dictionary<int, TaskInfo> TaskConfigDic
    {
        get
        {
            return taskConfigDic;
        }
    }
    
    public static DailyTaskConfig GetInstance()
    {
        if (instance == null)
        {
            instance = new DailyTaskConfig();
        }
        return instance;
    }

    public void LoadTaskConfig()
    {
        string dailyTaskFilePath = MultiLanguageTool.GetDailyTaskConfigFilePath(SDKManager.Instance.SysLanguage);
        // If no resource exists at that path, Resources.Load returns null and the next line throws
        // NullReferenceException.
        TextAsset ta = Resources.Load<TextAsset>(dailyTaskFilePath);
        string str = ta.text;
        JsonData rootJson = JsonMapper.ToObject(str);
        // Each element of the "data" array describes one task.
        JsonData dataJson = rootJson["data"];
        for (int i = 0; i < dataJson.Count; ++i)
        {
            JsonData unitJson = dataJson[i];
            TaskInfo unitTaskInfo = new TaskInfo();
            if (unitJson.ContainsKey("id"))
            {
                // The value is parsed from its string form, so non-numeric text throws
                // FormatException.
                unitTaskInfo.taskId = int.Parse(unitJson["id"].ToString());
            }
            if (unitJson.ContainsKey("describe"))
            {
                unitTaskInfo.taskDescribe = unitJson["describe"].ToString();
            }
            if (unitJson.ContainsKey("diamonds"))
            {
                unitTaskInfo.taskRewardDiamond = int.Parse(unitJson["diamonds"].ToString());
            }
            // Each element adds exactly five values to taskValue, in this order: watchReward,
            // useDiamonds, useSpeed, useBomb, singleScore. A missing key adds 0 so the positions
            // stay fixed; for example, {"id":3,"useBomb":2} gives [0,0,0,2,0].
            if (unitJson.ContainsKey("watchReward"))
            {
                unitTaskInfo.taskValue.Add(int.Parse(unitJson["watchReward"].ToString()));
            }
            else
            {
                unitTaskInfo.taskValue.Add(0);
            }
            if (unitJson.ContainsKey("useDiamonds"))
            {
                unitTaskInfo.taskValue.Add(int.Parse(unitJson["useDiamonds"].ToString()));
            }
            else
            {
                unitTaskInfo.taskValue.Add(0);
            }
            if (unitJson.ContainsKey("useSpeed"))
            {
                unitTaskInfo.taskValue.Add(int.Parse(unitJson["useSpeed"].ToString()));
            }
            else
            {
                unitTaskInfo.taskValue.Add(0);
            }
            if (unitJson.ContainsKey("useBomb"))
            {
                unitTaskInfo.taskValue.Add(int.Parse(unitJson["useBomb"].ToString()));
            }
            else
            {
                unitTaskInfo.taskValue.Add(0);
            }
            if (unitJson.ContainsKey("singleScore"))
            {
                unitTaskInfo.taskValue.Add(int.Parse(unitJson["singleScore"].ToString()));
            }
            else
            {
                unitTaskInfo.taskValue.Add(0);
            }
            // An element without an id keeps the default 0 and is skipped. Add throws
            // ArgumentException on a repeated id, and that includes every id on a second call.
            if (unitTaskInfo.taskId != 0)
            {
                taskConfigDic.Add(unitTaskInfo.taskId, unitTaskInfo);
            }
        }
    }

    public class TaskInfo
    {
        public int taskId;
        public string taskDescribe;
        public int taskRewardDiamond;
        /// <summary>
        /// Created inline so the loader can add values to it directly.
        /// </summary>
        public List<int> taskValue = new List<int>();
    }
}
