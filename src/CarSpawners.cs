/*
 * Holds every lane spawner in the order its row was generated and ticks each one every frame. It
 * trims the oldest spawner once that spawner falls behind both the ground start and the player's
 * last safe row. The collision helpers find a row's spawner by its integer z and test collider
 * bounds against that row's cars.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarSpawners
{
	//VAR
	public List<CarSpawner> carSpawners = new List<CarSpawner>();
	public static CarSpawners Instance;

	//CTOR
	public CarSpawners()
	{
		// The most recently constructed instance becomes the shared Instance that level generation
		// uses to add spawners.
		Instance = this;
	}

	//PUBLIC
	public void Init()
	{
		while (carSpawners.Count > 0)
		{
			carSpawners[0].Destroy();
			carSpawners.RemoveAt(0);
		}
	}
	public void Update()
	{
		for (int i = 0; i < carSpawners.Count; ++i)
			carSpawners[i].Update();

		DestroyCarAtEnd();
	}
	/// <summary>
	/// Rails get a train spawner, and traffic and log water both get a car spawner; any other road
	/// type adds nothing.
	/// </summary>
	public void CreateSpawner(ROADS _type, int _z)
	{
		if (_type == ROADS.RAILS)
			carSpawners.Add(new CarSpawnerTrain(_type, _z));

		if (_type == ROADS.TRAFFIC)
			carSpawners.Add(new CarSpawnerCar(_type, _z));

		if (_type == ROADS.WATERLOG)
			carSpawners.Add(new CarSpawnerCar(_type, _z));
	}
	public CarInfo GetCollidedCarInfo(GameObject _go)
	{
		CarSpawner carSpawner = GetCarSpawner(Mathf.RoundToInt(_go.transform.position.z));
		Bounds bounds = _go.GetComponent<Collider>().bounds;

		if (carSpawner != null)
		{
			for (int i = 0; i < carSpawner.carInfos.Count; ++i)
			{
				if (bounds.Intersects(carSpawner.carInfos[i].carGO.GetComponent<Collider>().bounds))
					return carSpawner.carInfos[i];
			}
		}
		return null;
	}
	public CarInfo GetCollidedCarInfoSmashed(float _z, GameObject _go, Player _player)
	{
		Bounds bounds_player = _go.GetComponent<Collider>().bounds;

		CarSpawner carSpawner = GetCarSpawner(Mathf.RoundToInt(_z));

		if (carSpawner != null)
		{
			if (carSpawner.roadType == ROADS.TRAFFIC || carSpawner.roadType == ROADS.RAILS)
			{
				for (int i = 0; i < carSpawner.carInfos.Count; ++i)
				{
					Bounds bounds_car = carSpawner.carInfos[i].carGO.GetComponent<Collider>().bounds;
					if (bounds_player.Intersects(bounds_car))
					{
						// These four values are the corners of the x-z overlap rectangle. Example:
						// player x from -0.4 to 0.4 and car x from 0.2 to 2.2 give a width of 0.2;
						// a z overlap of 0.8 then gives the WINDOW death, while an overlap wider
						// than it is deep gives SMASH.
						float x_overlap = Mathf.Max(bounds_player.min.x, bounds_car.min.x);
						float z_overlap = Mathf.Max(bounds_player.min.z, bounds_car.min.z);
						float x_overlap_other = Mathf.Min(bounds_player.max.x, bounds_car.max.x);
						float z_overlap_other = Mathf.Min(bounds_player.max.z, bounds_car.max.z);

						float overlap_width = Mathf.Abs(x_overlap_other - x_overlap);
						float overlap_height = Mathf.Abs(z_overlap_other - z_overlap);

						_player.SetDead((overlap_width > overlap_height)? DEAD.SMASH : DEAD.WINDOW);

						return carSpawner.carInfos[i];
					}
				}
			}
		}
		return null;
	}
	public CarSpawner GetCarSpawner(int _z)
	{
		for (int i = 0; i < carSpawners.Count; ++i)
			if (carSpawners[i].zIndex == _z)
				return carSpawners[i];
		return null;
	}

	//PRIVATE
	private void DestroyCarAtEnd ()
	{
		int destroyIndex = Mathf.FloorToInt(Util.StartGround.z - 1);

		// At most one spawner is removed per frame, and only index 0. That index holds the lowest
		// z, because spawners are appended as rows are generated forward.
		if (carSpawners.Count > 0 && carSpawners[0].zIndex < destroyIndex && 
			carSpawners[0].zIndex < Mathf.RoundToInt(MainGame.Instance.player.LastSafePosition.z))
		{
			carSpawners[0].Destroy();
			carSpawners.RemoveAt(0);
		}
	}
}
