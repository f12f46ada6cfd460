/*
 * Pools GameObjects cloned from one prefab, reusing parked objects before instantiating new ones,
 * and declares the enums whose int values index the pool arrays in GoFactorys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[Serializable]
public class GoFactory
{
	public GameObject go;
	private List<GameObject> inActive = new List<GameObject>();
	
	public GameObject Create(float _x, float _z )
	{
		GameObject gameObject = null;
		
		if(inActive.Count > 0)
		{
			gameObject = inActive[0];
			inActive.RemoveAt(0);
		}
		else
		{
			gameObject = GameObject.Instantiate( go ) as GameObject;
			gameObject.transform.parent = GoFactorys.Instance.transform;
		}
		
		// Only x and z are set, so a reused object keeps the height it had when it was parked.
		Util.SetXZPosition(gameObject, _x, _z );
		
		return gameObject;
	}
	
	public void Destroy( GameObject _go )
	{
		// Objects are parked far off at x 10000 rather than deactivated; returning one object
		// twice lists it twice, and two later Create calls would then hand out the same object.
		Util.SetXZPosition(_go, 10000, 0 );
		inActive.Add(_go);
	}
}

/// <summary>
/// Order matters: values cast to int index GoFactorys.cars, and SoundManager.PlayCarHonk groups
/// Car1 to Car4, Car5 to Car7 and LOG1 to LOG3 by range.
/// </summary>
public enum CARS
{
	Car1,
	Car2,
	Car3,
	Car4,
	Car5,
	
	Car6,
	Car7,
	
	LOG1,
	LOG2,
	LOG3,

	RAILS,
}

public enum ROADS
{
	GRASS,
	RAILS,
	TRAFFIC,
	WATERPAD,
	WATERLOG,
}

public enum EXTRA
{
	DASH_LINE,
	RAIL_LIGHTS
}

public enum EFFECTS
{
	WATER,
}

public enum ITEMS
{
	PAD,
	PAD2,
	BOULDER,

	TREE,
	TREE2,
	TREE3,
	TREE4,
	TREE5,
	TREE6,

	RUBY,
	SHEEP,
}

public enum CHARACTER
{
	RANDOM,
	
	CHICK,
	PENGUIN,
	
	SHEEP_WHITE,
	SHEEP_BLACK,
	
	CHICKEN_WHITE,
	CHICKEN_BLACK,
	
	DOG_BROWN,
	DOG_BLACK,
	
	BEAR_BROWN,
	BEAR_BLACK,
	BEAR_WHITE,
	
	COW_WHITE,
	COW_BROWN,
	
	HUMAN,
	ZOMBIE,
	TROLL,
	RICE_BALL,
	RUBBER_DUCK,
}

public enum DEAD
{
	WATER,
	LOG,
	SMASH,
	WINDOW,
	EAGLE,
}
