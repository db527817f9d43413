// Stand-in for the Unity engine, which hosts the scripts in src/ and can't be had here: the members
// that src/ calls, and Player, the step that the host (example/ or a test) runs once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
		public static bool operator !=(Object a, Object b) => !(a == b);

		static readonly List<Object> doomed = new List<Object>();

		public static void Destroy(Object o) => doomed.Add(o);

		public static void DestroyImmediate(Object o)
		{
			if (o is GameObject g) g.Kill();
			else if (o != null) o.destroyed = true;
		}

		internal static void Sweep()
		{
			doomed.ForEach(DestroyImmediate);
			doomed.Clear();
		}

		public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? ((Component)o).gameObject).kept = true;

		/// <summary>
		/// Creates an empty object named after the original plus "(Clone)", with no components or
		/// children copied, unlike Unity, which clones the whole object.
		/// </summary>
		public static Object Instantiate(Object original) => new GameObject(original.name + "(Clone)");
	}

	public class GameObject : Object
	{
		public static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public int layer;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<RectTransform>();
			scene.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			// Awake runs here even on an inactive object, unlike Unity, which waits until the
			// object becomes active.
			if (c is MonoBehaviour b) Player.Call(b, "Awake");
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		internal void Kill()
		{
			var children = scene.Where(g => (object)g.transform.parent == transform).ToList();
			destroyed = true;
			scene.Remove(this);
			components.ForEach(c => c.destroyed = true);
			children.ForEach(g => g.Kill());
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localScale = Vector3.one, localPosition;
		/// <summary>
		/// Returns the local position with the parents ignored, unlike Unity, where position is in
		/// world space.
		/// </summary>
		public Vector3 position { get => localPosition; set => localPosition = value; }
		/// <summary>
		/// worldPositionStays is ignored and the local values are left unchanged, unlike Unity,
		/// which adjusts them when it is true.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays) => this.parent = parent;
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin, anchorMax;
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Player.Run(this, routine, null);
		public void StartCoroutine(string methodName, object value) => Player.Run(this, (IEnumerator)Player.Call(this, methodName, value), methodName);
		public void StopCoroutine(string methodName) => Player.Stop(this, methodName);
	}

	public static class Player
	{
		class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public float wait; }
		static readonly List<Routine> routines = new List<Routine>();

		public static List<MonoBehaviour> behaviours => GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			var waiting = routines.ToList();
			foreach (var b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				if (Call(b, "Start") is IEnumerator start) Run(b, start, null);
			}
			foreach (var b in behaviours) if (b != null) Call(b, "Update");
			foreach (var r in waiting) if (routines.Contains(r) && (r.wait -= deltaTime) <= 0) Advance(r);
			Object.Sweep();
			Input.down.Clear();
			Input.up.Clear();
		}

		public static void Send(string method, params object[] args) => behaviours.ForEach(b => Call(b, method, args));

		internal static object Call(MonoBehaviour b, string method, params object[] args) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

		internal static void Run(MonoBehaviour owner, IEnumerator body, string name)
		{
			var r = new Routine { owner = owner, body = body, name = name };
			routines.Add(r);
			Advance(r);
		}

		internal static void Stop(MonoBehaviour owner, string name) => routines.RemoveAll(r => r.owner == owner && r.name == name);

		static void Advance(Routine r)
		{
			if (r.owner == null || !r.body.MoveNext()) routines.Remove(r);
			else r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
		}
	}

	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Application
	{
		public static RuntimePlatform platform;
		public static string persistentDataPath = ".", loadedLevelName;
		public static bool hasQuit;

		public static void Quit() => hasQuit = true;

		public static void LoadLevel(string name)
		{
			GameObject.scene.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(g => g.Kill());
			loadedLevelName = name;
		}

		public static void CaptureScreenshot(string filename)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
			using var file = File.Create(filename);
			// Writes a blank image of the screen's size instead of what is rendered, as Unity
			// does.
			new StbImageWriteSharp.ImageWriter().WritePng(new byte[Screen.width * Screen.height * 3], Screen.width, Screen.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, file);
		}
	}

	public static class Input
	{
		public static DeviceOrientation deviceOrientation;
		public static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
	}

	public static class Screen { public static int width, height; }

	public static class Time { public static float deltaTime, realtimeSinceStartup; }

	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

	public static class Resources
	{
		public static Object Load(string path)
		{
			// Any path yields a new object named after the path and kept out of the scene, never
			// null, unlike Unity, which returns null when nothing is found.
			var blank = new GameObject(path);
			GameObject.scene.Remove(blank);
			return blank;
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			try
			{
				var image = StbImageSharp.ImageResult.FromMemory(data);
				(width, height) = (image.Width, image.Height);
				return true;
			}
			catch (Exception) { return false; }
		}
	}

	public class WWW
	{
		public string error;
		readonly byte[] bytes;

		public WWW(string url)
		{
			try { bytes = File.ReadAllBytes(url.Replace("file://", "")); }
			catch (Exception e) { error = e.Message; }
		}

		public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
	}

	public class Camera : Component
	{
		public static Camera main => GameObject.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		/// <summary>
		/// The ray starts at the screen point with no direction, unlike Unity, which projects it
		/// through the camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = new Vector3(position.x, position.y, 0) };
	}

	public struct Ray { public Vector3 origin; }

	public struct RaycastHit { public Transform transform; }

	public static class Physics
	{
		/// <summary>
		/// Hits the nearest active object in the mask whose localScale box around its position
		/// covers the point in x and y, with z between the origin and maxDistance. Unity instead
		/// tests colliders along the ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			var o = ray.origin;
			hit = new RaycastHit
			{
				transform = GameObject.scene.Where(g => g.activeInHierarchy && (layerMask >> g.layer & 1) == 1).Select(g => g.transform)
					.Where(t => Math.Abs(t.position.x - o.x) <= t.localScale.x / 2 && Math.Abs(t.position.y - o.y) <= t.localScale.y / 2 && t.position.z >= o.z && t.position.z - o.z <= maxDistance)
					.OrderBy(t => t.position.z).FirstOrDefault()
			};
			return hit.transform != null;
		}
	}

	public class Canvas : Component
	{
		public RenderMode renderMode;
		public int sortingOrder;
		public float scaleFactor = 1;
	}

	public class Animator : Component
	{
		public string state;
		public void Play(string stateName) => state = stateName;
	}

	public record struct Vector2(float x, float y)
	{
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public record struct Vector3(float x, float y, float z)
	{
		public static readonly Vector3 one = new Vector3(1, 1, 1), zero = default;
	}

	public record struct Rect(float x, float y, float width, float height);

	public record struct Color(float r, float g, float b, float a = 1)
	{
		public static readonly Color white = new Color(1, 1, 1), black = new Color(0, 0, 0);
		public static Color Lerp(Color x, Color y, float t) => new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));
	}

	public static class Mathf
	{
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Abs(float f) => Math.Abs(f);
		internal static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum RuntimePlatform { Android, WindowsEditor }
	public enum KeyCode { Escape, Alpha9 }
	public enum RenderMode { ScreenSpaceCamera }
	public enum TextureFormat { RGB24 }

	public class SerializeField : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.UI
{
	public class RawImage : Component
	{
		public Texture2D texture;
		public Color color = Color.white;
		public Rect uvRect = new Rect(0, 0, 1, 1);
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Button : Component { public bool interactable = true; }

	public class Slider : Component { public float value; }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Component { public int pixelDragThreshold = 10; }
	public class PointerEventData { public Vector2 position; }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
