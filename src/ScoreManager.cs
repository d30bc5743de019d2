/*
 * Tracks the current score, the best score and the per-shot score, plus revive and add-ball
 * allowances. AddScore raises the score and updates the in-memory best. For scoring during play,
 * it also feeds the per-shot total that triggers great and excellent effects. ResetScoreOneShoot
 * must run before each shot to capture the ball count. The best score is read from prefs in Start
 * and written only by SaveBestScore.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance { get; private set; }
    int score;
    int bestScore;
    bool hasNewBestScore = false;

    public int Score {
		get{ return score;}
		private set{ score = value;}
	}


    int scoreOneShoot;

    int remainReliveCouner = 2;
	public int RemainReliveCounter{
		get{return remainReliveCouner;}
		set{ remainReliveCouner = value;}
	}

	int addBallChance = 1;
	public int AddBallChance{
		get{return addBallChance;}
		set{addBallChance = value;}
	}

    int ballsOneShoot = 1;

    public int BestScore
    {
        get { return bestScore; }
        // The setter ignores the assigned value and copies score only when it is higher, so
        // BestScore never goes down.
        private set
        {
            if (score > this.bestScore)
            {
                this.bestScore = score;
            }
        }
    }

    /// <summary>
    /// True after the latest AddScore left the score above the previous best. An add that doesn't
    /// pass it, such as adding 0 right after a new best, clears it.
    /// </summary>
    public bool HasNewBestScore
    {
        get { return hasNewBestScore; }
    }


    void Awake()
    {
        if (ScoreManager.Instance != null)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            GameObject.DontDestroyOnLoad(this);
        }

    }

    // Use this for initialization
    void Start()
    {
        score = 0;
        scoreOneShoot = 0;
        ballsOneShoot = 1;
		ReadData ();
	}

	public void ReadData(){
		// A missing key reads as 0.
		this.bestScore = PlayerPrefs.GetInt("best_score_save_key",0);
		
	}

    public void SetScore(int s)
    {
        this.Score = s;
    }

    public void AddScore(int s, bool isPlay = true)
    {
        this.Score += s;
		if (this.Score > this.bestScore)
		{
			this.BestScore = this.Score;
            hasNewBestScore = true;
		}
        else
        {
            hasNewBestScore = false;
        }

        UIManager.Instance.GameUIAddScoreAnimate();

        // Passing false leaves the per-shot total untouched, so such points never trigger great or
        // excellent.
        if (isPlay)
        {
            AddScoreOneShoot(s);
        }


    }

    public void SaveBestScore()
    {
        PlayerPrefs.SetInt("best_score_save_key", bestScore);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The best score is kept; only per-game values return to their starting 2 revives and 1
    /// add-ball chance.
    /// </summary>
    public void Reset()
    {
    	this.Score = 0;
    	this.remainReliveCouner = 2;
    	this.addBallChance = 1;
        this.hasNewBestScore = false;
    }

    public void ResetScoreOneShoot()
    {
        scoreOneShoot = 0;
        // A snapshot of the ball count sets this shot's great and excellent targets.
        ballsOneShoot = BallManager.Instance.BallCounter;
    }

    public void AddScoreOneShoot(int s) {

        scoreOneShoot += s;

        // Only exact matches count. With 3 balls, a total of exactly 15 plays great and exactly 27
        // plays excellent, while a jump from 14 to 16 plays nothing.
        if (scoreOneShoot == ballsOneShoot*5) {
            // Each effect starts only if its object exists and isn't already active, so repeated
            // hits don't restart it.
            if (Controller.Instance.greatAnim && !Controller.Instance.greatAnim.activeSelf)
            {
                SoundManager.Instance.PlayGreat(SoundManager.Instance.greatSound.clip);
                Controller.Instance.greatAnim.SetActive(true);

            }
        } else if (scoreOneShoot == ballsOneShoot*9)
        {
            if (Controller.Instance.excellentAnim && !Controller.Instance.excellentAnim.activeSelf)
            {
                SoundManager.Instance.PlayGreat(SoundManager.Instance.excellentSound.clip);
                Controller.Instance.excellentAnim.SetActive(true);
            }
        }
        else {
            // Nothing to do;
            
        }
    } 
}
