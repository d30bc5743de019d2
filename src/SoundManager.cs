/*
 * Plays game sound effects through one shared AudioSource and keeps the sound and vibration
 * switches in PlayerPrefs, where 0 means on. State bundles a clip with a counter that caps
 * overlapping plays of it, plus a pitch that can ramp up on repeated calls and drop back after a
 * pause.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class State
{
	[HideInInspector]
	public int index;
	[HideInInspector]
	public int simultaneousPlayCount;

	public AudioClip clip;
	public float pause;
	public float pitch;
	public Sequence sequence;

	public void Reset()
	{
		index = 0;
		pitch = 1;
	}


	/// <summary>
	/// Adds the step to the stored pitch and returns the pitch as it was before: from 1 with step
	/// 0.1 it returns 1 and stores 1.1. With a positive pause, each call restarts a DOTween timer,
	/// so index and pitch reset only after pause seconds pass without another call.
	/// </summary>
	public float Update(float pitch)
	{
		index++;

		this.pitch += pitch;

		if (pause > 0)
		{
			sequence.Kill();
			sequence = DOTween.Sequence().AppendInterval(pause).AppendCallback(() =>
			{
				Reset();
			});
		}

		return this.pitch - pitch;
	}
}

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance { get; private set; }
	public const int SOUND_ON = 0;
	public const int SOUND_OFF = 1;
	public const int VIBRATOR_ON = 0;
	public const int VIBRATOR_OFF = 1;

	private int soundState;

	private int vibratorState;

	[Header("game sounds")]
	public State btnClickSound;
	public State startSound;
	public State selectBallSound;
	public State overSound;
	public State hitShapeSound;
	public State pickCoinSound;
	public State destroyShapeSound;
	public State pickBallSound;
	public State greatSound;
	public State excellentSound;
	
	public AudioSource greatSource;


	private AudioSource source;

	[HideInInspector]
	public int maxSimultaneousSounds = 5;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(this);
		}
	}

	// Use this for initialization
	void Start()
	{
		source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}

		ReadData();
	}

	public void ReadData()
	{
		// Missing keys start sound and vibration on.
		soundState = PlayerPrefs.GetInt("sound_state_save_key", SOUND_ON);
		vibratorState = PlayerPrefs.GetInt("vibrator_state_save_key", VIBRATOR_ON);
	}

	public bool IsSoundOn()
	{
		return soundState == SOUND_ON;
	}

	public bool IsVibratorOn()
	{
		return vibratorState == VIBRATOR_ON;
	}

	/// <summary>
	/// Writes and saves only when the value actually changes.
	/// </summary>
	public void ChangeSoundState(int state)
	{
		if (state != soundState)
		{
			soundState = state;
			PlayerPrefs.SetInt("sound_state_save_key", soundState);
			PlayerPrefs.Save();
		}
	}

	public void ChangeVibratorState(int state)
	{
		if (state != vibratorState)
		{
			vibratorState = state;
			PlayerPrefs.SetInt("vibrator_state_save_key", vibratorState);
			PlayerPrefs.Save();
		}
	}
	
	
	public void PlayGreat(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		if (soundState == SOUND_ON && greatSource)
		{
			greatSource.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Replaces whatever the shared source was playing; nothing plays while sound is off.
	/// </summary>
	public void Play(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		if (soundState == SOUND_ON)
		{
			source.clip = clip;
			source.volume = volume;
			source.pitch = pitch;
			source.Play();
		}
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="sound">Sound.</param>
	/// <param name="autoScaleVolume">If set to <c>true</c> auto scale volume.</param>
	/// <param name="maxVolumeScale">Max volume scale.</param>
	public void PlaySound(State sound, bool autoScaleVolume = true, float maxVolumeScale = 1f)
	{
		if (soundState == SOUND_ON)
		{
			StartCoroutine(CRPlaySound(sound, autoScaleVolume, maxVolumeScale));
		}
	}

	/// <summary>
	/// 协程播放音效，控制当前音效最大的播放数量
	/// </summary>
	/// <returns>The play sound.</returns>
	/// <param name="sound">Sound.</param>
	/// <param name="autoScaleVolume">If set to <c>true</c> auto scale volume.</param>
	/// <param name="maxVolumeScale">Max volume scale.</param>
	private IEnumerator CRPlaySound(State sound, bool autoScaleVolume = true, float maxVolumeScale = 1f)
	{
		// Drops the request once maxSimultaneousSounds copies of this sound are counted.
		if (sound.simultaneousPlayCount >= maxSimultaneousSounds)
		{
			yield break;
		}

		sound.simultaneousPlayCount++;

		float vol = maxVolumeScale;
		if (autoScaleVolume && sound.simultaneousPlayCount > 1)
		{
			// With auto-scaling, two overlapping copies play at 0.75 of maxVolumeScale and three
			// at 0.5.
			vol = vol * 1.5f / sound.simultaneousPlayCount;
		}

		this.source.PlayOneShot(sound.clip, vol);

		// A copy stops counting after 80% of the clip's length, before it has fully finished.
		float delay = sound.clip.length * 0.8f;
		yield return new WaitForSeconds(delay);

		sound.simultaneousPlayCount--;
	}
}
