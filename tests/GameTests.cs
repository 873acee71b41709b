/*
 * Checks the game's rules by driving the Main scene through Scenes. Each test gets a fresh scene
 * from the constructor, then sets component fields directly, adds input and runs whole frames
 * before asserting on state. Engine, Input and Time are static, so the constructor resets the time
 * scale and held keys, and tests run one at a time. Helpers find components in Engine.scene, clone
 * the generator's wave prefab into the scene, and pick out waves by the spawner they head for.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts in the example's Main scene, run as the example runs it.
public class GameTests
{
	private GSM gsm;
	private RippleGen generator;
	private RippleGen spawner;

	public GameTests ()
	{
		// Scenes.Load clears neither Time.timeScale nor Input.held, so without this a slowdown or
		// held key from an earlier test would carry over.
		Time.timeScale = 1f;
		Input.held.Clear ();
		Scenes.Load ("Main");
		gsm = GSM.Instance;
		generator = Find<RippleGen> ();
		// Load adds the generator before the spawner, so Find gets the generator and Last gets the
		// spawner. The implicit bool on Object makes the predicate mean "has a RippleGen".
		spawner = Engine.scene.Last (g => g.GetComponent<RippleGen> ()).GetComponent<RippleGen> ();
	}

	private static T Find<T> () where T : Component
	{
		return Engine.scene.Select (g => g.GetComponent<T> ()).First (c => c != null);
	}

	private static void Press (KeyCode key)
	{
		Input.pressed.Add (key);
		// pressed is cleared at the end of the frame, so the key is down for exactly this frame.
		Scenes.Run (1);
	}

	// The waves in the scene that go to target: a generator's go to the spawner, a spawner's to none.
	private static List<SingleWave> Waves (GameObject target)
	{
		return Engine.scene.Select (g => g.GetComponent<SingleWave> ()).Where (w => w != null && w.targetSpawner == target).ToList ();
	}

	private GameObject Wave (int segNum, float speedPercent)
	{
		// Cloned at (1, 1) so angle and radius are measured around that point. Instantiate copies
		// each component memberwise, so the fields set below change only the clone.
		GameObject wave = UnityEngine.Object.Instantiate (generator.sWave, new Vector3 (1f, 1f, 0f), Quaternion.identity);
		wave.GetComponent<SingleWave> ().segNum = segNum;
		wave.GetComponent<SingleWave> ().speedPercent = speedPercent;
		wave.GetComponent<SingleWave> ().rotateOffset = 0.5f;
		return wave;
	}

	[Fact]
	public void TitleResetsTimeScaleAndAClickLoadsMain ()
	{
		Scenes.Load ("Title");
		Time.timeScale = 0f;
		Scenes.Run (1);
		Assert.Equal (1f, Time.timeScale);
		Scenes.Click (0f, 0f);
		Assert.Equal ("Main", Scenes.level);
	}

	[Fact]
	public void LineTestDrawsAClosedRingThatGrowsTo40In3Seconds ()
	{
		Scenes.Load ("Title");
		LineTest test = Find<LineTest> ();
		LineRenderer lr = test.GetComponent<LineRenderer> ();
		test.transform.position = new Vector3 (1f, 2f, 0f);
		// Start is run again after the move so the ring's points lie around (1, 2). Fifteen points
		// with the last equal to the first close the ring.
		Engine.Call (test, "Start");
		Assert.Equal (15, lr.numPositions);
		Assert.Equal (2.4, Scenes.Radius (test.gameObject), 3);
		Assert.Equal (lr.GetPosition (0).x, lr.GetPosition (14).x, 3);
		Assert.Equal (lr.GetPosition (0).y, lr.GetPosition (14).y, 3);
		// 186 frames. The radius must be near 40 and then not change over one more second.
		Scenes.Wait (3.1f);
		float radius = Scenes.Radius (test.gameObject);
		Assert.InRange (radius, 39.7f, 40.01f);
		Scenes.Wait (1f);
		Assert.Equal (radius, Scenes.Radius (test.gameObject));
	}

	[Fact]
	public void AWaveGrowsTo60InItsTimeTurnedByItsOffsetThenGoesAndStandsInPauseAndWin ()
	{
		GameObject slow = Wave (8, 0f);
		GameObject fast = Wave (8, 1f);
		// After 3 s, speedPercent 0 gives radius about 6 and 1 gives about 18, and the first point
		// lies 0.5 radians round from the offset.
		Scenes.Wait (3f);
		LineRenderer lr = slow.GetComponent<LineRenderer> ();
		Assert.Equal (9, lr.numPositions);
		Assert.Equal (0.5, System.Math.Atan2 (lr.GetPosition (0).y - 1f, lr.GetPosition (0).x - 1f), 3);
		Assert.InRange (Scenes.Radius (slow), 5.9f, 6f);
		Assert.InRange (Scenes.Radius (fast), 17.8f, 18f);
		// In Pause and in Win, 8 s more leaves the radius unchanged.
		foreach (GSM.States state in new[] { GSM.States.Pause, GSM.States.Win })
		{
			gsm.currentState = state;
			float radius = Scenes.Radius (slow);
			Scenes.Wait (8f);
			Assert.Equal (radius, Scenes.Radius (slow));
		}
		gsm.currentState = GSM.States.Intro;
		Scenes.Wait (7.1f);
		Assert.DoesNotContain (fast, Engine.scene);
		Assert.Contains (slow, Engine.scene);
	}

	[Fact]
	public void AGapWaveIsClearAndItsTargetPassesOnOneGap ()
	{
		spawner.genSpeed = 0f;
		GameObject gap = Wave (24, 1f);
		gap.transform.position = generator.transform.position;
		gap.GetComponent<SingleWave> ().isInterval = true;
		gap.GetComponent<SingleWave> ().targetSpawner = spawner.gameObject;
		Scenes.Wait (2f);
		Assert.All (gap.GetComponent<LineRenderer> ().colorGradient.alphaKeys, k => Assert.Equal (0f, k.alpha));
		Assert.Single (Waves (null), w => w.isInterval);
	}

	[Fact]
	public void AGeneratorSendsAWaveEachGenSpeedAndEveryThirdIsAGapUnlessSpawnIsSlowed ()
	{
		generator.genSpeed = 0.5f;
		generator.rotateOffset = 0.25f;
		// 0.45 s is 27 frames and 0.55 s is 33, so with genSpeed 0.5 the first wave must appear
		// between them.
		Scenes.Wait (0.45f);
		Assert.Empty (Waves (spawner.gameObject));
		Scenes.Wait (0.1f);
		SingleWave first = Assert.Single (Waves (spawner.gameObject));
		Assert.Equal ((24, 1f, 0.25f, false), (first.segNum, first.speedPercent, first.rotateOffset, first.isInterval));
		Scenes.Wait (3.2f);
		// After 3.75 s in all there are seven waves, and the fourth and seventh are gaps.
		Assert.Equal (new[] { false, false, false, true, false, false, true }, Waves (spawner.gameObject).Select (w => w.isInterval));
		gsm.currentState = GSM.States.Spawn;
		// In Spawn at time scale 0.2, 8 s of frames is 1.6 s of game time. The three waves sent
		// then include no gap.
		Time.timeScale = 0.2f;
		Scenes.Wait (8f);
		Assert.Equal (10, Waves (spawner.gameObject).Count);
		Assert.DoesNotContain (Waves (spawner.gameObject).Skip (7), w => w.isInterval);
	}

	[Fact]
	public void TheIntroRunsOnClicksAndGapsThroughSpawnToRunning ()
	{
		// Clicks take introStep from 0 to 1 to 2, and the third does nothing since step 2 waits.
		// The generator at (0, 0) stays even though it was clicked.
		Scenes.Click (0f, 0f);
		Scenes.Click (9f, 9f);
		Scenes.Click (9f, 9f);
		Assert.Equal (2, gsm.introStep);
		Assert.Contains (generator.gameObject, Engine.scene);
		// Runs up to 600 frames until the spawner has been sent a gap wave. Step 2 then takes
		// between 0.65 s and 0.75 s more to advance.
		for (int i = 0; i < 600 && !Waves (spawner.gameObject).Any (w => w.isInterval); i++)
		{
			Scenes.Run (1);
		}
		Scenes.Wait (0.65f);
		Assert.Equal (2, gsm.introStep);
		Scenes.Wait (0.1f);
		Assert.Equal (3, gsm.introStep);
		// From step 3 the first click gives 4, and the second does nothing because step 4 waits.
		Scenes.Click (9f, 9f);
		Scenes.Click (9f, 9f);
		Assert.Equal (4, gsm.introStep);
		Scenes.Wait (4f);
		Assert.Equal (5, gsm.introStep);
		Assert.Equal (GSM.States.Intro, gsm.currentState);
		Scenes.Click (9f, 9f);
		Assert.Equal (GSM.States.Spawn, gsm.currentState);
		Scenes.Click (9f, 9f);
		Assert.Equal (GSM.States.Running, gsm.currentState);
	}

	[Fact]
	public void HoldingZSlowsTimeInIntroAndRunning ()
	{
		GameObject invertPlane = Find<MouseDetect> ().invertPlane;
		foreach (GSM.States state in new[] { GSM.States.Intro, GSM.States.Running })
		{
			gsm.currentState = state;
			Input.held.Add (KeyCode.Z);
			Scenes.Run (1);
			// Holding Z shows the invert plane and sets time scale 0.2 within one frame. Letting
			// go restores both on the next frame.
			Assert.Equal ((true, 0.2f), (invertPlane.activeSelf, Time.timeScale));
			Input.held.Clear ();
			Scenes.Run (1);
			Assert.Equal ((false, 1f), (invertPlane.activeSelf, Time.timeScale));
		}
	}

	[Fact]
	public void InRunningAClickHitsASpawnerOrAGeneratorWhichWins ()
	{
		AudioSource audio = gsm.GetComponent<AudioSource> ();
		gsm.currentState = GSM.States.Running;
		// (9, 9) hits no collider, so nothing counts. (4, 3) hits the spawner, which is removed
		// while the sound plays and the state stays Running. (0, 0) hits the generator and wins.
		Scenes.Click (9f, 9f);
		Assert.Equal ((0, false), (gsm.clickNum, audio.isPlaying));
		Scenes.Click (4f, 3f);
		Assert.Equal ((1, true, GSM.States.Running), (gsm.clickNum, audio.isPlaying, gsm.currentState));
		Assert.DoesNotContain (spawner.gameObject, Engine.scene);
		Scenes.Click (0f, 0f);
		Assert.Equal ((2, GSM.States.Win), (gsm.clickNum, gsm.currentState));
		Assert.DoesNotContain (generator.gameObject, Engine.scene);
	}

	[Fact]
	public void EscapePausesAndResumesAndZWhilePausedOrEscapeInSpawnLeaves ()
	{
		gsm.currentState = GSM.States.Running;
		// Escape pauses with time scale 0 and the pause screen shown, and a second Escape resumes.
		// Z while paused, or Escape in Spawn, asks for Title, which Run loads at the end of that
		// frame.
		Press (KeyCode.Escape);
		Assert.Equal ((GSM.States.Pause, 0f, true), (gsm.currentState, Time.timeScale, gsm.pauseScreen.activeSelf));
		Press (KeyCode.Escape);
		Assert.Equal ((GSM.States.Running, 1f, false), (gsm.currentState, Time.timeScale, gsm.pauseScreen.activeSelf));
		Press (KeyCode.Escape);
		Press (KeyCode.Z);
		Assert.Equal ("Title", Scenes.level);
		Scenes.Load ("Main");
		// The new load replaces GSM.Instance, so the gsm field would point at the old object here.
		GSM.Instance.currentState = GSM.States.Spawn;
		Press (KeyCode.Escape);
		Assert.Equal ("Title", Scenes.level);
	}
}
