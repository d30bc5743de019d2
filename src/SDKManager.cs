/*
 * Bridges the game to the Android activity for ads, purchases, vibration, language and store
 * links, and receives the activity's results back through the M2U_ methods. A single persistent
 * instance is kept. Awake loads the device language into sprites and localized strings, and Start
 * reads the saved no-ad and first-launch flags that later gate ad calls. Game state changes toggle
 * the banner, while Update and OnApplicationFocus trigger interstitials after idle or background
 * periods. Reward and purchase callbacks dispatch into the diamond, ball, shape, shop and
 * controller singletons.
 */
using System;
using UnityEngine;

public class SDKManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so this keeps pointing at the first
	/// instance.
	/// </summary>
	public static SDKManager Instance
	{
		get;
		private set;
	}

	public string SysLanguage
	{
		get{ return sysLanguage; }
	}

    public const string appPkg = "com.melrira.bulletball";
    public const string googlePkg = "com.android.vending";

    public const int VIBRATOR_LIGHT = 0;
	public const int VIBRATOR_HEAVY = 1;
	public enum VibratorType { VIBRATOR_NORMAL_TIME = VIBRATOR_HEAVY }

	public const string ADDGOLD = "ADDGOLD";
	public const string ADDGOLDINSTALL = "ADDGOLDINSTALL";
	public const string ADDPINBALL = "ADDPINBALL";
    public const string RELIVE = "RELIVE";
	public const string ADDBALL = "ADDBALL";
	public const string CLEARLINE = "CLEARLINE";

	public const int HASAD = 0;
	public const int NOAD = 1;

	/// <summary>
	/// Holds HASAD or NOAD, loaded in Start and set to NOAD by a remove-ads purchase or restore;
	/// IsNoAD compares against it.
	/// </summary>
	int isNoAD;
	/// <summary>
	/// Zero until U2M_GetDuGameCount saves the first-launch flag; while it is zero the banner stays
	/// hidden.
	/// </summary>
	int isFirstStartUpGame;
	[HideInInspector]
	public bool IsHasMoreGame;//是否有游戏需要推荐
	[HideInInspector]
	public bool IsShowRedPoint;//是否显示红点
	[HideInInspector]
	public bool IsInterstitialLoadcomplelte;//全屏广告是否加载完成
	[HideInInspector]
	public bool IsShowInterstitialSplash;//是不是游戏开始前已经显示过
	[HideInInspector]
	public long noOpStartTime;
				

	/// <summary>
	/// Timestamp taken when focus is lost, or zero while focused.
	/// </summary>
	long enterBackTime;

	/// <summary>
	/// Set on the very first launch and never cleared in this class, so that session shows no
	/// banner even after the saved flag turns nonzero.
	/// </summary>
	bool firstNotShowBanner;

	/// <summary>
	/// Stays EN only until Awake overwrites it with the device language.
	/// </summary>
	string sysLanguage = "EN";

	void Awake()
	{
		// A second manager removes its whole GameObject at once, so only the first instance
		// answers callbacks.
		if(SDKManager.Instance)
		{
			GameObject.DestroyImmediate(this.gameObject);
		}
		else
		{
			SDKManager.Instance = this;
			GameObject.DontDestroyOnLoad(this.gameObject);
			// The language must be read before sprites and strings load, since both are chosen by
			// it.
			sysLanguage = U2M_GetLanguage();
			GameSpriteManager.GetInstance().LoadGameSprites(sysLanguage);
			MultiLaguageString.InitMultiLangaugeString(sysLanguage);
         }

         // This sits outside the if/else, so it runs for a duplicate about to be destroyed as
         // well.
         BuglyAgent.ConfigDebugMode(false);
         BuglyAgent.EnableExceptionHandler();
        
    }

	#region Listen to Game State
	void OnEnable()
	{
		Controller.GameStateChanged += OnGameStateChanged;
	}

	void OnDisable()
	{
		Controller.GameStateChanged -= OnGameStateChanged;
	}

	/// <summary>
	/// Pause is left out of both branches, so the banner keeps whatever state it had; for example,
	/// PLAYING to PAUSE leaves it shown. Any other state hides it.
	/// </summary>
	public void OnGameStateChanged(Game_State oldState, Game_State newState)
	{
		//show banner ad
		if (newState == Game_State.GAME_ST_PLAYING || newState == Game_State.GAME_ST_PINBALL)
		{
			SDKManager.Instance.U2M_ShowBannerAd();
		}
		//hide banner ad
		else if (!(newState == Game_State.GAME_ST_PAUSE))
		{
			SDKManager.Instance.U2M_HideBannerAd();
		}
	}
	#endregion

	// Use this for initialization
	void Start()
	{
		enterBackTime = 0;
		IsInterstitialLoadcomplelte = false;
		IsShowInterstitialSplash = false;
		isNoAD = PlayerPrefs.GetInt("ad_save_key", HASAD);
		isFirstStartUpGame = PlayerPrefs.GetInt("first_lunch_save_key", 0);
		noOpStartTime = TimeUtils.GetTimeStamp();

    }
	
	void Update()
	{
		// Fires once. Zeroing the start time stops repeats until noOpStartTime gets a new nonzero
		// stamp. For example, a start at 1000 passes the check at 1120.
		if (noOpStartTime != 0 && (TimeUtils.GetTimeStamp() - noOpStartTime) >= 120)
		{//两分钟没有操作就弹出
			noOpStartTime = 0;
			U2M_ShowAdChaping("interstitial_nooperation_show", "interstitial_nooperation");
			
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			// A stamp of 1000 and a return at 1180 passes. Focus gains with no recorded stamp,
			// such as the first one at startup, are skipped.
			if (enterBackTime != 0 && (TimeUtils.GetTimeStamp() - enterBackTime) >= 180)
			{//3分钟以上
				// Invoke finds the method by name, so renaming DelayShowInterstitial would stop
				// this ad without an error.
				base.Invoke("DelayShowInterstitial", 2f);
			}
			enterBackTime = 0;
		}
		else
		{
			enterBackTime = TimeUtils.GetTimeStamp();
		}
	}

	public void DelayShowInterstitial()
	{
		U2M_ShowAdChaping("interstitial_backstage_show", "interstitial_backstage");
	}
	public bool IsNoAD()
	{
		return isNoAD == NOAD;
	}
		
	public string U2M_GetLanguage()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// Uppercasing gives the same case as the EN default the field starts with.
		return jo.Call<string>("getLanguage").ToUpper();
	}

	public void U2M_Vibrator(int vibratorMode)
	{
		// The player's vibration setting gates every call. The mode is passed through as is, e.g.
		// VIBRATOR_LIGHT (0) or VIBRATOR_HEAVY (1).
		if (!SoundManager.Instance.IsVibratorOn())
		{
			return;
		}

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("vibrator", vibratorMode);
	}
		
	public void U2M_Restore()
	{
	}
		
	public bool U2M_IsInstallRewardMode()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		return jo.Call<bool>("isVideoInstallRewardMode");
	}
    

	/// <summary>
	/// Interstitials are skipped entirely for no-ad buyers. Otherwise the two keys go straight to
	/// the Java showAdChaping, as the idle and background callers use them.
	/// </summary>
	public void U2M_ShowAdChaping(string switchKey, string precentKey)
	{
		
		if (IsNoAD())
		{
			return;
		}

        U2M_EventInterstitialPreShow();

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("showAdChaping", switchKey, precentKey);
	}

	/// <summary>
	/// Unlike interstitials and banners, reward videos are not gated by IsNoAD. The mode string
	/// comes back in M2U_ShowAdRewardComplete to pick the reward.
	/// </summary>
	public void U2M_ShowAdReward(string mode, bool isNeedInstall = false)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("showAdReward", mode, isNeedInstall);
	}

	public void U2M_ShowBannerAd()
	{
		if (IsNoAD())
		{
			return;
		}

		// A banner needs three things: no remove-ads purchase, a saved first-launch flag, and a
		// session that is not the first launch.
		if (isFirstStartUpGame == 0 || firstNotShowBanner)
		{
			return;
		}	
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("showBannerAd");
	}

	public void U2M_HideBannerAd()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("hideBannerAd");
	}
	
	public void U2M_BuyProduct(string sku)
	{
		// The wait UI stays up until M2U_BuyOver hides it.
		UIManager.Instance.ShowWaitUI();

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("buyProduct", sku);
	}

	public void U2M_ConsumeProduct()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("consumeProduct");
	}

	public void U2M_GotoAppMarket()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("gotoAppMarket", appPkg, googlePkg);
	}

	public void U2M_GetDuGameCount()
	{
		int newGameCnt = 0;
		newGameCnt = 1;
		// With newGameCnt at 1, this branch runs on every call. Only the first call on a device
		// that has never saved the flag shows the red point and suppresses the banner.
		if(newGameCnt > 0)
		{
			IsHasMoreGame = true;
			isFirstStartUpGame = PlayerPrefs.GetInt("first_lunch_save_key", 0);
			if(isFirstStartUpGame == 0)
			{
				isFirstStartUpGame = 1;
				PlayerPrefs.SetInt("first_lunch_save_key", isFirstStartUpGame);
				PlayerPrefs.Save();
				IsShowRedPoint = true;
				firstNotShowBanner = true;
			}
		}
	}

	public void U2M_MoreGame()
	{
		IsShowRedPoint = false;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("moreGame");
	}
   
	public void U2M_EventPlayCnt()
	{
      
	}

	public void U2M_EventInterstitialPreShow()
	{
	}

    public void U2M_EventRewardPreShow()
    {
    }
    
	public void U2M_EventBuySuccess(string proID, double price)
	{
		
	}

	#region Callback from Android only for u3d
	//Diamonds not enough,watch video is not ready...
	public void M2U_RewardNotReady()
	{
		UIManager.Instance.ShowTipUI(MultiLaguageString.tip_no_video);
		// The video entrance click is logged with 2 on this path and with 1 after a completed
		// video.
		SBTJManager.Instance.SBTJ("event_click", "video_entrance_click", SBTJManager.Instance.video_entrance_click_source, 2, 0);
	}

	//reward video is play complete
	public void M2U_ShowAdRewardComplete(string str)
	{
		// Keys match the constants above. Any other string, RELIVE included, falls to the final
		// branch and revives the player. A null string throws on Equals.
		if (str.Equals(ADDGOLD))
		{
			// A plain video gives 40 diamonds; the install variant gives 80.
			DiamondManager.Instance.AddDiamond(40);

			UIManager.Instance.ShowTipUI(string.Format(MultiLaguageString.tip_add_diamonds, 40));
			SBTJManager.Instance.SBTJ("others", "diamonds_change", 1, SBTJManager.Instance.diamonds_change_remark, SBTJManager.Instance.diamonds_change_number);
		}
		else if (str.Equals(ADDGOLDINSTALL))
		{

			DiamondManager.Instance.AddDiamond(80);
			UIManager.Instance.ShowTipUI(string.Format(MultiLaguageString.tip_add_diamonds, 80));
			SBTJManager.Instance.SBTJ("others", "diamonds_change", 1, SBTJManager.Instance.diamonds_change_remark, SBTJManager.Instance.diamonds_change_number);
		}
		else if (str.Equals(ADDPINBALL))
		{
			// Grants one pinball and starts pinball mode at once.
			PinBallManager.Instance.AddPinBallCounter(1);
			Controller.Instance.OnPinBall();
		}
		else if (str.Equals(ADDBALL))
		{
			BallManager.Instance.VideoAddBall();
			UIManager.Instance.ShowTipUI(MultiLaguageString.tip_add_ball);
		}
		else if(str.Equals(CLEARLINE))
		{
			ShapeManager.Instance.VideoClearLine();
		}
		else
		{
			Controller.Instance.OnGameRelive();
		}

		// Every completed video, whatever the key, counts toward the daily watch-reward task.
		DailyTaskManager.Instance.RefreshDailyData(Daily_Value_Index.DAILY_IDX_WATCHREWARD, 1);

		SBTJManager.Instance.SBTJ("event_click", "video_entrance_click", SBTJManager.Instance.video_entrance_click_source, 1, 0);

	}

	// Receive the result from processing for buying product,
	public void M2U_Buycompleted(string productId)
	{
		// Either platform's remove-ads id turns ads off for good: the flag is saved and the banner
		// hidden now. Other ids go to ShopManager.
		if (productId == ShopManager.Instance.removeAdsForAdndroid || productId == ShopManager.Instance.removeAdsForIos)
		{
			isNoAD = NOAD;
			PlayerPrefs.SetInt("ad_save_key", isNoAD);
			PlayerPrefs.Save();
			U2M_HideBannerAd();
		}
		else
		{
			ShopManager.Instance.BuyComplete(productId);
		}

		// The price is looked up for every product, remove-ads included.
		double price = ShopManager.Instance.GetPriceById(productId);
		U2M_EventBuySuccess(productId, price);
	}

	public void M2U_RefreshMoreGame(string showRed)
	{

		IsHasMoreGame = true;

		// Only the exact string "true" turns the red point on; anything else leaves the current
		// value.
		if (showRed == "true")
		{
			IsShowRedPoint = true;
		}
	}

	public void M2U_BuyOver()
	{
		UIManager.Instance.HideWaitUI();
	}

	public void M2U_IniterstitialLoadComplete(string msg)
	{
		// Start resets this to false; nothing else in this class sets it back.
		IsInterstitialLoadcomplelte = true;
	}

	public void M2U_RestoreCompelete(string sku)
	{
		// Same remove-ads handling as a purchase, but the banner is not hidden here; later
		// U2M_ShowBannerAd calls just return early.
		if (sku == ShopManager.Instance.removeAdsForAdndroid || sku == ShopManager.Instance.removeAdsForIos)
		{
			isNoAD = NOAD;
			PlayerPrefs.SetInt("ad_save_key", isNoAD);
			PlayerPrefs.Save();
		}
		else
		{
			ShopManager.Instance.RestoreComplete(sku);
		}
	}
	#endregion

}
