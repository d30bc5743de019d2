/*
 * Rebuilds the daily-task list each time the panel is enabled. It sizes the scroll content, takes
 * one DailyTaskNode per task from the pool, and sets each row's background, texts, progress fill
 * and claim state. Claiming goes through DailyTaskManager, and on success the row switches to the
 * claimed badge in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DailyTaskUI : MonoBehaviour {
    public Transform scrollGrid;
	public Pool ItemPool;

    public Image titleImg;

    // Use this for initialization
    void Start () {
        if (titleImg)
        {
            if (GameSpriteManager.GetInstance().GetSprite("daily") != null)
            {
                titleImg.sprite = GameSpriteManager.GetInstance().GetSprite("daily");
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
	{
		// Returns the previous rows to the pool so that enabling the panel again does not
		// duplicate them.
		ItemPool.Clear();
        List<DailyTask> taskList = DailyTaskManager.Instance.GetDailyTaskList();
        //设置节点列表容器的尺寸
        GridLayoutGroup grid = scrollGrid.GetComponent<GridLayoutGroup>();
        float offset = grid.cellSize.y + grid.spacing.y;
        // Height counts one cell plus one spacing per task. With cellSize.y 100, spacing.y 10 and
        // 5 tasks it is 550, and the width stays as it was.
        float h =  taskList.Count * offset; 
        scrollGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollGrid.GetComponent<RectTransform>().sizeDelta.x, h);
        
        for (int i = 0; i < taskList.Count ; i++)
        {
			DailyTaskNode child = (DailyTaskNode)ItemPool.Create ();
            child.transform.SetParent(scrollGrid);
            child.transform.localScale =Vector3.one;
            DailyTask dt = taskList[i];
			if (i % 2 == 0) 
			{
				child.bg01.SetActive(true);
				child.bg02.SetActive(false);
			} 
			else 
			{
				child.bg01.SetActive(false);
				child.bg02.SetActive(true);
			}
            if (dt.taskState == Task_State.TASK_ST_REWARDED)
            {
                child.getBtn.gameObject.SetActive(false);
                child.gotImg.SetActive(true);
            }
            else
            {
				child.getBtn.gameObject.SetActive(true);
				child.gotImg.SetActive(false);
                // Unfinished tasks keep a visible but disabled button, and only TASK_ST_COMPLETE
                // gets a clickable one.
                if (dt.taskState != Task_State.TASK_ST_COMPLETE)
                {
					child.getBtn.interactable = false;
                }
                else
                {
					child.getBtn.interactable = true;
					// The closure captures this task and this row, and the node's OnDestroy
					// removes it again.
					child.getBtn.onClick.AddListener(() =>
                        {
                            UIManager.Instance.PlayBtnClickSound();
                            // The row flips to the badge only when the manager accepts the reward.
                            if(DailyTaskManager.Instance.RewardedDailyTask(dt.taskId))
                            {
                                child.getBtn.gameObject.SetActive(false);
                                child.gotImg.SetActive(true);
                                // Reports taskId % 100, so a taskId of 1203 is sent as 3.
                                SBTJManager.Instance.SBTJ("event_click", "daily_missions_click", dt.taskId % 100, 0, 0);
                            }
                            
                        
                        }
                    );
                }
                
            }
            child.decribeLabel.text = dt.taskDescribe;
            child.processLabel.text = dt.processDescribe;
			// processValue goes straight into fillAmount, which Unity clamps to 0..1.
			child.slider.fillAmount = dt.processValue;
            child.rewardLable.text = dt.diamondsCnt.ToString();
        }
    }

    public void OnCloseBtnClick()
    {
        UIManager.Instance.PlayBtnClickSound();
        UIManager.Instance.HideDailyTaskUI();
    }
}
