/*
 * Drives the scene's reusable parts through simulated presses, drags and frame time, then checks
 * their visible state after each step. The parts are a cooldown button, drag-and-drop items and
 * slots, a grid that sizes its cells from its parent, and the music and sound players. Each test
 * works on the fresh scene `s` it inherits from SceneTest. Time moves on through Host.Frame or
 * Scene.Frames, and the base class's Dispose clears the static unlock, loop-volume and music state
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartTests : SceneTest
{
	[Fact]
	public void CooldownCountsUpRoundedDrainsFadesAndUnlocksWithABounce()
	{
		var c = s.cooldown;
		s.Press("cooldown");
		Assert.False(c.button.interactable);
		// The default cooldown runs ten seconds: at 5 s the fill is 0.5.
		Host.Frame(5);
		Assert.Equal(0.5f, c.fillImage.fillAmount);
		// At 7.7 s elapsed, 2.3 s remain and the text reads 3, so the remaining time is rounded
		// up.
		Host.Frame(2.7f);
		Assert.Equal("3", c.timerText.text);
		Host.Frame(1.3f);
		Host.Frame(0.5f);
		// At 9.5 s the group's alpha is already 0.5, but the button stays locked until the full 10
		// s.
		Assert.Equal(0.5f, c.cooldownGroup.alpha, 2);
		Assert.False(c.button.interactable);
		Host.Frame(0.5f);
		Assert.True(c.button.interactable);
		Assert.Equal(0, c.cooldownGroup.alpha);
		// The bounce leaves the scale above 1 at unlock, and one more second brings it back to 1.
		Assert.True(c.transform.localScale.x > 1);
		Scene.Frames(1);
		Assert.Equal(1, c.transform.localScale.x);
	}

	[Fact]
	public void UnlockedCooldownLastsFiveSeconds()
	{
		// Setting unlock halves the cooldown to five seconds; Dispose sets it back to false for
		// later tests.
		Main.unlock = true;
		var c = s.UI("cooldown5", s.root, () => { }).AddComponent<CooldownButton>();
		c.StartCooldown();
		Host.Frame(4.9f);
		Assert.False(c.button.interactable);
		Host.Frame(0.1f);
		Assert.True(c.button.interactable);
	}

	/// <summary>
	/// Drags the item to screen point (50, 60), onto the slot or onto nothing when the slot is
	/// null. It waits half a second and then checks which transform the item ended under.
	/// </summary>
	void Drop(DragNDropObject item, DragNDropPlaceholder slot, Transform expected)
	{
		Scene.Drag(item, slot ? slot.gameObject : null, new Vector3(50, 60));
		Scene.Frames(0.5f);
		Assert.Same(expected, item.transform.parent);
	}

	[Fact]
	public void DroppedItemMovesToAFreeAllowingSlotAndTellsIfItIsAllowed()
	{
		// Records every drop slotB reports, along with whether that slot allowed the item.
		var got = new List<(GameObject, bool)>();
		s.slotB.onItemDropped.AddListener((go, allowed) => got.Add((go, allowed)));
		// slotB takes the item even though it allows nothing yet, and snaps it to its origin; the
		// event reports false.
		Drop(s.item, s.slotB, s.slotB.transform);
		Assert.Equal(Vector3.zero, s.item.transform.localPosition);
		s.slotB.allowedObjects = new[] { s.item };
		// Once slotB lists the item, dropping on empty space keeps it in slotB and raises the
		// event again, now with true.
		Drop(s.item, null, s.slotB.transform);
		Assert.Equal(new[] { (s.item.gameObject, false), (s.item.gameObject, true) }, got);
	}

	[Fact]
	public void FullRefusingOrMissingSlotSendsTheItemBack()
	{
		// Puts a second item into slotB, so slotB counts as full and sends the item back to slotA.
		s.UI("other", s.slotB.gameObject).AddComponent<DragNDropObject>();
		Drop(s.item, s.slotB, s.slotA.transform);
		s.slotB.allowMultipleObjects = true;
		Drop(s.item, s.slotB, s.slotB.transform);
		// slotC, as the scene sets it up, refuses the item until it lists it in allowedObjects, so
		// the item returns to slotB.
		Drop(s.item, s.slotC, s.slotB.transform);
		s.slotC.allowedObjects = new[] { s.item };
		Drop(s.item, s.slotC, s.slotC.transform);
		Drop(s.item, null, s.slotC.transform);
	}

	[Fact]
	public void ItemFromNoSlotStaysWhereDroppedAndWorldItemsGetATriggerAndARaycaster()
	{
		// An item parented to a plain object rather than a slot stays at the drop point instead of
		// being sent back.
		var free = s.UI("free", s.root).AddComponent<DragNDropObject>();
		Drop(free, null, s.root.transform);
		Assert.Equal(new Vector3(50, 60), free.transform.position);
		// An item without a RectTransform gets a trigger BoxCollider2D and gives the main camera a
		// Physics2DRaycaster as soon as it is added. Its collider is enabled again after the drop.
		var ball = new GameObject("ball");
		ball.transform.SetParent(s.slotC.transform, false);
		var worldItem = ball.AddComponent<DragNDropObject>();
		Assert.True(ball.GetComponent<BoxCollider2D>().isTrigger);
		Assert.NotNull(Camera.main.GetComponent<Physics2DRaycaster>());
		Drop(worldItem, s.slotB, s.slotB.transform);
		Assert.True(ball.GetComponent<BoxCollider2D>().enabled);
		// A world item with no parent stays unparented when dropped on nothing.
		var rock = new GameObject("rock").AddComponent<DragNDropObject>();
		Drop(rock, null, null);
		Assert.Equal(new Vector3(-2.421875f, -4.53125f), rock.transform.position);
	}

	[Fact]
	public void GridCellsTakeTheParentSizePlusMarginsOnTheChosenAxes()
	{
		var g = s.grid;
		Assert.Equal(new Vector2(280, 100), g.GetComponent<GridLayoutGroup>().cellSize);
		((RectTransform)g.transform.parent).rect = new Rect(0, 0, 500, 400);
		g.resizeY = true;
		g.ResizeCellSize();
		Assert.Equal(new Vector2(480, 410), g.GetComponent<GridLayoutGroup>().cellSize);
	}

	[Fact]
	public void OneMusicPlaysOnAndAnotherClipReplacesIt()
	{
		var m = s.music;
		// A second player with the same clip is destroyed, which is why Unity's bool check reads
		// false. The first player stays the instance and keeps playing.
		Assert.False(s.Audio<NTMusic>("again", false, m.audioSource.clip));
		Assert.Same(m, NTMusic.instance);
		Assert.True(m.audioSource.isPlaying);
		// A player with a different clip replaces the old one, which is destroyed, and takes over
		// the static instance.
		var other = s.Audio<NTMusic>("other");
		Assert.False(m);
		Assert.Same(other, NTMusic.instance);
		Assert.True(other.audioSource.isPlaying);
		var clip = new AudioClip();
		other.SetAudioClip(clip);
		Assert.Same(clip, other.audioSource.clip);
		Assert.True(other.audioSource.isPlaying);
	}

	[Fact]
	public void MusicVolumeIsSavedAndScalesThePlayerAndMusicVolumeSounds()
	{
		// Music starts at 0.5, and the volume setter reads back what was set. The wind sound
		// follows the music volume, while water keeps its own.
		Assert.Equal(0.5f, s.music.audioSource.volume);
		NTMusic.volume = 0.8f;
		Assert.Equal(0.8f, NTMusic.volume);
		Assert.Equal(0.8f, s.music.audioSource.volume);
		Assert.Equal(0.8f, s.wind.audioSource.volume);
		Assert.Equal(1, s.water.audioSource.volume);
	}

	[Fact]
	public void MusicPlayResumesAPauseRestartsAfterStopAndFadesResumeWhereTheyPaused()
	{
		var a = s.music.audioSource;
		Scene.Frames(1);
		// Pause then Play resumes at 1 s; Stop then Play restarts at 0.
		s.music.Pause();
		s.music.Play();
		Assert.True(a.isPlaying);
		Assert.Equal(1, a.time);
		s.music.Stop();
		s.music.Play();
		Assert.True(a.isPlaying);
		Assert.Equal(0, a.time);
		Scene.Frames(1);
		s.music.FadeVolume(0, 1, LeanTweenType.easeInOutSine);
		// A fade to zero pauses the source once it ends. The later fade up resumes from the same
		// time rather than restarting.
		Scene.Frames(1.25f);
		Assert.False(a.isPlaying);
		Assert.Equal(0, a.volume);
		float pausedAt = a.time;
		s.music.FadeVolume(1, 1, LeanTweenType.easeInOutSine);
		Assert.True(a.isPlaying);
		Assert.Equal(pausedAt, a.time);
		Scene.Frames(1.25f);
		// The fade to 1 ends at 0.5, the same volume the music source starts at.
		Assert.Equal(0.5f, a.volume);
	}

	[Fact]
	public void SoundsAreFoundByNameAndScaledByTheSoundVolume()
	{
		// Lookup is by name, and an unknown name gives null.
		Assert.Same(s.tap, NTSound.GetSound("tap"));
		Assert.Null(NTSound.GetSound("thunder"));
		Assert.Equal(1, s.tap.audioSource.volume);
		// As before any sound has woken.
		var map = typeof(NTSound).GetField("dictionary", BindingFlags.NonPublic | BindingFlags.Static);
		var woken = map.GetValue(null);
		map.SetValue(null, null);
		// With the map cleared, setting the volume must not throw, and lookups find nothing.
		NTSound.volume = 0.4f;
		Assert.Null(NTSound.GetSound("tap"));
		map.SetValue(null, woken);
		NTSound.volume = 0.4f;
		// Wind stays at 0.5 because it follows the music volume rather than the sound volume.
		Assert.Equal(new[] { 0.4f, 0.4f, 0.4f, 0.5f }, new[] { s.tap, s.pop, s.water, s.wind }.Select(n => n.audioSource.volume));
	}

	[Fact]
	public void LoopHelpersTouchLoopsOnly()
	{
		Host.Frame(0.125f);
		s.tap.PlayOneShot();
		Assert.True(s.water.audioSource.isPlaying && s.wind.audioSource.isPlaying && s.tap.audioSource.isPlaying);
		// Pause and stop reach only the looping water and wind; the one-shot tap keeps playing.
		NTSound.PauseAllLoops();
		Assert.False(s.water.audioSource.isPlaying || s.wind.audioSource.isPlaying);
		Assert.True(s.tap.audioSource.isPlaying);
		NTSound.UnpauseAllLoops();
		Assert.True(s.water.audioSource.isPlaying && s.wind.audioSource.isPlaying);
		NTSound.StopAllLoops();
		Assert.False(s.water.audioSource.isPlaying || s.wind.audioSource.isPlaying);
		Assert.True(s.tap.audioSource.isPlaying);
	}

	[Fact]
	public void LoopFadesReachMusicVolumeLoopsOnlyWhenAsked()
	{
		// Without the last argument the fade skips wind. With it, wind ends at 0.2, which is the
		// 0.4 target times the 0.5 music volume.
		NTSound.FadeLoopsVolume(0.2f, 1, LeanTweenType.linear);
		Scene.Frames(1.25f);
		Assert.Equal(0.2f, s.water.audioSource.volume, 4);
		Assert.Equal(0.5f, s.wind.audioSource.volume);
		NTSound.FadeLoopsVolume(0.4f, 1, LeanTweenType.linear, true);
		Scene.Frames(1.25f);
		Assert.Equal(0.4f, s.water.audioSource.volume, 4);
		Assert.Equal(0.2f, s.wind.audioSource.volume, 4);
	}

	[Fact]
	public void LocalFadeReachesItsEndVolume()
	{
		s.tap.FadeLocalVolume(0.3f, 1, LeanTweenType.easeInOutSine);
		Scene.Frames(0.5f);
		// Half a second into a one-second easeInOutSine fade from 1 to 0.3, the symmetric curve
		// sits at the midpoint, 0.65.
		Assert.Equal(0.65f, s.tap.localVolume, 4);
		Scene.Frames(0.75f);
		Assert.Equal(0.3f, s.tap.localVolume);
		Assert.Equal(0.3f, s.tap.audioSource.volume);
	}

	[Fact]
	public void TapSoundPlaysEachTypeRaisesItsEventsAndKeepsQuietWhileLocked()
	{
		var go = s.buttons["shampoo"].gameObject;
		var tap = go.GetComponent<NTTapSound>();
		var sound = s.water.audioSource;
		tap.downSound = s.water;
		int downs = 0, clicks = 0;
		tap.onPointerDown.AddListener(_ => downs++);
		tap.onPointerClick.AddListener(_ => clicks++);
		// Each pointer-down type is paired with the playing and loop state it must leave. PlayLoop
		// and Play leave it looping, Pause and Stop silence it, and PlayOneShot plays it without
		// loop.
		foreach (var (type, playing, loop) in new[] { (NTTapSound.PlayType.PlayLoop, true, true), (NTTapSound.PlayType.Pause, false, true),
			(NTTapSound.PlayType.Play, true, true), (NTTapSound.PlayType.Stop, false, true), (NTTapSound.PlayType.PlayOneShot, true, false) })
		{
			tap.downType = type;
			Host.Send<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData()));
			Assert.Equal((playing, loop), (sound.isPlaying, sound.loop));
		}
		sound.Stop();
		// Submit plays the down sound but raises neither listener, so the final count is five
		// downs plus one from Press, with one click.
		Host.Send<ISubmitHandler>(go, h => h.OnSubmit(new BaseEventData()));
		Assert.True(sound.isPlaying);
		s.Press("shampoo");
		Assert.True(s.pop.audioSource.isPlaying);
		Assert.Equal((6, 1), (downs, clicks));
		s.pop.Stop();
		sound.Stop();
		// Pressing again plays neither the down sound nor pop.
		s.Press("shampoo");
		Assert.False(sound.isPlaying || s.pop.audioSource.isPlaying);
	}
}
