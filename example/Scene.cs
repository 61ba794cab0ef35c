// The engine's part: builds in code the objects that the game's scene would hold (sprites and clips are
// blank placeholders with names) and sends the input a player gives. The example and the tests use it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Scene
{
	/// <summary>
	/// Every object given a click action is entered under its name, and Press finds buttons only
	/// here. A later button with a name already used replaces the entry.
	/// </summary>
	public readonly Dictionary<string, Button> buttons = new();
	public readonly GameObject root = new GameObject("Scene");
	public readonly game1 game1;
	public readonly game2 game2;
	public readonly game3 game3;
	public readonly game4 game4;
	public readonly tools tools;
	public readonly TakeFoto foto;
	public readonly CooldownButton cooldown;
	public readonly DragNDropPlaceholder slotA, slotB, slotC;
	public readonly DragNDropObject item;
	public readonly GridCellSizeFitter grid;
	public readonly NTMusic music;
	public readonly NTSound tap, pop, water, wind;

	public Scene()
	{
		// Inactive while it is built, so that the scripts wake with their fields set, as on a scene load.
		root.SetActive(false);
		// Main sits on the root, so its Awake, which sets Main.instance, runs when the root is
		// activated at the end of the constructor.
		root.AddComponent<Main>();
		new GameObject("Camera", typeof(Camera)).transform.SetParent(root.transform);
		// The sound objects come before any button, because UI hands tap and pop to each button's
		// NTTapSound as it is built.
		music = Audio<NTMusic>("theme");
		tap = Audio<NTSound>("tap");
		pop = Audio<NTSound>("pop");
		water = Audio<NTSound>("water", true);
		wind = Audio<NTSound>("wind", true);
		// Set before the root wakes the components, so their Awake and OnEnable already see these
		// flags.
		water.autoPlay = wind.autoPlay = wind.useMusicVolume = true;

		// 720 x 1280 matches the Screen size the stub starts with and that Host.Reset restores.
		var canvas = UI("Canvas", root);
		((RectTransform)canvas.transform).rect = new Rect(0, 0, 720, 1280);
		// Only the hair-wash screen starts active. The other three get Awake and OnEnable only
		// when shown, not when the root wakes.
		GameObject s1 = UI("HairWash", canvas), s2 = UI("FaceCare", canvas, null, false),
			s3 = UI("Makeup", canvas, null, false), s4 = UI("FinalLook", canvas, null, false);

		game1 = s1.AddComponent<game1>();
		game1.game = s1;
		game1.game2 = s2;
		game1.bubles = UI("bubles", s1, null, false);
		game1.dirt = UI("dirt", s1);
		game1.nextBtn = UI("next1", s1, game1.next, false);
		game1.balsam = Img("balsam", s1, false);
		game1.hair1 = Img("hair1", s1);
		game1.hair2 = Img("hair2", s1);
		// hair1 and hair2 start with sprites named wet1 and wet2, while hair_1 and hair_2 hold
		// dry1 and dry2, so a swap shows in the printed names.
		game1.hair1.sprite = new Sprite { name = "wet1" };
		game1.hair2.sprite = new Sprite { name = "wet2" };
		game1.hair_1 = new Sprite { name = "dry1" };
		game1.hair_2 = new Sprite { name = "dry2" };
		game1.shampoo = Btn("shampoo", s1, game1.shampo);
		// These start not interactable, so Button ignores their clicks until other code sets
		// interactable.
		game1.shower = Btn("shower", s1, game1.showerr, false);
		game1.balsamBtn = Btn("balsamBtn", s1, game1.balsama, false);
		game1.fen = Btn("fen", s1, game1.fen1, false);

		game2 = s2.AddComponent<game2>();
		game2.game = s2;
		game2.game3 = s3;
		game2.dirt = UI("dirt2", s2);
		game2.nextBtn = UI("next2", s2, game2.next, false);
		game2.hairs = UI("hairs", s2, null, false);
		game2.hair1 = Img("hair1", s2);
		game2.hair2 = Img("hair2", s2);
		game2.maska = Img("maska", s2, false);
		game2.stars = Img("stars", s2, false);
		game2.towel = Btn("towel", s2, game2.towels);
		game2.sponge = Btn("sponge", s2, game2.sponges, false);
		game2.maskbtn = Btn("maskbtn", s2, game2.maks, false);
		game2.star = Btn("star", s2, game2.str, false);

		game3 = s3.AddComponent<game3>();
		game3.game = s3;
		game3.game4 = s4;
		game4 = s4.AddComponent<game4>();
		string[] kinds = { "rogue", "lips", "eyes", "lashes" };
		game3.obj = new GameObject[kinds.Length];
		for (int k = 0; k < kinds.Length; k++)
		{
			// A for loop shares one variable across passes, so k and i are copied for the lambdas.
			// Without the copies every tab would call game3.tools(4) and every pick useBtn(3).
			int tab = k;
			// Only the rogue panel, index 0, starts shown.
			var panel = game3.obj[k] = UI(kinds[k] + "Panel", s3, null, k == 0);
			var makeUp = panel.AddComponent<makeUp>();
			// The tool image sits under the makeup screen beside the panels and starts disabled.
			// Its choices are sprites named after the kind, such as lips0 to lips2.
			makeUp.tool = Img(kinds[k] + "Tool", s3, false);
			makeUp.imgs = Sprites(kinds[k], 3);
			// Exactly one flag is set per panel, following kinds: 0 rogue, 1 lips, 2 eyes, 3
			// lashes.
			makeUp.rogue = k == 0;
			makeUp.lips = k == 1;
			makeUp.eyes = k == 2;
			makeUp.lashes = k == 3;
			for (int i = 0; i < 3; i++)
			{
				int pick = i;
				// Button names join kind and index, so "lips2" calls useBtn(2) on the lips panel's
				// makeUp.
				Btn(kinds[k] + i, panel, () => makeUp.useBtn(pick));
			}
			Btn(kinds[k] + "Tab", s3, () => game3.tools(tab));
		}
		Btn("next3", s3, game3.next);

		game4.eyes = Img("eyes", s4);
		game4.lips = Img("lips", s4);
		game4.shadow = Img("shadow", s4);
		game4.rogue = Img("rogue", s4);
		game4.eyess = Sprites("eyes", 3);
		game4.lip = Sprites("lips", 3);
		game4.shawows = Sprites("shadow", 3);
		game4.rogues = Sprites("rogue", 3);
		// obj[0], the item panel, starts shown, and obj[1], the gem panel, starts hidden.
		game4.obj = new[] { UI("itemPanel", s4), UI("gemPanel", s4, null, false) };
		tools = s4.AddComponent<tools>();
		tools.tool = new Image[3];
		tools.obj = Sprites("gem", 3);
		for (int i = 0; i < 3; i++)
		{
			int n = i;
			tools.tool[i] = Img("crown" + i, s4, false);
			// item0 to item2 call tools.change and gem0 to gem2 call tools.change1 with their
			// index. The crowns they act on are disabled images crown0 to crown2.
			Btn("item" + i, game4.obj[0], () => tools.change(n));
			Btn("gem" + i, game4.obj[1], () => tools.change1(n));
			// Only tab0 and tab1 exist, one per panel in game4.obj.
			if (i < 2) Btn("tab" + i, s4, () => game4.tools(n));
		}

		// The lambda reads the foto field when clicked, not now, because foto is assigned only on
		// a following line.
		var photo = game3.photoBtn = UI("photo", canvas, () => foto.photo(), false);
		photo.AddComponent<Image>();
		foto = photo.AddComponent<TakeFoto>();
		foto.pauseBtn = UI("pause", canvas);
		foto.panel = UI("panel", canvas);
		foto.btns = UI("buttons", canvas);
		foto.replay = UI("replay", canvas, null, false);

		// Same late read of the field as the photo button, but this button starts active.
		var cooldownButton = UI("cooldown", canvas, () => cooldown.StartCooldown());
		cooldown = cooldownButton.AddComponent<CooldownButton>();
		cooldown.fillImage = Img("fill", cooldownButton);
		// The fill starts empty and the group transparent, overriding the stub defaults of 1.
		cooldown.fillImage.fillAmount = 0;
		cooldown.timerText = UI("timer", cooldownButton).AddComponent<Text>();
		cooldown.cooldownGroup = UI("group", cooldownButton).AddComponent<CanvasGroup>();
		cooldown.cooldownGroup.alpha = 0;

		slotA = UI("slotA", canvas).AddComponent<DragNDropPlaceholder>();
		slotB = UI("slotB", canvas).AddComponent<DragNDropPlaceholder>();
		slotC = UI("slotC", canvas).AddComponent<DragNDropPlaceholder>();
		// slotA stays at the origin, so the slots lie at world x 0, 200 and 400, the points Drag
		// is given. Only slotC sets onlyAllowedObjects.
		slotB.transform.localPosition = new Vector3(200, 0);
		slotC.transform.localPosition = new Vector3(400, 0);
		slotC.onlyAllowedObjects = true;
		// The draggable item starts as a child of slotA.
		item = UI("item", slotA.gameObject).AddComponent<DragNDropObject>();

		var gridParent = UI("gridParent", canvas);
		((RectTransform)gridParent.transform).rect = new Rect(0, 0, 300, 200);
		grid = UI("grid", gridParent).AddComponent<GridCellSizeFitter>();
		grid.resizeX = true;
		grid.margins = new Vector2(-20, 10);

		// Activating the root wakes, depth first in creation order, the enabled behaviours of
		// every active object: Awake once, then OnEnable. Start waits for the first Host.Frame.
		root.SetActive(true);
	}

	/// <summary>
	/// A UI object; with a click action it is a button with tap sounds.
	/// </summary>
	public GameObject UI(string name, GameObject parent, Action click = null, bool active = true)
	{
		var go = new GameObject(name, typeof(RectTransform));
		// false keeps local position and scale, so every UI object starts at its parent's origin.
		go.transform.SetParent(parent.transform, false);
		// A new object is already active, so only false changes anything here.
		go.SetActive(active);
		if (click != null)
		{
			// The tap-sound component is added before the Button, and Host.Send calls handlers in
			// component order.
			var tapSound = go.AddComponent<NTTapSound>();
			tapSound.downSound = tap;
			tapSound.upSound = pop;
			buttons[name] = go.AddComponent<Button>();
			buttons[name].onClick.AddListener(click);
		}
		return go;
	}

	Image Img(string name, GameObject parent, bool enabled = true)
	{
		var image = UI(name, parent).AddComponent<Image>();
		image.enabled = enabled;
		return image;
	}

	Button Btn(string name, GameObject parent, Action click, bool interactable = true)
	{
		UI(name, parent, click);
		// Set after UI has registered the button. interactable only gates onClick, so the
		// pointer-down still goes out.
		buttons[name].interactable = interactable;
		return buttons[name];
	}

	static Sprite[] Sprites(string name, int count)
	{
		var sprites = new Sprite[count];
		// Names run from name0 to name(count-1), e.g. gem0, gem1, gem2.
		for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = name + i };
		return sprites;
	}

	/// <summary>
	/// An object with an AudioSource playing a clip named after it, or the given one.
	/// </summary>
	public T Audio<T>(string name, bool loop = false, AudioClip clip = null) where T : Component
	{
		var go = new GameObject(name, typeof(AudioSource));
		go.transform.SetParent(root.transform);
		go.GetComponent<AudioSource>().clip = clip ?? new AudioClip { name = name };
		go.GetComponent<AudioSource>().loop = loop;
		// The script is added last, so when the root is already active, as for players made after
		// construction, its Awake already sees clip and loop.
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Pointer down, then click, on the button, as the event system sends them.
	/// </summary>
	public void Press(string button)
	{
		// A name not in buttons throws KeyNotFoundException. Host.Send drops both events for an
		// inactive object and skips disabled handlers.
		Host.Send<IPointerDownHandler>(buttons[button].gameObject, h => h.OnPointerDown(new PointerEventData()));
		Host.Send<IPointerClickHandler>(buttons[button].gameObject, h => h.OnPointerClick(new PointerEventData()));
	}

	/// <summary>
	/// Drags the item to a screen point and drops it on the target under it (or on nothing).
	/// </summary>
	public static void Drag(DragNDropObject item, GameObject target, Vector3 at)
	{
		// One event object is shared by all four events of the drag.
		var e = new PointerEventData();
		Host.Send<IBeginDragHandler>(item.gameObject, h => h.OnBeginDrag(e));
		// Set before OnDrag, so a handler reading Input.mousePosition sees the destination.
		Input.mousePosition = at;
		Host.Send<IDragHandler>(item.gameObject, h => h.OnDrag(e));
		// A null or destroyed target skips OnDrop, so the end-drag handler runs with no drop
		// before it.
		if (target) Host.Send<IDropHandler>(target, h => h.OnDrop(e));
		Host.Send<IEndDragHandler>(item.gameObject, h => h.OnEndDrag(e));
	}

	/// <summary>
	/// Runs frames of 0.125 s for the given time.
	/// </summary>
	public static void Frames(float seconds)
	{
		// 0.125 is exact in binary, so 1 s gives 8 frames, 1.25 s gives 10 and 0.5 s gives 4. A
		// time that is not a multiple rounds up to a whole frame.
		for (float t = 0; t < seconds; t += 0.125f) Host.Frame(0.125f);
	}
}
