using UnityEngine;

public class GSM : MonoBehaviour 
{
	public enum States { Intro, Spawn, Running, Pause, Win, Fail }

	public static GSM Instance;

	public States currentState = States.Intro;
	public int introStep;
	public int clickNum;
	public GameObject pauseScreen;

	private States stateBeforePause;

	void Awake () 
	{
		Instance = this;
	}

	// Update is called once per frame
	void Update () 
	{
		if (!Input.GetMouseButtonDown (0)) 
		{
			return;
		}

		switch (currentState) 
		{
		case States.Intro:
			// Steps 2 and 4 wait for RippleGen to see the gap; a click at step 5 ends the intro.
			if (introStep == 5) 
			{
				currentState = States.Spawn;
			}
			else if (introStep != 2 && introStep != 4) 
			{
				introStep++;
			}
			break;
		case States.Spawn:
			currentState = States.Running;
			break;
		}
	}

	// A generator was clicked, so the stage is won.
	public void StageDone () 
	{
		currentState = States.Win;
	}

	public void PauseScreen (bool show) 
	{
		pauseScreen.SetActive (show);
		if (show) 
		{
			stateBeforePause = currentState;
			currentState = States.Pause;
		}
		else
		{
			currentState = stateBeforePause;
		}
	}
}
