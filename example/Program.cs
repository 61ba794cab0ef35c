// The start: plays the scene as a player would, a line a step with the state that shows the result.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

var s = new Scene();
// One frame before any input, because Host.Frame is the only place Start runs, so behaviours woken
// while the scene was built get their Start here.
Host.Frame(0.125f);
// Prints each object's activeSelf as 1 or 0 in array order, so four panels with only the first
// shown read "1 0 0 0".
string Shown(GameObject[] objects) => string.Join(" ", objects.Select(o => o.activeSelf ? 1 : 0));

var g1 = s.game1;
// The dryer button is built not interactable, so Button skips its click action. The pointer-down
// is still sent to any handler on the object.
s.Press("fen");
Console.WriteLine($"hair wash, dryer pressed first: hair {g1.hair1.sprite.name}, next shown {g1.nextBtn.activeSelf}");
// shower, balsamBtn and fen start not interactable, so each of these presses acts only if
// something before it enabled the button.
foreach (var step in new[] { "shampoo", "shower", "balsamBtn", "fen" })
{
	s.Press(step);
	Console.WriteLine($"{step}: bubbles {g1.bubles.activeSelf}, dirt {g1.dirt.activeSelf}, balsam {g1.balsam.enabled}, " +
		$"hair {g1.hair1.sprite.name} {g1.hair2.sprite.name}, next shown {g1.nextBtn.activeSelf}, tap sound playing {s.pop.audioSource.isPlaying}");
}
s.Press("next1");
Console.WriteLine($"next: hair wash shown {g1.game.activeSelf}, face care shown {g1.game2.activeSelf}");

var g2 = s.game2;
// sponge, maskbtn and star start not interactable, so each press here acts only if an earlier step
// enabled it.
foreach (var step in new[] { "towel", "sponge", "maskbtn", "star" })
{
	s.Press(step);
	Console.WriteLine($"{step}: hair images {g2.hair1.enabled}, styled hairs {g2.hairs.activeSelf}, dirt {g2.dirt.activeSelf}, mask {g2.maska.enabled}, stars {g2.stars.enabled}");
}
// Scene.Frames(1) runs eight frames of 0.125 s, so each line is one more second in which tweens
// and Invoke calls started by the presses advance.
for (int second = 1; second <= 3; second++)
{
	Scene.Frames(1);
	Console.WriteLine($"{second} s: mask alpha {g2.maska.color.a:0.00}, stars alpha {g2.stars.color.a:0.00}, next shown {g2.nextBtn.activeSelf}");
}
s.Press("next2");
Console.WriteLine($"next: face care shown {g2.game.activeSelf}, makeup shown {g2.game3.activeSelf}");

// lipsTab calls game3.tools(1) and lashesTab calls game3.tools(3). Then lips2 calls useBtn(2), the
// third choice, and lashes1 calls useBtn(1) on their panels' makeUp.
foreach (var (tab, pick) in new[] { ("lipsTab", "lips2"), ("lashesTab", "lashes1") })
{
	s.Press(tab);
	s.Press(pick);
	// A pick button is a child of its kind's panel, which holds the makeUp component. The tool
	// image it reads is a sibling of the panels under the makeup screen.
	var makeUp = s.buttons[pick].transform.parent.GetComponent<makeUp>();
	Console.WriteLine($"{tab}: panels shown {Shown(s.game3.obj)}; {pick}: tool sprite {makeUp.tool.sprite.name}, " +
		$"picks lips {Main.instance.lipsValue} lashes {Main.instance.lashesValue} eyes {Main.instance.eyesValue} rogue {Main.instance.rogueValue}");
}
s.Press("next3");
// A screen shown by next3 gets Awake and OnEnable at once but Start only in a frame, so one frame
// runs before the final look is read.
Host.Frame(0.125f);
var g4 = s.game4;
Console.WriteLine($"next: makeup shown {s.game3.game.activeSelf}, final shown {g4.gameObject.activeSelf}, photo button shown {s.game3.photoBtn.activeSelf}");
Console.WriteLine($"final look: eyes {g4.eyes.sprite.name}, lips {g4.lips.sprite.name}, shadow {g4.shadow.sprite.name}, rogue {g4.rogue.sprite.name}");
// tab1 is pressed before gem1 because the gem buttons sit in the gem panel, which starts hidden,
// and Host.Send ignores inactive objects.
s.Press("item2");
s.Press("tab1");
s.Press("gem1");
Console.WriteLine($"tools: panels shown {Shown(g4.obj)}, crowns shown {string.Join(" ", s.tools.tool.Select(t => t.enabled ? 1 : 0))}, crown2 sprite {s.tools.tool[2].sprite.name}");

// The photo button starts inactive, so this press reaches TakeFoto only if an earlier step showed
// it, as the line printed after next3 reports.
s.Press("photo");
var f = s.foto;
Console.WriteLine($"photo: pause {f.pauseBtn.activeSelf}, photo button image {f.GetComponent<Image>().enabled} interactable {f.GetComponent<Button>().interactable}, " +
	$"panel {f.panel.activeSelf}, buttons {f.btns.activeSelf}, replay {f.replay.activeSelf}");
