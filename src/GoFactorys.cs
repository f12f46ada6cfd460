/*
 * Static front for the pools: each Create or Destroy call picks the GoFactory for a category by
 * casting the enum value to an array index. Instance is set in Awake, so these calls only work
 * after this component has woken.
 */
using UnityEngine;

public class GoFactorys : MonoBehaviour 
{
	public static GoFactorys Instance;
	
	public GoFactory[] roads;
	public GoFactory[] items;
	public GoFactory[] extras;
	public GoFactory[] cars;
	public GoFactory[] effects;

	public void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Inspector array order must follow the enum: ROADS.WATERPAD is 3, so it uses roads[3]; an
	/// array too short for a value throws IndexOutOfRangeException.
	/// </summary>
	public static GameObject CreateRoad( ROADS type, float _x, float _z )
	{
		return Instance.roads[(int)type].Create(_x, _z);
	}
	
	public static GameObject CreateItem( ITEMS type, float _x, float _z )
	{
		return Instance.items[(int)type].Create(_x, _z);
	}
	
	public static GameObject CreateExtra( EXTRA type, float _x, float _z )
	{
		return Instance.extras[(int)type].Create(_x, _z);
	}
	
	public static GameObject CreateCar( CARS type, float _x, float _z )
	{
		return Instance.cars[(int)type].Create(_x, _z);
	}
	
	public static GameObject CreateEffect( EFFECTS type, float _x, float _z )
	{
		return Instance.effects[(int)type].Create(_x, _z);
	}

	/// <summary>
	/// Pass the same type used to create the object, or it joins another pool and is later handed
	/// out as that type.
	/// </summary>
	public static void DestroyRoad( ROADS type, GameObject _go )
	{
		Instance.roads[(int)type].Destroy(_go);
	}
	
	public static void DestroyItem( ITEMS type, GameObject _go )
	{
		Instance.items[(int)type].Destroy(_go);
	}
	
	public static void DestroyExtra( EXTRA type, GameObject _go )
	{
		Instance.extras[(int)type].Destroy(_go);
	}
	
	public static void DestroyCar( CARS type, GameObject _go )
	{
		Instance.cars[(int)type].Destroy(_go);
	}

	public static void DestroyEffects( EFFECTS type, GameObject _go )
	{
		Instance.effects[(int)type].Destroy(_go);
	}
}
