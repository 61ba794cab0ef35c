// Stand-in for the Unity engine, not the engine: only the members that src/ calls, written from those
// callers, plus Host, the host's part (frames, events, reset) that the example and the tests drive.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		public virtual string name { get; set; }
		static bool Alive(Object o) => !(o is null) && !o.dead;
		// A destroyed object tests false and equals null, as in the engine.
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b) && (a is null || b is null));
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// With t at 0 the object dies at once, unlike Unity, which destroys it after the current
		/// Update loop.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (t > 0) Host.later.Add((Time.time + t, obj));
			else obj?.Kill();
		}
		// There are no scenes to leave here.
		public static void DontDestroyOnLoad(Object target) { }
		internal virtual void Kill() => dead = true;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new();
		bool active = true;

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			comps.Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			comps[0].gameObject = this;
			Host.objects.Add(this);
			foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
		}

		public Transform transform => (Transform)comps[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			// Deactivating calls no OnDisable here, unlike Unity, which calls it on each enabled
			// behaviour.
			if (activeInHierarchy) Wake();
		}

		// Awake (once) and OnEnable for this object and its active children.
		void Wake()
		{
			foreach (var b in comps.OfType<Behaviour>().ToList()) b.Wake();
			foreach (var c in transform.children.ToList()) if (c.gameObject.active) c.gameObject.Wake();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			// As the serializer does: null events and arrays of serialized fields get empty ones.
			foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null)
					if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsSubclassOf(typeof(Events.UnityEventBase))) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			if (c is Behaviour b && activeInHierarchy) b.Wake();
			return c;
		}

		public Component GetComponent(Type type) => comps.Find(c => !c.dead && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		internal override void Kill()
		{
			if (dead) return;
			foreach (var c in transform.children.ToList()) c.gameObject.Kill();
			foreach (var c in comps) c.Kill();
			dead = true;
			transform.parent?.children.Remove(transform);
			Host.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		// The object itself first, then its children.
		public T GetComponentInChildren<T>() where T : class
		{
			// Inactive children are searched too, unlike Unity, which by default skips inactive
			// objects.
			var c = GetComponent<T>();
			for (int i = 0; c == null && i < transform.childCount; i++) c = transform.children[i].GetComponentInChildren<T>();
			return c;
		}

		internal override void Kill()
		{
			if (!dead && this is Behaviour b && b.awoken) b.Call("OnDestroy");
			dead = true;
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		internal bool awoken, started;

		public bool enabled
		{
			get => on;
			set
			{
				// Disabling calls no OnDisable here, unlike Unity.
				bool wake = value && !on && awoken && gameObject.activeInHierarchy;
				on = value;
				if (wake) Call("OnEnable");
			}
		}

		internal void Wake()
		{
			if (dead) return;
			if (!awoken) { awoken = true; Call("Awake"); }
			if (on && !dead) Call("OnEnable");
		}

		// Calls a script's message method (Awake, Start, Update, ...) by name, if it has one.
		internal void Call(string method)
		{
			var m = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
			if (m != null) ((Action)m.CreateDelegate(typeof(Action), this))();
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the coroutine at once up to its first yield.
		public void StartCoroutine(IEnumerator routine) => Host.Step(this, routine);
		public void StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null));
		public void Invoke(string methodName, float time) => Host.invokes.Add((Time.time + time, this, methodName));
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new();
		Transform _parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent => _parent;
		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => children.Count;
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
			set => localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale);
		}

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
	}

	public class RectTransform : Transform
	{
		// Laid out by the host here.
		public Rect rect { get; set; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => default;
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(float f, Vector3 a) => new Vector3(f * a.x, f * a.y, f * a.z);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 size => new Vector2(width, height);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable fields here, unlike Unity's read-only Screen.width and height.
		/// </summary>
		public static int width = 720, height = 1280;
	}

	public static class Input
	{
		/// <summary>
		/// Settable here, unlike Unity, where mousePosition is read-only.
		/// </summary>
		public static Vector3 mousePosition;
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	// Kept for the run of the process.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, float> values = new();
		public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void Save() { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
	public class ExecuteInEditMode : Attribute { }
	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class WaitForEndOfFrame { }
	public class CanvasGroup : Behaviour { public float alpha = 1; public bool blocksRaycasts = true; }
	public class BoxCollider2D : Behaviour { public bool isTrigger; }

	public class Camera : Behaviour
	{
		// The first camera made.
		public static Camera main => Host.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		// Orthographic, 10 world units high, looking along z from its position.
		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			transform.position + new Vector3((p.x - Screen.width / 2f) * 10 / Screen.height, (p.y - Screen.height / 2f) * 10 / Screen.height, p.z);
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, spatialBlend, time;
		/// <summary>
		/// playOnAwake is ignored here: a new source never starts itself, unlike Unity.
		/// </summary>
		public bool loop, playOnAwake = true;
		bool paused;
		public bool isPlaying { get; private set; }
		// Plays from time, which Stop rewinds to 0.
		public void Play() { isPlaying = true; paused = false; }
		/// <summary>
		/// Nothing ends a clip here, so isPlaying stays true until Stop or Pause, unlike Unity,
		/// where it turns false when the clip ends.
		/// </summary>
		public void PlayOneShot(AudioClip clip) => isPlaying = true;
		public void Pause() { if (isPlaying) { paused = true; isPlaying = false; } }
		public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
		public void Stop() { isPlaying = paused = false; time = 0; }
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Object
	{
		public readonly int width, height;
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }

		// Nothing renders here, so the screen reads blank and the texture stays black.
		public void ReadPixels(Rect source, int destX, int destY) { }

		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8; // bits per channel
			header[9] = 2; // RGB
			Chunk(png, "IHDR", header);
			var rows = new MemoryStream();
			// Each row: filter byte 0, then width RGB pixels.
			using (var z = new ZLibStream(rows, CompressionLevel.Optimal, true)) z.Write(new byte[height * (1 + width * 3)]);
			Chunk(png, "IDAT", rows.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var head = new byte[8];
			BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			png.Write(head);
			png.Write(data);
			var crc = new Crc32();
			crc.Append(head.AsSpan(4));
			crc.Append(data);
			png.Write(crc.GetCurrentHash().Reverse().ToArray());
		}
	}

	/// <summary>
	/// Not engine API: the player loop and the event system, which the example and the tests drive.
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<(float due, MonoBehaviour owner, string method)> invokes = new();
		internal static readonly List<(float due, Object obj)> later = new();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, bool endOfFrame)> waiting = new();

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			// Any yielded value other than WaitForEndOfFrame, a nested IEnumerator included, just
			// resumes next frame. Unity would run a nested enumerator to its end first.
			if (owner && routine.MoveNext()) waiting.Add((owner, routine, routine.Current is WaitForEndOfFrame));
		}

		static void Resume(bool endOfFrame)
		{
			var due = waiting.Where(w => w.endOfFrame == endOfFrame).ToList();
			waiting.RemoveAll(w => w.endOfFrame == endOfFrame);
			foreach (var w in due) Step(w.owner, w.routine);
		}

		/// <summary>
		/// One frame: Start, then Update of the active, enabled behaviours (tweens run in one of
		/// them), coroutines, due Invoke calls and delayed Destroys, playing audio, the frame's end.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.comps.OfType<Behaviour>()).Where(b => b.enabled).ToList();
			foreach (var b in live) if (!b.started && b) { b.started = true; b.Call("Start"); }
			foreach (var b in live) if (b && b.enabled && b.gameObject.activeInHierarchy) b.Call("Update");
			Resume(false);
			foreach (var i in invokes.Where(i => i.due <= Time.time).ToList()) { invokes.Remove(i); if (i.owner) i.owner.Call(i.method); }
			foreach (var l in later.Where(l => l.due <= Time.time).ToList()) { later.Remove(l); Object.Destroy(l.obj); }
			foreach (var a in live.OfType<AudioSource>()) if (a.isPlaying) a.time += deltaTime;
			Resume(true);
		}

		/// <summary>
		/// Sends an event to the enabled handlers on an active object, as the event system does.
		/// </summary>
		public static void Send<T>(GameObject target, Action<T> call)
		{
			if (target.activeInHierarchy)
				foreach (var h in target.comps.OfType<T>().ToList()) if ((h as Behaviour).enabled) call(h);
		}

		/// <summary>
		/// Destroys every object and forgets the time, saved values and pending calls.
		/// </summary>
		public static void Reset()
		{
			foreach (var o in objects.ToList()) Object.Destroy(o);
			invokes.Clear();
			later.Clear();
			waiting.Clear();
			PlayerPrefs.values.Clear();
			Time.time = 0;
			Screen.width = 720;
			Screen.height = 1280;
		}
	}
}

namespace UnityEngine.Events
{
	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		Action calls;
		public void AddListener(Action call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		Action<T0> calls;
		public void AddListener(Action<T0> call) => calls += call;
		public void Invoke(T0 arg0) => calls?.Invoke(arg0);
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		Action<T0, T1> calls;
		public void AddListener(Action<T0, T1> call) => calls += call;
		public void Invoke(T0 arg0, T1 arg1) => calls?.Invoke(arg0, arg1);
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	// The raycaster's camera; none for a screen-space overlay canvas, as here.
	public class PointerEventData : BaseEventData { public Camera pressEventCamera; }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
	public interface ISubmitHandler { void OnSubmit(BaseEventData eventData); }
	public class Physics2DRaycaster : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Selectable : Behaviour { public bool interactable = true; }

	public class Button : Selectable, IPointerClickHandler
	{
		public Events.UnityEvent onClick = new();
		public void OnPointerClick(PointerEventData eventData) { if (interactable) onClick.Invoke(); }
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1;
		public Color color = Color.white;
	}

	public class Text : Behaviour { public string text; }
	public class GridLayoutGroup : Behaviour { public Vector2 cellSize = new Vector2(100, 100); }
}