// The frame lets coroutines waiting for the end of frame resume. The newest PNG in Photos, where
// ScreenshotManager writes, is read after it.
Host.Frame(0.125f);
var png = File.ReadAllBytes(new DirectoryInfo("Photos").GetFiles("*.png").OrderBy(p => p.LastWriteTimeUtc).Last().FullName);
// PNG width and height are big-endian at bytes 16 and 20. The file opens with 8 signature bytes,
// then the IHDR chunk's 4-byte length and 4-byte type, then its data.
Console.WriteLine($"0.125 s: photo {BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16))} x {BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))} pixels, replay {f.replay.activeSelf}");
Host.Frame(0.125f);
Console.WriteLine($"0.25 s: replay {f.replay.activeSelf}");

var c = s.cooldown;
s.Press("cooldown");
// Ten seconds of game time is 80 frames, printed once per second.
for (int second = 1; second <= 10; second++)
{
	Scene.Frames(1);
	Console.WriteLine($"cooldown {second} s: count {c.timerText.text}, fill {c.fillImage.fillAmount:0.00}, group alpha {c.cooldownGroup.alpha:0.00}, interactable {c.button.interactable}");
}

foreach (var slot in new[] { s.slotA, s.slotB, s.slotC })
	slot.onItemDropped.AddListener((item, allowed) => Console.WriteLine($"  {slot.name} got {item.name}, in its allowed list {allowed}"));
foreach (var slot in new[] { s.slotB, s.slotC })
{
	// slotB and slotC sit at x 200 and 400 under a canvas at the origin with scale 1. The pointer
	// therefore moves to (200, 0) or (400, 0) before the drop reaches that slot.
	Scene.Drag(s.item, slot.gameObject, slot.transform.position);
	// Half a second is four frames, which lets anything the drop scheduled for later frames run
	// before the item's parent is read.
	Scene.Frames(0.5f);
	Console.WriteLine($"dropped on {slot.name}: item in {s.item.transform.parent.name}");
}

Console.WriteLine($"grid under a 300 x 200 parent, margins {s.grid.margins}, x only: cell size {s.grid.GetComponent<GridLayoutGroup>().cellSize}");

NTMusic.volume = 0.8f;
NTSound.volume = 0.5f;
// wind has useMusicVolume set in Scene, so it is printed beside the music, while water and tap are
// plain sounds.
Console.WriteLine($"music volume 0.8, sound volume 0.5: music {s.music.audioSource.volume:0.00}, wind (music volume) {s.wind.audioSource.volume:0.00}, water {s.water.audioSource.volume:0.00}, tap {s.tap.audioSource.volume:0.00}");
s.music.FadeVolume(0, 1, LeanTweenType.easeInOutSine);
// 1.25 s is ten frames, a quarter second past the one-second fade, so the fade has finished when
// volume, playing state and time are read.
Scene.Frames(1.25f);
Console.WriteLine($"music faded to 0: volume {s.music.audioSource.volume:0.00}, playing {s.music.audioSource.isPlaying}, at {s.music.audioSource.time:0.00} s");
s.music.FadeVolume(1, 1, LeanTweenType.easeInOutSine);
Console.WriteLine($"fading back: playing {s.music.audioSource.isPlaying}, at {s.music.audioSource.time:0.00} s");
Scene.Frames(1.25f);
Console.WriteLine($"faded in: volume {s.music.audioSource.volume:0.00}");
// A second music player on a new object, given the first player's own clip.
s.Audio<NTMusic>("theme again", false, s.music.audioSource.clip);
Console.WriteLine($"second player, same clip: playing is still {NTMusic.instance.name}, first alive {(bool)s.music}");
// A third player whose clip is a new one named night.
s.Audio<NTMusic>("night");
Console.WriteLine($"player with another clip: playing is now {NTMusic.instance.name} {NTMusic.instance.audioSource.isPlaying}, first alive {(bool)s.music}");
NTMusic.instance.SetAudioClip(new AudioClip { name = "day" });
Console.WriteLine($"clip swapped: {NTMusic.instance.audioSource.clip.name}, playing {NTMusic.instance.audioSource.isPlaying}");

NTSound.PauseAllLoops();
Console.WriteLine($"loops paused: water {s.water.audioSource.isPlaying}, wind {s.wind.audioSource.isPlaying}, tap {s.tap.audioSource.isPlaying}");
NTSound.UnpauseAllLoops();
NTSound.FadeLoopsVolume(0.2f, 1, LeanTweenType.linear, true);
s.tap.FadeLocalVolume(0.5f, 1, LeanTweenType.linear);
// Ten frames again outlast both one-second fades.
Scene.Frames(1.25f);
Console.WriteLine($"loops unpaused {s.water.audioSource.isPlaying} and faded to 0.2: water {s.water.audioSource.volume:0.00}, wind {s.wind.audioSource.volume:0.00}; tap local volume faded to {s.tap.localVolume:0.00}");
// No sound object is named thunder, so this shows what a failed lookup gives.
var missing = NTSound.GetSound("thunder");
Console.WriteLine($"GetSound(\"thunder\") gives {(missing == null ? "null" : missing.name)}");
