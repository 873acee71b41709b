using UnityEngine;

public class TitleScript : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// Resets timeScale, because the game can come back here while paused or in slow motion.
		Time.timeScale = 1.0f;	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonDown (0)) 
		{
			Application.LoadLevel("Main");
		}	
	}
}
