/*
 * Saves the unfinished round in PlayerPrefs, in two parts. The round's figures go into one
 * comma-separated string. Each live shape's x, y and value go under keys built from its
 * Element.saveName, next to a count per element. write collects the figures from ShapeManager,
 * Controller, ScoreManager and BallManager. Read replays the stored count of each element through
 * a callback, and Reset zeroes the counts and figures. ReadData fills paramaters in Awake, before
 * BallManager uses index and ballCounter.
 */
using System;
using System.Globalization;
using UnityEngine;

// The unfinished round: ShapeManager saves it after each move and resumes it on the next Play.
public class GameDataManager : MonoBehaviour
{
    // One shape pool and the key format of its saved shapes, e.g. "circle{0}".
    [Serializable]
    public class Element
    {
        public Pool elements;
        public string saveName;
    }

    // index 1 means no round is saved.
    public class Paramaters
    {
        /// <summary>
        /// A new Paramaters has index 1 and every other figure 0.
        /// </summary>
        public int index = 1, coinsCounter, squareCounter, TriangleCounter, bonusCounter, BBC, score, reliveCounter, addBallChance, ballCounter;
        public float envPositionY;
    }

    public static GameDataManager Instance { get; private set; }

    public Element[] elements;

    [HideInInspector] public Paramaters paramaters = new Paramaters();

    const string SaveKey = "game_data_save_key";

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
        ReadData();
    }

    // The figures are one line: the ints in field order, then the environment's y.
    void ReadData()
    {
        paramaters = new Paramaters();
        string[] s = PlayerPrefs.GetString(SaveKey, string.Empty).Split(',');
        // Any other field count, including the single empty field of a missing save, leaves the
        // defaults, that is no saved round.
        if (s.Length != 11) return;
        // All eleven fields pass through double and are truncated; v[10] goes unused because the y
        // is parsed again as a float.
        int[] v = Array.ConvertAll(s, x => (int)double.Parse(x, CultureInfo.InvariantCulture));
        paramaters = new Paramaters
        {
            index = v[0], coinsCounter = v[1], squareCounter = v[2], TriangleCounter = v[3], bonusCounter = v[4], BBC = v[5],
            score = v[6], reliveCounter = v[7], addBallChance = v[8], ballCounter = v[9],
            envPositionY = float.Parse(s[10], CultureInfo.InvariantCulture)
        };
    }

    void SaveData()
    {
        Paramaters p = paramaters;
        // The order here must match the indexes ReadData uses; "R" with the invariant culture
        // writes a y that parses back to the same float.
        PlayerPrefs.SetString(SaveKey, string.Join(",", p.index, p.coinsCounter, p.squareCounter, p.TriangleCounter, p.bonusCounter, p.BBC,
            p.score, p.reliveCounter, p.addBallChance, p.ballCounter, p.envPositionY.ToString("R", CultureInfo.InvariantCulture)));
        PlayerPrefs.Save();
    }

    static string CountKey(Element e)
    {
        // Formatting with "" drops the placeholder, so "circle{0}" gives "circlecount".
        return string.Format(e.saveName, "") + "count";
    }

    public void write()
    {
        ShapeManager sm = ShapeManager.Instance;
        paramaters = new Paramaters
        {
            index = sm.index, coinsCounter = sm.coinsCounter, squareCounter = sm.squareCounter, TriangleCounter = sm.triangleCounter,
            bonusCounter = sm.bonusCounter, BBC = sm.BBC, envPositionY = Controller.Instance.environment.GetPositionY(),
            score = ScoreManager.Instance.Score, reliveCounter = ScoreManager.Instance.RemainReliveCounter,
            addBallChance = ScoreManager.Instance.AddBallChance, ballCounter = BallManager.Instance.BallCounter
        };
        // Each live shape's x, y and value, under the keys LoadOldGame reads.
        foreach (Element e in elements)
        {
            // Only created nodes are counted, so saved keys run from 0 to n-1 with no gaps even
            // when the pool holds inactive nodes.
            int n = 0;
            foreach (Node node in e.elements.GetElements())
            {
                if (!node.states.create) continue;
                string key = string.Format(e.saveName, n++);
                // Positions are rounded to whole units, so 2.6 is stored as 3.
                PlayerPrefs.SetInt(key + "x", (int)System.Math.Round(node.GetPositionX()));
                PlayerPrefs.SetInt(key + "y", (int)System.Math.Round(node.GetPositionY()));
                // Each pool's live elements have to be Shape for this cast.
                PlayerPrefs.SetInt(key + "value", ((Shape)node).value);
            }
            // Keys left over from a longer earlier save stay, but Read stops at this count.
            PlayerPrefs.SetInt(CountKey(e), n);
        }
        SaveData();
    }

    public void Read(Action<Element, int> callback)
    {
        foreach (Element e in elements)
        {
            int n = PlayerPrefs.GetInt(CountKey(e), 0);
            // For index i, write stored the shape under saveName formatted with i, followed by x,
            // y or value.
            for (int i = 0; i < n; i++) callback(e, i);
        }
    }

    public void Reset()
    {
        paramaters = new Paramaters();
        // Only the counts are zeroed, which is enough for Read to replay nothing.
        foreach (Element e in elements) PlayerPrefs.SetInt(CountKey(e), 0);
        SaveData();
    }
}
