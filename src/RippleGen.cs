/*
 * Spawns sWave copies every genSpeed seconds in Intro, Spawn and Running, passing on its ring
 * settings. A generator marks some waves as interval waves. A SingleWave calls Blank when an
 * interval wave reaches this spawner, so the next wave from this spawner is marked as well. Both
 * paths can advance GSM.introStep after 0.7 seconds. A click through GotHit plays a sound, counts
 * the click and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class RippleGen : MonoBehaviour 
{
	public GameObject sWave;
	public int interval;
	public int segNum;
	public bool isGenerator;
	public GameObject targetSpawn;
	public float rotateOffset;

	public float genSpeed;

	public float speedPercent;

	private int intervalCount;
	private float spawnTime;
	private float spawnTimer;
	private bool isBlank;
	// Use this for initialization
	void Start () 
	{
		spawnTimer = genSpeed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch (GSM.Instance.currentState) 
		{
		case GSM.States.Intro:
			if (spawnTime < spawnTimer) 
			{
				spawnTime += Time.deltaTime;
			}
			else
			{
				Resonated ();
				spawnTime = 0;
			}
			break;
		case GSM.States.Spawn:
			if (spawnTime < spawnTimer) 
			{
				spawnTime += Time.deltaTime;
			}
			else
			{
				Resonated ();
				spawnTime = 0;
			}

			break;
		case GSM.States.Running:
			if (spawnTime < spawnTimer) 
			{
				spawnTime += Time.deltaTime;
			}
			else
			{
				Resonated ();
				spawnTime = 0;
			}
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

	public void Blank()
	{
		isBlank = true;
		if (GSM.Instance.introStep == 4) 
		{
			StartCoroutine (WaitAndGo ());
		}
	}

	public void Resonated()
	{
		GameObject clone = Instantiate (sWave, transform.position, transform.rotation);
		clone.GetComponent<SingleWave> ().segNum = segNum;
		clone.GetComponent<SingleWave> ().speedPercent = speedPercent;
		clone.GetComponent<SingleWave> ().rotateOffset = rotateOffset;
		clone.GetComponent<SingleWave> ().isInterval = isBlank;
		// During Spawn with time slowed or stopped, the interval counter is left untouched.
		if ((GSM.Instance.currentState != GSM.States.Spawn) || (Time.timeScale == 1.0f)) 
		{
			// Because intervalCount starts at 0 but resets to 1, an interval of 3 marks waves 4,
			// 7, 10 and so on.
			if (isGenerator && (interval != 0) && (intervalCount == interval)) 
			{
				clone.GetComponent<SingleWave> ().isInterval = true;
				intervalCount = 1;
				if (GSM.Instance.introStep == 2) 
				{
					StartCoroutine (WaitAndGo ());
				}
			} else 
			{
				intervalCount++;
			}
		}

		if (targetSpawn != null) 
		{
			clone.GetComponent<SingleWave> ().targetSpawner = targetSpawn;
		}
		// Clearing isBlank here limits one Blank call to marking a single wave.
		isBlank = false;
	}

	IEnumerator WaitAndGo() 
	{
		yield return new WaitForSeconds(0.7f);
		if (GSM.Instance.introStep == 2) 
		{
			GSM.Instance.introStep = 3;
		}
		if (GSM.Instance.introStep == 4) 
		{
			GSM.Instance.introStep = 5;
		}
	}

	public void GotHit()
	{

		GSM.Instance.gameObject.GetComponent<AudioSource> ().Play ();
		GSM.Instance.clickNum++;
		if (isGenerator) 
		{
			// Only a generator reports StageDone, but any clicked RippleGen is destroyed.
			GSM.Instance.StageDone ();
		}
		Destroy (this.gameObject);
	}
}
