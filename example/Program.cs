// The start: does the engine's part on the stand-in in stubs/. It loads the scenes by name, feeds
// typed commands to them as input, runs frames at 60 a second and prints what the game shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds each level's objects by hand, runs frames and prints a one-line summary. The fields
/// level, ring and mouse hold what the last Load made, so Show needs a Load first.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Name of the last level loaded. Show picks its summary by it, and any name other than "Title"
	/// builds the Main scene.
	/// </summary>
	public static string level;

	private static LineRenderer ring;
	private static MouseDetect mouse;

	public static void Load (string name)
	{
		// Clearing first means no object or coroutine of the old level goes on updating. Each
		// AddComponent runs Awake at once, so GSM.Instance is set as soon as the GSM is added.
		Engine.Clear ();
		level = name;
		if (name == "Title")
		{
			new GameObject ("Title").AddComponent<TitleScript> ();
			ring = new GameObject ("Ring").AddComponent<LineRenderer> ();
			ring.gameObject.AddComponent<LineTest> ();
			return;
		}
		// The camera sits at x 0 and y 0, so a screen point (x, y) becomes a ray at world (x, y).
		// With colliders of radius 0.5, a click at (0, 0) hits the generator and one at (4, 3) the
		// spawner.
		Camera.main = new GameObject ("Camera").AddComponent<Camera> ();
		Camera.main.transform.position = new Vector3 (0f, 0f, -10f);
		GSM gsm = new GameObject ("GSM").AddComponent<GSM> ();
		gsm.gameObject.AddComponent<AudioSource> ();
		// Both screens start inactive. Show reports them hidden until a script turns them on, and
		// an inactive object gets no Update and no ray hit.
		gsm.pauseScreen = Hidden ("PauseScreen");
		mouse = new GameObject ("MouseDetect").AddComponent<MouseDetect> ();
		mouse.invertPlane = Hidden ("InvertPlane");
		// Passing true keeps this wave out of Engine.scene, so it never updates itself. Only
		// clones made from it with Instantiate join the scene.
		GameObject wave = new GameObject ("Wave", true);
		wave.AddComponent<LineRenderer> ();
		wave.AddComponent<SingleWave> ();
		RippleGen generator = Spawner ("Generator", new Vector3 (0f, 0f, 0f), wave);
		generator.isGenerator = true;
		generator.interval = 3;
		generator.targetSpawn = Spawner ("Spawner", new Vector3 (4f, 3f, 0f), wave).gameObject;
	}

	// Runs frames at 60 a second, loading the level that a script asks for at the end of its frame.
	public static void Run (int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame (1f / 60f);
			// The level is loaded after the whole frame, so the frame that asked finishes on the
			// old scene. Clearing levelAsked afterwards stops a reload on the next frame.
			if (Application.levelAsked != null)
			{
				Load (Application.levelAsked);
				Application.levelAsked = null;
			}
		}
	}

	public static void Wait (float seconds)
	{
		// Rounds to whole frames: 3.1 s gives 186 frames and 0.45 s gives 27. Each frame is 1/60
		// s, which Time.timeScale then scales into deltaTime.
		Run ((int) Math.Round (seconds * 60f));
	}

	// A left click at a screen point, for one frame.
	public static void Click (float x, float y)
	{
		Input.mousePosition = new Vector3 (x, y, 0f);
		Input.clicked = true;
		Run (1);
	}

	// A ring's radius: how far its first point lies from the object.
	public static float Radius (GameObject g)
	{
		Vector3 p = g.GetComponent<LineRenderer> ().GetPosition (0);
		float dx = p.x - g.transform.position.x;
		float dy = p.y - g.transform.position.y;
		// Only x and y count: a first point 3 right and 4 up of the object gives radius 5.
		return (float) Math.Sqrt (dx * dx + dy * dy);
	}

	public static string Show ()
	{
		if (level == "Title")
		{
			// ring is set only by a Title load, so this relies on level and ring coming from the
			// same Load.
			return string.Format ("Title: ring radius {0:0.##}", Radius (ring.gameObject));
		}
		GSM gsm = GSM.Instance;
		// The prefab wave is not in the scene, so it is not counted. DefaultIfEmpty gives a
		// largest radius of 0 when there are no waves, instead of throwing.
		SingleWave[] waves = Engine.scene.Select (g => g.GetComponent<SingleWave> ()).Where (w => w != null).ToArray ();
		return string.Format ("Main: {0}, introStep {1}, clickNum {2}, timeScale {3}, invertPlane {4}, pause screen {5}, waves {6}, gaps {7}, largest radius {8:0.##}",
			gsm.currentState, gsm.introStep, gsm.clickNum, Time.timeScale, Shows (mouse.invertPlane), Shows (gsm.pauseScreen),
			waves.Length, waves.Count (w => w.isInterval), waves.Select (w => Radius (w.gameObject)).DefaultIfEmpty ().Max ());
	}

	private static GameObject Hidden (string name)
	{
		GameObject g = new GameObject (name);
		g.SetActive (false);
		return g;
	}

	private static RippleGen Spawner (string name, Vector3 position, GameObject wave)
	{
		GameObject g = new GameObject (name);
		g.transform.position = position;
		g.AddComponent<Collider> ();
		RippleGen gen = g.AddComponent<RippleGen> ();
		gen.sWave = wave;
		gen.segNum = 24;
		gen.genSpeed = 1f;
		gen.speedPercent = 1f;
		return gen;
	}

	private static string Shows (GameObject g)
	{
		return g.activeSelf ? "shows" : "hidden";
	}

	public static void Main ()
	{
		// Makes TryParse read "0.5" and Format print a dot whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Load ("Title");
		Console.WriteLine (Show ());
		string line;
		while ((line = Console.ReadLine ()) != null)
		{
			// Repeated spaces are dropped, so "click  4 3" still has three words. An empty line
			// gives command "" and ends in the error branch.
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0] : "";
			float x, y;
			KeyCode key;
			if (command == "wait" && words.Length == 2 && float.TryParse (words[1], out x))
			{
				Wait (x);
			}
			else if (command == "click" && words.Length == 3 && float.TryParse (words[1], out x) && float.TryParse (words[2], out y))
			{
				Click (x, y);
			}
			else if ((command == "press" || command == "hold" || command == "release") && words.Length == 2 && Enum.TryParse (words[1], true, out key))
			{
				if (command == "press")
				{
					Input.pressed.Add (key);
				}
				else if (command == "hold")
				{
					Input.held.Add (key);
				}
				else
				{
					Input.held.Remove (key);
				}
				Run (1);
			}
			else
			{
				Console.WriteLine ("error: unknown command or bad number: " + line);
				// Skips Show, so a bad line changes nothing and prints only the error.
				continue;
			}
			Console.WriteLine (Show ());
		}
	}
}
