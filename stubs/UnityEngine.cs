// A plain stand-in for the Unity engine, which these machines lack and which is not rebuilt here:
// only the engine members that src/ calls, what the example and tests need to build a scene, and
// Engine, the small frame loop that does the engine's part. No drawing, no physics beyond one ray.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI
{
}

namespace UnityEngine
{
	public enum KeyCode { Z, Escape }

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity = new Quaternion { w = 1f };
	}

	public struct Color
	{
		public float r, g, b, a;

		public static Color blue = new Color { b = 1f, a = 1f };
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys;
		public GradientAlphaKey[] alphaKeys;

		public void SetKeys (GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}

	public static class Mathf
	{
		public const float PI = (float) Math.PI;

		public static float Sin (float f)
		{
			return (float) Math.Sin (f);
		}

		public static float Cos (float f)
		{
			return (float) Math.Cos (f);
		}

		public static float Sqrt (float f)
		{
			return (float) Math.Sqrt (f);
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	// Input is set before a frame; pressed keys and the click last for that one frame.
	public static class Input
	{
		public static HashSet<KeyCode> held = new HashSet<KeyCode> ();
		public static HashSet<KeyCode> pressed = new HashSet<KeyCode> ();
		public static bool clicked;
		public static Vector3 mousePosition;

		public static bool GetKey (KeyCode key)
		{
			return held.Contains (key) || pressed.Contains (key);
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return pressed.Contains (key);
		}

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && clicked;
		}
	}

	public static class Application
	{
		// The level that a script asked for, for the host to load.
		public static string levelAsked;

		public static void LoadLevel (string name)
		{
			levelAsked = name;
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Object
	{
		public string name;

		public static implicit operator bool (Object o)
		{
			return o != null;
		}

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = new GameObject (original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component c in original.components)
			{
				Component copy = (Component) c.MemberwiseClone ();
				copy.gameObject = clone;
				clone.components.Add (copy);
			}
			clone.components.ForEach (c => Engine.Call (c, "Awake"));
			return clone;
		}

		public static void Destroy (GameObject obj)
		{
			Engine.destroyed.Add (obj);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
	}

	public class GameObject : Object
	{
		public Transform transform;
		public bool activeSelf = true;
		public List<Component> components = new List<Component> ();

		// A prefab is kept out of the scene, so it does not update itself; its clones do.
		public GameObject (string name, bool prefab = false)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			if (!prefab)
			{
				Engine.scene.Add (this);
			}
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			Engine.Call (component, "Awake");
			return component;
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Resume (this, routine);
		}
	}

	public class LineRenderer : Component
	{
		public Gradient colorGradient;

		private Vector3[] positions = new Vector3[2];

		public int numPositions
		{
			get { return positions.Length; }
			set { positions = new Vector3[value]; }
		}

		public void SetPosition (int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition (int index)
		{
			return positions[index];
		}
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
		}
	}

	// A sphere collider: a ray along z hits it within radius of its centre.
	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Camera : Component
	{
		public static Camera main;

		// One world unit a screen unit, looking along z.
		public Ray ScreenPointToRay (Vector3 point)
		{
			Vector3 p = transform.position;
			return new Ray { origin = new Vector3 (p.x + point.x, p.y + point.y, p.z) };
		}
	}

	public static class Physics
	{
		public static bool Raycast (Ray ray, out RaycastHit hit)
		{
			hit.collider = null;
			foreach (GameObject g in Engine.scene)
			{
				Collider c = g.GetComponent<Collider> ();
				float dx = g.transform.position.x - ray.origin.x;
				float dy = g.transform.position.y - ray.origin.y;
				if (g.activeSelf && c != null && dx * dx + dy * dy <= c.radius * c.radius)
				{
					hit.collider = c;
					return true;
				}
			}
			return false;
		}
	}

	// The engine's part, the stand-in's own: the objects of the scene, run one frame at a time.
	public static class Engine
	{
		public static List<GameObject> scene = new List<GameObject> ();
		internal static List<GameObject> destroyed = new List<GameObject> ();

		private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
		private static List<(MonoBehaviour owner, IEnumerator routine, float until)> coroutines = new List<(MonoBehaviour, IEnumerator, float)> ();
		private static float time;

		public static void Frame (float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours ())
			{
				StartOnce (b);
				Call (b, "Update");
			}
			// Objects made during the frame start before it ends, and update from the next one.
			foreach (MonoBehaviour b in Behaviours ())
			{
				StartOnce (b);
			}
			foreach (var due in coroutines.Where (c => c.until <= time).ToList ())
			{
				coroutines.Remove (due);
				if (scene.Contains (due.owner.gameObject))
				{
					Resume (due.owner, due.routine);
				}
			}
			scene.RemoveAll (destroyed.Contains);
			destroyed.Clear ();
			Input.pressed.Clear ();
			Input.clicked = false;
		}

		// Empties the scene for a level load.
		public static void Clear ()
		{
			scene.Clear ();
			destroyed.Clear ();
			started.Clear ();
			coroutines.Clear ();
		}

		public static void Call (Component component, string method)
		{
			MethodInfo info = component.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
			{
				info.Invoke (component, null);
			}
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext ())
			{
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				coroutines.Add ((owner, routine, time + (wait == null ? 0f : wait.seconds)));
			}
		}

		private static List<MonoBehaviour> Behaviours ()
		{
			return scene.Where (g => g.activeSelf).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
		}

		private static void StartOnce (MonoBehaviour b)
		{
			if (started.Add (b))
			{
				Call (b, "Start");
			}
		}
	}
}
