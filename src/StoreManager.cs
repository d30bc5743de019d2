/*
 * Keeps the player's store state in one instance that survives scene loads. The state covers owned
 * ball ids, the ball in use, a counter of free starting balls and two one-time guard flags. Each
 * change is written to PlayerPrefs at once, and ReadData reloads everything whenever the component
 * is enabled. Owned balls are stored as one string of ids, each followed by '#'.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour {
	// Singlenton instance object
	public static StoreManager Instance {get; private set;}

    //触发免费领取球的vedio广告次数
    private int ownInitBallCounter = 0;

   //当前使用的球的ID
	private int usedBallId = 0;

    //是否触发封存球炸弹
    private int guardStateBomb = 0;
    //是否触发封存球速度
    private int guardStateSpeed = 0;

	//用户拥有的球
	private List<int> ownBalls = new List<int>();

	private object lockobj = new object();

    public int OwnInitBallCounter
    {
        get { return ownInitBallCounter; }
    }
    public int UsedBallId
    {
        get { return usedBallId; }
    }

    public int GuardStateBomb
    {
        get { return guardStateBomb; }
    }

    public int GuardStateSpeed {
        get { return guardStateSpeed; }
    }

    /// <summary>
    /// A second instance destroys its GameObject, so Instance keeps pointing at the first one.
    /// </summary>
    void Awake(){
    	if(Instance != null){
    		Destroy(gameObject);
    		return;
    	}
    	Instance = this;
    	DontDestroyOnLoad(this);
    }

	void OnEnable(){
		ReadData();
	}

    void Start()
    {
        SDKManager.Instance.U2M_ConsumeProduct();
    }

	/// <summary>
	/// 设置当前使用的球
	/// </summary>
	public void SetUsedBall(int ballId){
		//更换同种形状的球
		if (ballId != usedBallId) {
			// The old id is kept so BallManager receives both the previous and the new ball.
			// usedBallId is updated before that call.
			int oldBallId = usedBallId;
			usedBallId = ballId;
			PlayerPrefs.SetInt ("used_ball_save_key", usedBallId);
			PlayerPrefs.Save ();
			BallManager.Instance.OnChangeBallSprite (oldBallId, usedBallId);
		}
	}

    //增加一个初始球
    public void AddInitBall(){
        // The counter starts from 1 on a fresh save because ReadData uses 1 as its default.
        ownInitBallCounter++;
        PlayerPrefs.SetInt("initballcounter_save_key", ownInitBallCounter);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 增加新的球
    /// </summary>
    /// <param name="ballId">Ball identifier.</param>
    public void BuyBall(int ballId){
		// Duplicate ids are ignored. A new id causes the whole list to be saved again.
		if (!IsOwnerBall (ballId)) {
			ownBalls.Add (ballId);
			SaveData ();
		}
	}

	/// <summary>
	/// 是否拥有某种球
	/// </summary>
	/// <returns><c>true</c>, if owner ball was ised, <c>false</c> otherwise.</returns>
	/// <param name="ballId">Ball identifier.</param>
	public bool IsOwnerBall(int ballId){
		return ownBalls.Contains (ballId);
	}

    /// <summary>
    /// 阻止球被吞噬
    /// </summary>
    public void ChangeGuardStateBomb()
    {
        // The flag is set to 1 and never cleared here, so UIManager grants the matching guard
        // reward only once per save.
        guardStateBomb = 1;

        PlayerPrefs.SetInt("guard_save_key", guardStateBomb);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// 阻止速度减慢
    /// </summary>
    public void ChangeGuardStateSpeed()
    {
        guardStateSpeed = 1;

        PlayerPrefs.SetInt("guard_speed_save_key", guardStateSpeed);

        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData(){
		string data = DataToString ();
		PlayerPrefs.SetString ("own_ball_save_key", data);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// 读取数据
	/// </summary>
	public void ReadData(){
		// On a first run, the defaults put ball 1001 in use and set the starting-ball count to 1.
		usedBallId = PlayerPrefs.GetInt("used_ball_save_key", 1001);

        ownInitBallCounter = PlayerPrefs.GetInt("initballcounter_save_key", 1);

        string data = PlayerPrefs.GetString ("own_ball_save_key", string.Empty);
		// SetData appends, so the owned list is cleared first.
		ownBalls.Clear();
		SetData (data);

		//没有拥有的球，要生成一个初始球
		if(ownBalls.Count == 0){
			// An empty or missing save still leaves ball 1001 owned, and that is written back at
			// once.
			ownBalls.Add (1001);
			SaveData ();
		}

        guardStateBomb = PlayerPrefs.GetInt("guard_save_key", 0);

        guardStateSpeed = PlayerPrefs.GetInt("guard_speed_save_key", 0);
    }

	/// <summary>
	/// 数据转换为字符串
	/// </summary>
	/// <returns>The to string.</returns>
	private string DataToString(){
		lock (lockobj) {
			var str = string.Empty;
			// For example, [1001, 1005] becomes "1001#1005#", with a trailing '#'.
			for (int i = 0; i < ownBalls.Count; i++) {
				str += ownBalls [i] + "#";
			}
			return str;
		}
	}

	/// <summary>
	/// 根据存储的字符串给数据赋值
	/// </summary>
	/// <param name="dataStr">Data string.</param>
	private void SetData(string dataStr){
		lock (lockobj) {
			if (dataStr != null && dataStr != string.Empty) {
				// Splitting "1001#1005#" yields "1001", "1005" and an empty last piece, which is
				// skipped below.
				var strs = dataStr.Split ('#');
				for (int i = 0; i < strs.Length; i++) {
					if (strs [i] != null && strs [i] != string.Empty) {
						// int.Parse throws FormatException on any non-numeric piece, which would
						// stop ReadData partway through.
						int ballId = int.Parse (strs [i]);
						ownBalls.Add (ballId);
					}
				}
			}
		}
	}
}
