/*
 * Plays the example game's four screens and the photo button, pressing buttons in and out of order
 * and checking which steps unlock and what each screen then shows. Every test gets a new Scene
 * from SceneTest. Dispose resets the static state, and the assembly attribute turns off parallel
 * runs so tests never share that state at once.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene and leaves nothing behind: the engine's objects and the game's
/// static state go with it.
/// </summary>
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so each test gets its own scene.
	/// </summary>
	protected readonly Scene s = new Scene();

	public void Dispose()
	{
		// The music instance is static and would outlive the scene, so it is stopped before
		// Host.Reset tears the rest down.
		NTMusic.instance?.Stop();
		Main.unlock = false;
		NTSound.kLoopVolume = 1;
		Host.Reset();
	}

	// After each step, only the next step's button is unlocked.
	protected void PlaySteps(string[] steps, Action<int> check)
	{
		for (int i = 0; i < steps.Length; i++)
		{
			s.Press(steps[i]);
			// After pressing step i, only button i + 1 may be interactable. After the fourth of
			// four steps, none are.
			Assert.Equal(steps.Select((_, j) => j == i + 1), steps.Select(b => s.buttons[b].interactable));
			check(i);
		}
	}
}

public class ScreenTests : SceneTest
{
	[Fact]
	public void HairWashStepsUnlockInOrderAndTheDryerShowsNext()
	{
		var g = s.game1;
		// Pressing these before their turn changes nothing: the hair stays wet1 and neither balsam
		// nor the next button shows.
		s.Press("fen");
		s.Press("balsamBtn");
		Assert.Equal("wet1", g.hair1.sprite.name);
		Assert.False(g.balsam.enabled || g.nextBtn.activeSelf);
		PlaySteps(new[] { "shampoo", "shower", "balsamBtn", "fen" }, i =>
		{
			Assert.Equal(i == 0, g.bubles.activeSelf);
			Assert.Equal(i == 0, g.dirt.activeSelf);
			Assert.Equal(i == 2, g.balsam.enabled);
		});
		Assert.Same(g.hair_1, g.hair1.sprite);
		Assert.Same(g.hair_2, g.hair2.sprite);
		s.Press("next1");
		Assert.False(g.game.activeSelf);
		Assert.True(g.game2.activeSelf);
	}

	[Fact]
	public void FaceCareStepsUnlockInOrderAndNextWaitsForTheStarFade()
	{
		var g = s.game2;
		// Calling next on the first screen skips straight to this one.
		s.game1.next();
		PlaySteps(new[] { "towel", "sponge", "maskbtn", "star" }, i =>
		{
			Assert.False(g.hair1.enabled || g.hair2.enabled);
			Assert.True(g.hairs.activeSelf);
			Assert.Equal(i == 0, g.dirt.activeSelf);
			Assert.Equal(i >= 2, g.maska.enabled);
			Assert.Equal(i == 3, g.stars.enabled);
		});
		// The mask is fully faded after 2 s. The next button waits until the stars finish at 3 s,
		// so it is still hidden at 2.875 s and shows at 3.0 s.
		Scene.Frames(2);
		Assert.Equal(0, g.maska.color.a);
		Scene.Frames(0.875f);
		Assert.False(g.nextBtn.activeSelf);
		Host.Frame(0.125f);
		Assert.Equal(0, g.stars.color.a);
		Assert.True(g.nextBtn.activeSelf);
		s.Press("next2");
		Assert.False(g.game.activeSelf);
		Assert.True(g.game3.activeSelf);
	}

	[Fact]
	public void MakeupTabsShowTheirPanelAndEachPickLandsInItsOwnField()
	{
		s.game2.next();
		string[] kinds = { "rogue", "lips", "eyes", "lashes" };
		for (int k = 0; k < kinds.Length; k++)
		{
			s.Press(kinds[k] + "Tab");
			// Each tab shows only its own panel. Picking item 1 sets that field to 1, and the
			// earlier fields keep their 1.
			Assert.Equal(kinds.Select((_, j) => j == k), s.game3.obj.Select(o => o.activeSelf));
			s.Press(kinds[k] + "1");
			var makeUp = s.game3.obj[k].GetComponent<makeUp>();
			Assert.True(makeUp.tool.enabled);
			Assert.Same(makeUp.imgs[1], makeUp.tool.sprite);
			var m = Main.instance;
			Assert.Equal(kinds.Select((_, j) => j <= k ? 1 : 0), new[] { m.rogueValue, m.lipsValue, m.eyesValue, m.lashesValue });
		}
		s.Press("next3");
		Assert.False(s.game3.game.activeSelf);
		Assert.True(s.game4.gameObject.activeSelf && s.game3.photoBtn.activeSelf);
	}

	[Fact]
	public void FinalLookShowsThePicksOfItsFirstShowingAndTheTools()
	{
		var g = s.game4;
		var m = Main.instance;
		(m.eyesValue, m.lipsValue, m.lashesValue, m.rogueValue) = (1, 2, 0, 1);
		s.game3.next();
		Host.Frame(0.125f);
		// Changing eyesValue and showing the screen again does not change it: the sprites keep the
		// picks from the first showing, eyes index 1 and not 2.
		m.eyesValue = 2;
		g.gameObject.SetActive(false);
		g.gameObject.SetActive(true);
		Host.Frame(0.125f);
		Assert.Equal(new[] { g.eyess[1], g.lip[2], g.shawows[0], g.rogues[1] }, new[] { g.eyes.sprite, g.lips.sprite, g.shadow.sprite, g.rogue.sprite });
		s.Press("item2");
		s.Press("tab1");
		Assert.Equal(new[] { false, true }, g.obj.Select(o => o.activeSelf));
		s.Press("gem1");
		Assert.Equal(new[] { false, false, true }, s.tools.tool.Select(t => t.enabled));
		Assert.Same(s.tools.obj[1], s.tools.tool[2].sprite);
	}

	[Fact]
	public void PhotoHidesTheControlsSavesTheUpperScreenAndShowsReplayAfterAFifthOfASecond()
	{
		var f = s.foto;
		s.game3.next();
		Host.Frame(0.125f);
		// A 400 by 640 screen saves as a 400 by 540 image, leaving out the bottom 100 rows. Width
		// and height are read as big-endian integers at offsets 16 and 20 of the PNG header.
		Screen.width = 400;
		Screen.height = 640;
		var before = Directory.Exists("Photos") ? Directory.GetFiles("Photos") : new string[0];
		s.Press("photo");
		Assert.False(f.pauseBtn.activeSelf || f.panel.activeSelf || f.btns.activeSelf);
		Assert.False(f.GetComponent<Image>().enabled || f.GetComponent<Button>().interactable);
		Host.Frame(0.125f);
		var file = Assert.Single(Directory.GetFiles("Photos").Except(before));
		var png = File.ReadAllBytes(file);
		File.Delete(file);
		Assert.Contains(DateTime.Now.ToString("dd-MM-yy"), Path.GetFileName(file));
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		Assert.Equal((400, 540), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
		// Replay is still hidden at 0.125 s and shows by 0.25 s, after the fifth-of-a-second
		// delay.
		Assert.False(f.replay.activeSelf);
		Host.Frame(0.125f);
		Assert.True(f.replay.activeSelf);
	}
}
