/*
 * Wraps an AudioSource so it can be found by GameObject name and kept at a volume computed from
 * shared settings. Each sound registers itself in a static name table when it wakes. The static
 * methods sweep that table to change volume, pause, unpause, stop or fade looping sounds. Output
 * volume is the sound or music volume, times localVolume, times kLoopVolume for looping sources.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class NTSound : MonoBehaviour {

	public bool autoPlay;

	public bool useMusicVolume;

	AudioSource _audio;

	[SerializeField]
	float _localVolume = 1;
	public float localVolume
	{
		get
		{
			return _localVolume;
		}
		set
		{
			_localVolume = value;

			// Example: a sound volume of 0.8, a local volume of 0.5 and a looping source with
			// kLoopVolume at 0.5 give 0.2.
			audioSource.volume = (useMusicVolume ? NTMusic.volume : NTSound.volume)
				*_localVolume
					*(audioSource.loop ? NTSound.kLoopVolume : 1); 
		}
	}

	public AudioSource audioSource
	{
		get
		{
			if(_audio == null)
				_audio = GetComponent<AudioSource>();

			return _audio;
		}
	}

	/// <summary>
	/// Shared by every scene; with duplicate names only the first object awake is kept, and only its
	/// destroy removes the name.
	/// </summary>
	static Dictionary<string, NTSound> dictionary;

	/// <summary>
	/// Logs an error and returns null when the name is not registered, as before any NTSound has
	/// woken.
	/// </summary>
	public static NTSound GetSound(string name)
	{
		if(dictionary == null || !dictionary.ContainsKey(name))
		{
			Debug.LogError("NTSound "+name+" not found in scene!");
			return null;
		}

		return dictionary[name];
	}


	public static float volume
	{
		get
		{
			// The value is kept in PlayerPrefs with a default of 1. The setter clamps it to 0–1
			// and recomputes every registered sound.
			return PlayerPrefs.GetFloat("sound_volume", 1);
		}
		set
		{
			float tempV = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("sound_volume", tempV);
			PlayerPrefs.Save();

			if(dictionary != null)
			foreach(KeyValuePair<string, NTSound> pair in dictionary)
			{
				pair.Value.audioSource.volume = (pair.Value.useMusicVolume ? NTMusic.volume : tempV)
					*(pair.Value.audioSource.loop ? kLoopVolume : 1)
					*pair.Value.localVolume;
			}
		}
	}

	void Awake()
	{
		if(dictionary == null)
			dictionary = new Dictionary<string, NTSound>();

		if(!dictionary.ContainsKey(gameObject.name))
		{
			dictionary.Add(gameObject.name, this);
		}

		audioSource.playOnAwake = false;
		audioSource.spatialBlend = 0;
		audioSource.volume = (useMusicVolume ? NTMusic.volume : NTSound.volume)
			*(audioSource.loop ? kLoopVolume : 1)
				*localVolume;
	}
	
	// Use this for initialization
	void Start () 
	{	
		if(autoPlay)
			Play();

	}

	public void Play()
	{
		audioSource.Play();
	}	

	public void PlayOneShot()
	{
		// Loop is cleared first, so later volume sweeps treat this source as a one-shot and skip
		// the loop multiplier.
		audioSource.loop = false;
		audioSource.PlayOneShot(audioSource.clip);
	}

	public void PlayLoop()
	{
		audioSource.loop = true;
		audioSource.Play();
	}

	public void Stop()
	{
		audioSource.Stop();
	}

	LTDescr localFadeAnim;

	public void FadeLocalVolume(float endLocalVolume, float time, LeanTweenType ease)
	{
		// A fade already running is cancelled, so the new one starts from the current localVolume.
		if(localFadeAnim != null)
			localFadeAnim.cancel();

		localFadeAnim = LeanTween.value(gameObject, f => localVolume = f, localVolume, endLocalVolume, time)
			.setEase(ease)
			.setIgnoreTimeScale(true)
			.setOnComplete(()=> localFadeAnim = null);
	}

	void OnDestroy()
	{
		if(dictionary.ContainsKey(gameObject.name) && dictionary[gameObject.name] == this)
			dictionary.Remove(gameObject.name);
	}

	public static void PauseAllLoops()
	{
		// Only loops that are playing are paused, but UnpauseAllLoops resumes every source flagged
		// as a loop.
		if(dictionary != null)
		foreach(KeyValuePair<string, NTSound> pair in dictionary)
		{
			if(pair.Value.audioSource.isPlaying && pair.Value.audioSource.loop)
				pair.Value.audioSource.Pause();
		}
	}

	public static void UnpauseAllLoops()
	{
		if(dictionary != null)
		foreach(KeyValuePair<string, NTSound> pair in dictionary)
		{
			if(pair.Value.audioSource.loop)
				pair.Value.audioSource.UnPause();
		}
	}

	public static void StopAllLoops()
	{
		if(dictionary != null)
		foreach(KeyValuePair<string, NTSound> pair in dictionary)
		{
			if(pair.Value.audioSource.isPlaying && pair.Value.audioSource.loop)
				pair.Value.Stop();
		}
	}

	/// <summary>
	/// NTMusic's volume setter calls this, so music-linked sounds follow the music volume.
	/// </summary>
	public static void ApplyMusicVolume()
	{
		if(dictionary != null)
		foreach(KeyValuePair<string, NTSound> pair in dictionary)
		{
			if(pair.Value.useMusicVolume)
			{
				pair.Value.audioSource.volume = NTMusic.volume
					*pair.Value.localVolume
						*(pair.Value.audioSource.loop ? kLoopVolume : 1);
			}
		}
	}

	/// <summary>
	/// This is a global multiplier for looping sources. FadeLoopsVolume moves it and it affects all
	/// later volume calculations.
	/// </summary>
	public static float kLoopVolume = 1;

	public static void FadeLoopsVolume(float endVolume,
	                                   float time,
	                                   LeanTweenType ease, 
	                                   bool includeMusicVolumeLoops = false)
	{
		if(dictionary != null)
		{
			if(fadeAnim != null)
			{
				Destroy(fadeAnim.trans.gameObject, 0.01f);
				fadeAnim.cancel();
				fadeAnim.cleanup();
				fadeAnim = null;
			}

			// A static method has no GameObject to host the tween, so a temporary helper object is
			// created and destroyed after the fade. Each step recomputes looping sources and skips
			// music-linked ones unless includeMusicVolumeLoops is set.
			GameObject go = new GameObject();
			go.name = "NTSoundFadeHelper";
			fadeAnim = LeanTween.value(go, 
			                           delegate(float f) {
					kLoopVolume = f;

					foreach(KeyValuePair<string, NTSound> pair in dictionary)
					{
						if(pair.Value.audioSource.loop)
							if(!pair.Value.useMusicVolume || includeMusicVolumeLoops)
							pair.Value.audioSource.volume = (pair.Value.useMusicVolume ? NTMusic.volume : volume)
								*kLoopVolume
									*pair.Value.localVolume;
					}
				}, 
				            kLoopVolume, 
				            endVolume, 
				            time)
				.setEase(ease)
				.setIgnoreTimeScale(true)
				.setOnComplete(()=>
					{
						fadeAnim = null;
						Destroy(go, 0.01f);
					});

		}

	}

	static LTDescr fadeAnim;
	static System.Action<float> gf;
}
