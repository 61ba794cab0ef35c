/*
 * Keeps one persistent background-music player across scenes. Each new instance either destroys
 * itself when its clip and local volume match the current one, or replaces the current one and
 * starts playing. The stored volume is multiplied by localVolume. Setting the static volume saves
 * it and also updates music-linked NTSound objects.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class NTMusic : MonoBehaviour
{
	AudioSource _audio;
	/// <summary>
	/// This flag is static, so it stays set through Pause and a replaced instance. Only Stop clears
	/// it.
	/// </summary>
	static bool _playing;

	static NTMusic _instance;

	LTDescr fadeAnim;
	float resumeTime;

	[SerializeField] float _localVolume = 1f;
	public float localVolume
	{
		get
		{
			return _localVolume;
		}
		set
		{
			_localVolume = value;
			audioSource.volume = NTMusic.volume * _localVolume;
		}
	}

	public bool loopMusic = true;

	public AudioSource audioSource
	{
		get
		{
			if(_audio == null)
				_audio = GetComponent<AudioSource>();

			return _audio;
		}
	}
		
	public static bool playing
	{
		get
		{
			return _playing;
		}
	}

	public static NTMusic instance
	{
		get
		{
			return _instance;
		}
	}

	public static float volume
	{
		get
		{
			// The value is kept in PlayerPrefs with a default of 0.5.
			return PlayerPrefs.GetFloat("music_volume", 0.5f);
		}
		set
		{
			float tempV = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("music_volume", tempV);
			PlayerPrefs.Save();
			// The setter needs an instance to exist and applies the value to it right away.
			_instance.audioSource.volume = tempV*_instance.localVolume;
			NTSound.ApplyMusicVolume();
		}
	}

	void Awake()
	{		
		audioSource.playOnAwake = false;
		audioSource.loop = loopMusic;
		audioSource.spatialBlend = 0;
		audioSource.volume = NTMusic.volume * localVolume;
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);

			Play();
		}
		else
		{
			// A new player whose clip and local volume match the current one is destroyed.
			// Otherwise it stops, takes over from the old one and plays.
			if(_instance.audioSource.clip == audioSource.clip && _instance.localVolume == localVolume)
			{
				Destroy(this.gameObject);
			}
			else
			{
				// Stop clears the static playing flag, so the following Play starts the new clip
				// instead of trying to unpause.
				Stop();
				Destroy(_instance.gameObject);
				
				_instance = this;
				DontDestroyOnLoad(this.gameObject);
				
				Play();
			}
		}

	}

	public void Play()
	{
		// When the flag is set but the source is silent, the music is treated as paused and
		// resumed from where it stopped.
		if(_playing && !audioSource.isPlaying)
		{
			audioSource.volume = NTMusic.volume * localVolume;
			audioSource.UnPause();
		}
		else
		{
			_playing = true;
			audioSource.volume = NTMusic.volume * localVolume;
			audioSource.Play();
		}

	}

	public void Pause()
	{
		audioSource.Pause();
	}

	public void UnPause()
	{
		audioSource.volume = NTMusic.volume * localVolume;
		audioSource.UnPause();
	}
		
	public void Stop()
	{
		audioSource.Stop();
		_playing = false;
	}

	public void FadeVolume(float endVolume, float time, LeanTweenType ease, bool pauseOnZero = true)
	{
		// After a fade to zero has paused the source, a new fade restarts it from the saved
		// resumeTime.
		if(pauseOnZero)
		{
			if(!audioSource.isPlaying)
			{
				audioSource.time = resumeTime;
				audioSource.Play();
			}
		}

		// A fade already running is cancelled, so the new tween starts from the current
		// localVolume.
		if(fadeAnim != null)
		{
			fadeAnim.cancel();
			fadeAnim.cleanup();
			fadeAnim = null;
		}

		fadeAnim = LeanTween.value(gameObject, 
						f => localVolume = f, 
		                localVolume, 
		                endVolume, 
		                time).setEase(ease)
				.setIgnoreTimeScale(true)
				.setOnComplete(()=>
			{
				if(pauseOnZero)
				{
					// The position is saved only when the fade ends at exactly zero, and
					// FadeVolume uses it when it restarts.
					if(endVolume == 0f)
					{
						resumeTime = audioSource.time;
						audioSource.Pause();
					}
				}
				
				fadeAnim = null;
			});
	}
		
	public void SetAudioClip(AudioClip clip)
	{
		// The source restarts with the new clip only when the static playing flag is set.
		if(playing) audioSource.Stop();
		audioSource.clip = clip;
		if(playing) audioSource.Play();
	}
}
