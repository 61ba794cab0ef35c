/*
 * Plays NTSound objects in response to pointer presses, clicks and submit events, using a chosen
 * action for each. It also forwards pointer events to its own UnityEvents. Playback is skipped
 * while a Selectable on the same object is not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[ExecuteInEditMode]
public class NTTapSound : MonoBehaviour
, IPointerDownHandler
, IPointerClickHandler
, ISubmitHandler
{
	[System.Serializable]
	public class UnityPointerEvent : UnityEngine.Events.UnityEvent<PointerEventData>{}

	public const string __none = "None";

	public enum PlayType
	{
		Play,
		PlayOneShot,
		PlayLoop,
		Pause,
		Stop
	}


	[HideInInspector]
	public bool checkInteractability = true;

	[HideInInspector]
	public NTSound downSound;

	[HideInInspector]
	public NTSound upSound;

	[HideInInspector]
	public int downSoundIndex = -1;
	[HideInInspector]
	public int upSoundIndex = -1;

	[HideInInspector]
	public PlayType downType = PlayType.PlayOneShot;

	[HideInInspector]
	public PlayType upType = PlayType.PlayOneShot;

	public void PlaySoundUsingType(NTSound sound, PlayType playType)
	{
		// When checkInteractability is set, a disabled button plays nothing. The UnityEvents in
		// the handlers still fire.
		if(checkInteractability)
		{
			if(!CheckInteractability())
				return;
		}

		switch(playType)
		{
		case PlayType.Play:
			sound.Play();
			break;
		case PlayType.PlayOneShot:
			sound.PlayOneShot();
			break;
		case PlayType.PlayLoop:
			sound.PlayLoop();
			break;
		case PlayType.Pause:
			// Pause works on the AudioSource directly, because NTSound has no pause method of its
			// own.
			sound.audioSource.Pause();
			break;
		case PlayType.Stop:
			sound.Stop();
			break;
		}
	}

	public bool CheckInteractability()
	{
		Selectable selectable = GetComponent<Selectable>();

		if(selectable != null)
		{
			return selectable.interactable;
		}

		// With no Selectable on the object, playback is always allowed.
		return true;
	}

	public void PlayDownSound()
	{
		if(downSound != null)
		{
			PlaySoundUsingType(downSound, downType);
		}
	}

	public void PlayClickSound()
	{
		if(upSound != null)
		{
			PlaySoundUsingType(upSound, upType);
		}
	}

	public UnityPointerEvent onPointerDown;
	public UnityPointerEvent onPointerClick;

	public void OnPointerDown(PointerEventData eventData)
	{	
		PlayDownSound();
		onPointerDown.Invoke(eventData);

	}

	public void OnPointerClick(PointerEventData eventData)
	{
		PlayClickSound();
		onPointerClick.Invoke(eventData);
	}

	public void OnSubmit(BaseEventData eventData)
	{
		// Submit, from keyboard or controller, plays only the down sound and invokes no event.
		PlayDownSound();
	}
}
