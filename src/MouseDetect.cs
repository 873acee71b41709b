/*
 * Reads keyboard and mouse input each frame and acts on GSM's current state. In Intro and Running,
 * holding Z shows invertPlane and slows time to 0.2. In Running, a left click is passed to a
 * clicked RippleGen. Z in Pause and Escape in Spawn load the Title scene. Apart from the state,
 * Escape toggles a local pause flag that freezes time and tells GSM to show or hide its pause
 * screen.
 */
using UnityEngine;

public class MouseDetect : MonoBehaviour 
{
	public GameObject invertPlane;

	private bool isPaused = false;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{

		switch (GSM.Instance.currentState) 
		{
		case GSM.States.Intro:

			if (Input.GetKey (KeyCode.Z)) 
			{
				// The activeSelf check means the plane and the time scale change only when Z is
				// first pressed or released, not on every held frame.
				if (!invertPlane.activeSelf) 
				{
					invertPlane.SetActive (true);
					Time.timeScale = 0.2f;
				}
			} 
			else
			{
				if (invertPlane.activeSelf) 
				{
					Time.timeScale = 1.0f;
					invertPlane.SetActive (false);
				}
			}
			break;
		
		case GSM.States.Spawn:
			if (Input.GetKeyDown (KeyCode.Escape)) 
			{
				Application.LoadLevel ("Title");
			}
			break;
		case GSM.States.Running:

			if (Input.GetKey (KeyCode.Z)) 
			{
				if (!invertPlane.activeSelf) 
				{
					invertPlane.SetActive (true);
					Time.timeScale = 0.2f;
				}
			} 
			else
			{
				if (invertPlane.activeSelf) 
				{
					Time.timeScale = 1.0f;
					invertPlane.SetActive (false);
				}
			}

			if (Input.GetMouseButtonDown (0)) 
			{

				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;

				// Only a hit object that carries a RippleGen gets GotHit, and GotHit destroys that
				// object.
				if (Physics.Raycast (ray, out hit)) 
				{
					if (hit.collider != null) 
					{
						Debug.Log (hit.collider.gameObject.name);
						if (hit.collider.gameObject.GetComponent<RippleGen> ()) 
						{
							hit.collider.gameObject.GetComponent<RippleGen> ().GotHit ();
						}
					}
				}
			}
			break;
		case GSM.States.Pause:
			if (Input.GetKey (KeyCode.Z)) 
			{
				Application.LoadLevel ("Title");
			}
			break;
		case GSM.States.Win:
			break;
		case GSM.States.Fail:		
			break;
		default:
			break;
		}

		// This runs after the switch in every state, so a single Escape press can also trigger the
		// Spawn case above.
		if (isPaused) 	
		{
			if (Input.GetKeyDown (KeyCode.Escape)) 
			{
				Time.timeScale = 1.0f;
				isPaused = false;
				GSM.Instance.PauseScreen (false);
			}

			if (Input.GetKey (KeyCode.Z)) 
			{
				Application.LoadLevel ("Title");
			}
		} 
		else
		{
			if (Input.GetKeyDown (KeyCode.Escape)) 
			{
				Time.timeScale = 0.0f;
				isPaused = true;
				GSM.Instance.PauseScreen (true);
			}
		}
	}
}
