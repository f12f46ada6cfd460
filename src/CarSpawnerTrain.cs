/*
 * Runs a single rail lane as a three-phase cycle driven by Update: a random countdown, then a 1.2
 * second warning in which the crossing lights blink and a sound plays, then one train crossing the
 * lane at 15 units per second. Once the train has passed x = ±15 and the car list is empty, Reset
 * returns the lane to the countdown. Each instance owns one light object, created in the
 * constructor and returned in Destroy.
 */
using UnityEngine;

public class CarSpawnerTrain : CarSpawner
{
	//VAR
	private bool showWarning = false;
	private float showWarningTimer = 0f;
	private float showWarningTimerInterval = 1f;
	private float showWarningDuration = 0f;
	private static float lightToggleRate = 0.1f;
	/// <summary>
	/// Starts at one toggle period, so the first blink comes 0.1 s into a warning; ShowWarning
	/// restores it the same way.
	/// </summary>
	private float toggleDuration = lightToggleRate;
	private bool hasTrain = false;

	//EXTRA
	private ExtraInfo extraInfo = null;

	//STATIC
	private static bool isRight = false;
	private int zPos = 0;

	//CTOR
	public CarSpawnerTrain(ROADS _roadType, int _z) : base(_roadType, _z)
	{
		zPos = _z;

		if (roadType == ROADS.RAILS)
		{
			// Reset reads showWarningTimerInterval while it still holds its default of 1, and the
			// two draws below then overwrite the result. The first warning comes 0.5 to 5 s after
			// creation, and later gaps are 4 to 5 s, give or take 0.5.
			Reset();
			showWarningTimer = UnityEngine.Random.Range(0.5f, 5f);
			showWarningTimerInterval = UnityEngine.Random.Range(4f, 5f);
		}

		//setup lights, mirrored
		isRight = !isRight;
		extraInfo = new ExtraInfo(EXTRA.RAIL_LIGHTS, (isRight)? 0 : 1, _z);
	}

	//PRIVATE
	private void Reset()
	{
		showWarning = false;
		showWarningTimer = showWarningTimerInterval + Random.Range(-0.5f, 0.5f);
		showWarningDuration = 0f;
		hasTrain = false;
	}
	private void ShowWarning()
	{
		SoundManager.Instance.PlayTrain(true, zPos);
		showWarningTimer = 0f;
		showWarning = true;
		showWarningDuration = 1.2f;
		toggleDuration = lightToggleRate;
		hasTrain = false;

		extraInfo.extraGO.GetComponent<RailLights>().SetLightActive(true);
	}
	private void LaunchTrain()
	{
		SoundManager.Instance.PlayTrain(false, zPos);

		showWarningDuration = 0f;
		hasTrain = true;
		carInfos.Add(new CarInfo(CARS.RAILS, ((direction == 1)? -15 : 15), zPos, direction, 15f));

		extraInfo.extraGO.GetComponent<RailLights>().SetLightActive(false);
	}

	//OVERRIDE
	public override void Destroy()
	{
		base.Destroy();
		extraInfo.extraGO.GetComponent<RailLights>().SetLightActive(false);
		extraInfo.Destroy();
	}
	public override void Update()
	{
		//wait to give warning
		if (!showWarning && !hasTrain)
		{
			showWarningTimer -= Time.deltaTime;
			if (showWarningTimer <= 0f)
				ShowWarning();
		}
		//show warning cue for brief moment
		else if (showWarning && !hasTrain)
		{
			showWarningDuration -= Time.deltaTime;
			
			toggleDuration -= Time.deltaTime;
			if (toggleDuration <= 0f)
			{	
				// Adding the period instead of assigning it keeps the blink cadence steady when a
				// frame overshoots; over the 1.2 s warning this gives about 12 toggles.
				toggleDuration += lightToggleRate;
				extraInfo.extraGO.GetComponent<RailLights>().TogglePosition();
			}
			
			if (showWarningDuration <= 0f)
				LaunchTrain();
		}
		else if (hasTrain)
		{
			for (int i = 0; i < carInfos.Count; ++i)
			{
				CarInfo carInfo = carInfos[i];
				Transform trfm = carInfo.carGO.transform;
				Vector3 temp = trfm.position;
				temp.x += (direction * Time.deltaTime * carInfo.speed);
				trfm.position = temp;

				//remove if left the screen
				Bounds bounds = carInfo.carGO.GetComponent<Collider>().bounds;

				if (direction == 1)
				{
					if (bounds.min.x > 15)
					{
						carInfos[i].Destroy();
						// Decrementing i after RemoveAt makes the next pass land on the element
						// that shifted into this slot.
						carInfos.RemoveAt(i--);
						continue;
					}
				}

				if (direction == -1)
				{
					if (bounds.max.x < -15)
					{
						carInfos[i].Destroy();
						carInfos.RemoveAt(i--);
						continue;
					}
				}
			}
			if (carInfos.Count == 0)
				Reset();
		}
	}
	protected override int CalculateDirection()
	{
		// Flips once the cooldown runs out and draws a new cooldown of 0, 1 or 2. With 2, the next
		// call keeps the direction and the one after flips it. With 0 or 1, the very next call
		// flips again.
		if (--directionFlipCD <= 0)
		{
			directionFlag = -directionFlag;
			directionFlipCD = Random.Range(0, 3);
		}
		return directionFlag;
	}
}
