/*
 * Draws one expanding ring with a LineRenderer. The spawning RippleGen fills the public fields
 * before Start runs. Start precomputes rotated unit-circle factors for segNum+1 points and
 * collapses every point onto the origin, and it makes interval waves transparent. In Intro, Spawn
 * and Running, Update grows the radius from 0 toward 60 over radiusTimer seconds, redraws the ring
 * and destroys it when time runs out. An interval wave with a targetSpawner calls Blank on that
 * spawner once its edge crosses it.
 */
using UnityEngine;

public class SingleWave : MonoBehaviour 
{
	public int segNum;
	public float speedPercent;
	public float rotateOffset;
	public bool isInterval;
	public GameObject targetSpawner;

	private Vector3 targetSpawnerPos;
	private bool hitTargetSpawner;
	private LineRenderer lr;
	private Vector3 origin;
	private float radius = 0.0f;
	private float speedMax = 10.0f;
	private float speedMin = 30.0f;
	private float radiusTimer;
	private float radiusTime;
	private float[] xCalcs;
	private float[] yCalcs;

	private Vector3 updatedPos;
	private Vector3 secondPos;

	// Use this for initialization
	void Start () 
	{
		lr = transform.GetComponent<LineRenderer> ();
		lr.numPositions = segNum + 1;

		// A speedPercent of 0 gives 30 seconds and 1 gives 10. For example, 0.5 gives 30 − 20·0.5
		// = 20 seconds to full size.
		radiusTimer = speedMin - (speedMin - speedMax) * speedPercent;

		origin = transform.position;

		if (targetSpawner != null) 
		{
			targetSpawnerPos = targetSpawner.transform.position;
		}

		if (isInterval) 
		{
			Gradient gradient = new Gradient();
			
			GradientColorKey[] colorKey = new GradientColorKey[2];
			colorKey[0].color = Color.blue;
			colorKey[0].time = 0.0f;
			colorKey[1].color = Color.blue;
			colorKey[1].time = 1.0f;
			
			GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
			// Both alpha keys are 0, so an interval wave is invisible but still expands and checks
			// the spawner.
			alphaKey[0].alpha = 0.0f;
			alphaKey[0].time = 0.0f;
			alphaKey[1].alpha = 0.0f;
			alphaKey[1].time = 1.0f;

			gradient.SetKeys(colorKey, alphaKey);

			lr.colorGradient = gradient;
		}

		xCalcs = new float[lr.numPositions];
		yCalcs = new float[lr.numPositions];

		for (int i = 0; i < lr.numPositions; i++) 
		{
			lr.SetPosition (i, new Vector3 (	origin.x,
				origin.y,
				0f)
			);

			// The step of 2π/segNum makes the last point repeat the first, closing the ring.
			// SetPoints scales these factors by radius.
			xCalcs[i] = Mathf.Cos ((2f * Mathf.PI) / (lr.numPositions - 1) * i + rotateOffset);
			yCalcs[i] = Mathf.Sin ((2f * Mathf.PI) / (lr.numPositions - 1) * i + rotateOffset);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch (GSM.Instance.currentState) 
		{
		case GSM.States.Intro:
			if (radiusTime < radiusTimer) 
			{
				radius = 60.0f * radiusTime / radiusTimer;
				radiusTime += Time.deltaTime;
			} 
			else
			{
				Destroy (this.gameObject);
			}
			SetPoints ();
			break;
		case GSM.States.Spawn:
			if (radiusTime < radiusTimer) 
			{
				radius = 60.0f * radiusTime / radiusTimer;
				radiusTime += Time.deltaTime;
			} 
			else
			{
				Destroy (this.gameObject);
			}
			SetPoints ();
			break;
		case GSM.States.Running:
			if (radiusTime < radiusTimer) 
			{
				radius = 60.0f * radiusTime / radiusTimer;
				radiusTime += Time.deltaTime;
			} 
			else
			{
				Destroy (this.gameObject);
			}
			SetPoints ();
			break;
		case GSM.States.Pause:
			break;
		case GSM.States.Win:
			break;
		case GSM.States.Fail:		
			break;
		default:
			break;
		}
	}

	private void SetPoints()
	{
		for (int i = 0; i < lr.numPositions; i++) 
		{

			updatedPos = new Vector3 (	radius * xCalcs[i] + origin.x,
				radius * yCalcs[i] + origin.y,
				0f);
			
			lr.SetPosition (i, updatedPos);
			
			if (!hitTargetSpawner && isInterval && (targetSpawner != null)) 
			{
				if (i == (lr.numPositions - 1)) 
				{
					// For i below the last point, point i+1 still holds last frame's position,
					// because it is set later in this loop.
					secondPos = lr.GetPosition(0);
				}
				else
				{
					secondPos = lr.GetPosition(i + 1);
				}
				
				float pointDist = Mathf.Sqrt((secondPos.x - updatedPos.x) * (secondPos.x - updatedPos.x) + 
				                             (secondPos.y - updatedPos.y) * (secondPos.y - updatedPos.y));
				
				float dist1 = Mathf.Sqrt ((targetSpawnerPos.x - updatedPos.x) * (targetSpawnerPos.x - updatedPos.x) + 
				                          (targetSpawnerPos.y - updatedPos.y) * (targetSpawnerPos.y - updatedPos.y));
				
				float dist2 = Mathf.Sqrt ((secondPos.x - targetSpawnerPos.x) * (secondPos.x - targetSpawnerPos.x) + 
				                          (secondPos.y - targetSpawnerPos.y) * (secondPos.y - targetSpawnerPos.y));
				
				// The spawner lies on segment i when its distances to both ends add up to within
				// 0.07 of the segment length. For example, a length of 1.0 with distances 0.5 and
				// 0.53 gives 1.03, which is inside the band.
				if((pointDist - 0.07f) < (dist1 + dist2) && ((pointDist + 0.07f) > ( dist1 + dist2)))
				{
					targetSpawner.GetComponent<RippleGen> ().Blank ();
					// This flag limits Blank to at most one call per wave.
					hitTargetSpawner = true;
				}
			}
		}
	}
}
