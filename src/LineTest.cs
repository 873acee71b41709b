/*
 * Draws a circle with a LineRenderer around the object's starting position, then grows its radius
 * linearly from 0 toward 40 over three seconds and redraws it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineTest : MonoBehaviour 
{
	private LineRenderer lr;
	private Vector3 origin;
	private float radius = 0.0f;
	private float radiusTimer = 3.0f;
	private float radiusTime = 0.0f;

	// Use this for initialization
	void Start () 
	{
		lr = transform.GetComponent<LineRenderer> ();
		lr.numPositions = 15;


		float rad = 2.4f; //set the radius
		origin = transform.position;

		for (int i = 0; i < lr.numPositions; i++) 
		{
			// The angle step is 2π/(numPositions−1), so with 15 points it is 2π/14 and point 14
			// lands on point 0, closing the loop.
			lr.SetPosition (i, new Vector3 (	rad * Mathf.Cos ((2f * Mathf.PI) / (lr.numPositions - 1) * i) + origin.x, 
				rad * Mathf.Sin ((2f * Mathf.PI) / (lr.numPositions - 1) * i) + origin.y, 
				0f)
			);
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (radiusTime < radiusTimer) 
		{
			// Radius is computed before time advances, so it nears but stays below 40. For
			// example, at radiusTime 1.5 it is 40·1.5/3 = 20.
			radius = 40.0f * radiusTime / radiusTimer;
			radiusTime += Time.deltaTime;
		}

		for (int i = 0; i < lr.numPositions; i++) 
		{
			lr.SetPosition (i, new Vector3 (	radius * Mathf.Cos ((2f * Mathf.PI) / (lr.numPositions - 1) * i) + origin.x, 
				radius * Mathf.Sin ((2f * Mathf.PI) / (lr.numPositions - 1) * i) + origin.y, 
				0f)
			);
		}
	}
}
