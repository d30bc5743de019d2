/*
 * Holds a fixed table of ball settings keyed by integer ball id, shared through one lazily created
 * instance. Init fills the table, and GetBallConfigInfo reads from it. Init has to run before any
 * lookup, because the fallback entry 1001 only exists after Init. An id that is not in the table
 * gets the 1001 entry instead.
 */
using System.Collections.Generic;

public class BallConfig
{
    /// <summary>
    /// Created on the first GetInstance call and reused after that.
    /// </summary>
    private static BallConfig instance;

    private Dictionary<int, BallConfigInfo> ballConfigDic = new Dictionary<int, BallConfigInfo>();

    /// <summary>
    /// Returns the live dictionary itself, so any change a caller makes also changes later lookups.
    /// </summary>
    public Dictionary<int, BallConfigInfo> BallConfigDic
    {
        get
        {
            return ballConfigDic;
        }
    }

    public static BallConfig GetInstance()
    {
        if (instance == null) {
            instance = new BallConfig();
        }
        return instance;
    }

    public void Init()
    {
        // Clearing first lets Init run again without Add throwing on keys that are already there.
        ballConfigDic.Clear();
        // Ids 1101–1106 differ in speed, starting count and effect; ids 1001–1027 all use 1.0f, 0,
        // 101.
        ballConfigDic.Add(1101, new BallConfigInfo(1.0f, 1, 101));
        ballConfigDic.Add(1102, new BallConfigInfo(1.6f, 0, 101));
        ballConfigDic.Add(1103, new BallConfigInfo(1.0f, 0, 102));
        ballConfigDic.Add(1104, new BallConfigInfo(1.0f, 1, 103));
        ballConfigDic.Add(1105, new BallConfigInfo(1.6f, 0, 104));
        ballConfigDic.Add(1106, new BallConfigInfo(2.0f, 0, 101));
        ballConfigDic.Add(1001, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1002, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1003, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1004, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1005, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1006, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1007, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1008, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1009, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1010, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1011, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1012, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1013, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1014, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1015, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1016, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1017, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1018, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1019, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1020, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1021, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1022, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1023, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1024, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1025, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1026, new BallConfigInfo(1.0f, 0, 101));
        ballConfigDic.Add(1027, new BallConfigInfo(1.0f, 0, 101));
    }

    /// <summary>
    /// Returns the entry for ballId when it exists; otherwise returns entry 1001.
    /// </summary>
    public BallConfigInfo GetBallConfigInfo(int ballId)
    {
        // An unknown id such as 9999 returns the 1001 entry (1.0f, 0, 101). If Init has not run,
        // the fallback lookup itself throws KeyNotFoundException because the table is empty.
        if (ballConfigDic.ContainsKey(ballId)) {
            return ballConfigDic[ballId];
        }
        return ballConfigDic[1001];
    }

    /// <summary>
    /// Plain data holder. The constructor arguments map in order: speed to speedFactor, ballCnt to
    /// initBallCnt, effect to destroyEffect.
    /// </summary>
    public class BallConfigInfo
    {
        public float speedFactor;
        public int initBallCnt;
        public int destroyEffect;

        public BallConfigInfo(float speed, int ballCnt, int effect)
        {
            speedFactor = speed;
            initBallCnt = ballCnt;
            destroyEffect = effect;
        }
    }
}
