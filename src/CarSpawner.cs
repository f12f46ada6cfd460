/*
 * Keeps one lane of moving objects at depth zIndex: a row of cars on a traffic road or a row of
 * logs on a water road. CarSpawnerCar fills carInfos once in its constructor with a randomly
 * chosen row. Each Update then slides every entry along x in the lane's direction, wraps it across
 * the 30-unit strip, and honks when the player gets close. Successive CarSpawnerCar lanes
 * alternate direction through the shared static directionFlag.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarSpawner
{
	public int zIndex = 0;
	public int direction = 1;	

	public List<CarInfo> carInfos = new List<CarInfo>();
	public ROADS roadType = ROADS.TRAFFIC;

	public CarSpawner(ROADS _roadType, int _z)
	{
		// CalculateDirection is virtual and runs before zIndex and roadType are assigned, so an
		// override must not read them. CarSpawnerCar's override flips the static flag, which
		// starts at -1, giving 1, -1, 1 and so on for successive lanes.
		direction = CalculateDirection();
		zIndex = _z;
		roadType = _roadType;
	}

	protected static int directionFlag = -1;
	protected static int directionFlipCD = 0;

	public virtual void Update()
	{

	}

	public virtual void Destroy()
	{
		for (int i = 0; i < carInfos.Count; i++)
			carInfos[i].Destroy();
	}

	protected virtual int CalculateDirection()
	{
		return directionFlag;
	}

	/// <summary>
	/// True once the car has passed the edge it is driving towards: x &gt; 15 going right, x &lt;
	/// -15 going left. It reads the GameObject's transform, not the stored position.
	/// </summary>
	protected bool OutOfBound(CarInfo carInfo)
	{
		if (direction == 1)
			return carInfo.carGO.transform.position.x > 15;
		else
			return carInfo.carGO.transform.position.x < -15;
	}

}

public class CarSpawnerCar : CarSpawner
{
	float honkDelay;

	public CarSpawnerCar(ROADS _roadType, int _z) : base(_roadType, _z)
	{
		if (roadType == ROADS.TRAFFIC)
		{
			// The integer overload of Random.Range gives a whole-number start from -15 to 14. Each
			// car is moved one gap on before it is added, e.g. type 0 from x = -3 going right
			// gives 3, 9, 15, 21, and Update wraps the one past 15.
			float x = Random.Range(-15, 15);
			int type = Random.Range(0, 7);
			if (type == 0)
			{
				for (int i = 0; i < 4; i++)
				{
					carInfos.Add(new CarInfo(CARS.Car1, x += 6 * direction, _z, direction, 2.5f));
				}
			}
			if (type == 1)
			{
				for (int i = 0; i < 3; i++)
				{
					carInfos.Add(new CarInfo(CARS.Car2, x += 7 * direction, _z, direction, 3.5f));
				}
			}
			if (type == 2)
			{
				for (int i = 0; i < 4; i++)
				{
					carInfos.Add(new CarInfo(CARS.Car3, x += 5 * direction, _z, direction, 4f));
				}
			}
			if (type == 3)
			{
				for (int i = 0; i < 4; i++)
				{
					carInfos.Add(new CarInfo(CARS.Car4, x += 5.5f * direction, _z, direction, 3f));
				}
			}
			if (type == 4)
			{
				for (int i = 0; i < 3; i++)
				{
					carInfos.Add(new CarInfo(CARS.Car5, x += 8 * direction, _z, direction, 3.5f));
				}
			}
			if (type == 5)
			{
				for (int i = 0; i < 3; i++)
				{
					carInfos.Add(new CarInfo(CARS.Car6, x += 8 * direction, _z, direction, 3f));
				}
			}
			if (type == 6)
			{
				for (int i = 0; i < 2; i++)
				{
					carInfos.Add(new CarInfo(CARS.Car7, x += 12 * direction, _z, direction, 2.5f));
				}
			}
		}
		else if (roadType == ROADS.WATERLOG)
		{
			// One speed offset and one spacing offset are drawn per row, so every log in a row
			// shares the same speed and gaps; type 0 uses only the speed offset.
			float speedOffset = Random.Range(-0.4f, 0.4f);
			float distanceOffset = Random.Range(-0.4f, 0.4f);

			float x = Random.Range(-15, 15);
			int type = Random.Range(0, 3);
			
			if (type == 0)
			{
				for (int i = 0; i < 6; i++)
				{
					carInfos.Add(new CarInfo(CARS.LOG1, x += 5 * direction, _z, direction, 2.5f + speedOffset));
				}
			}
			if (type == 1)
			{
				for (int i = 0; i < 4; i++)
				{
					carInfos.Add(new CarInfo(CARS.LOG2, x += 7 * direction + distanceOffset, _z, direction, 3.0f + speedOffset));
				}
			}
			if (type == 2)
			{
				for (int i = 0; i < 3; i++)
				{
					carInfos.Add(new CarInfo(CARS.LOG3, x += 10 * direction + distanceOffset, _z, direction, 4f + speedOffset));
				}
			}

		}
	}

	public override void Update()
	{
		// honkDelay is shared by the whole row, so the row plays at most one honk per 2 to 3
		// second window.
		if (honkDelay >= 0)
		{
			honkDelay -= Time.deltaTime; 
		}

		Vector3 pos = MainGame.GetPlayerPosition();

		for (int i = 0; i < carInfos.Count; i++)
		{
			CarInfo info = carInfos[i];
			Vector3 nx = info.position;
			nx.x += direction * Time.deltaTime * info.speed;
			// Wraps by the full 30-unit width to keep entries inside -15..15, e.g. 15.2 moving
			// right becomes -14.8.
			if (direction == 1 && nx.x > 15) nx.x -= 30;
			if (direction == -1 && nx.x < -15) nx.x += 30;

			info.carGO.transform.position = info.position = nx;

			if(honkDelay <=0)
			{
				Vector3 distance = nx - pos;

				// A squared distance under 2 means the entry is within about 1.41 units of the
				// player.
				if(distance.sqrMagnitude <2)
				{
					honkDelay = Random.Range(2f, 3f);
					SoundManager.Instance.PlayCarHonk(zIndex, info.carType);
				}
			}
		}
	}

	protected override int CalculateDirection()
	{
		directionFlag = -directionFlag;
		return directionFlag;
	}
}
