/*
 * Defines the runtime records for level content. Each record wraps a GameObject obtained from
 * GoFactorys together with its type and grid position, and hands the object back to the factory in
 * Destroy. RoadInfo owns one row's road object plus item and extra lists that are created lazily,
 * and destroys them along with itself. Holes keeps three columns that drift sideways together by
 * at most one step per row, and it exposes which cells of a 21-wide row are free of holes.
 */
using UnityEngine;
using System.Collections.Generic;

//CARINFO
public class CarInfo
{
	//PUBLIC
	public CARS carType;
	public GameObject carGO;

	public int direction = 1;
	public float speed = 0;
	
	public Vector3 position;
	/// <summary>
	/// Shared across all cars. Only types from Car1 to Car7 in enum order are tracked, so trains
	/// are left out.
	/// </summary>
	public static List<Transform> activeCars = new List<Transform>();
	
	//CTOR
	public CarInfo (CARS _carType, float _x, int _z, int _direction, float _speed)
	{
		carType = _carType;
		carGO = GoFactorys.CreateCar(_carType, _x, _z);
		direction = _direction;
		Util.SetFacingDirection(carGO, direction);
		speed = _speed;
		// Captures the spawn point; moving carGO's transform later does not change this field.
		position = new Vector3(_x, carGO.transform.position.y, _z);
		
		//track cars :) (exclude train)
		if (carType >= CARS.Car1 && carType <= CARS.Car7)
			activeCars.Add(carGO.transform);
	}

	//PUBLIC
	public void Destroy()
	{	
		//track cars :) (exclude train)
		if (carType >= CARS.Car1 && carType <= CARS.Car7)
			activeCars.Remove(carGO.transform);
	
		GoFactorys.DestroyCar(carType, carGO);
	}
}
//EXTRA INFO : some miscellaneous outliers
public class ExtraInfo
{
	//PUBLIC
	public int xIndex;
	public EXTRA extraType;
	public GameObject extraGO;
	
	//CTOR
	public ExtraInfo (EXTRA _extraType, int _x, int _z)
	{
		xIndex = _x;
		extraType = _extraType;
		extraGO = GoFactorys.CreateExtra(_extraType, _x, _z);
	}
	
	//PUBLIC
	public void Destroy()
	{
		GoFactorys.DestroyExtra(extraType, extraGO);
	}
}
//ITEMINFO : deco
public class ItemInfo
{
	//PUBLIC
	public int xIndex;
	public ITEMS itemType;
	public GameObject itemGO;
	
	//blockers
	public bool blocked = false;
	
	//items that need to know about player
	public static List<LookAtPlayer> lookAtPlayers = new List<LookAtPlayer>();
	
	//CTOR
	public ItemInfo (ITEMS _itemType, int _x, int _z)
	{
		//cache
		xIndex = _x;
		itemType = _itemType;
		
		itemGO = GoFactorys.CreateItem(_itemType, _x, _z);
		
		// Trees, boulders and sheep block movement; every other type keeps the default false.
		if (itemType == ITEMS.TREE) 	blocked = true;
		if (itemType == ITEMS.TREE2) 	blocked = true;
		if (itemType == ITEMS.TREE3) 	blocked = true;
		if (itemType == ITEMS.TREE4) 	blocked = true;
		if (itemType == ITEMS.TREE5) 	blocked = true;
		if (itemType == ITEMS.TREE6) 	blocked = true;
		if (itemType == ITEMS.BOULDER) 	blocked = true;
		if (itemType == ITEMS.RUBY) 	blocked = false;
		if (itemType == ITEMS.PAD2) 	blocked = false;
		if (itemType == ITEMS.SHEEP) 	blocked = true;
		
		if (itemType == ITEMS.SHEEP)
			lookAtPlayers.Add(itemGO.GetComponent<LookAtPlayer>().Spawn());
	}
	
	public void Destroy()
	{
		GoFactorys.DestroyItem(itemType, itemGO);
		
		if (itemType == ITEMS.SHEEP)
			lookAtPlayers.Remove(itemGO.GetComponent<LookAtPlayer>());
	}
}
//ROADINFO : all info on a piece
public class RoadInfo
{
	//PUBLIC
	public int zIndex;
	public ROADS roadType;
	public GameObject road;
	public List<ItemInfo> items;
	public List<ExtraInfo> extra;
	
	//CTOR
	public RoadInfo (ROADS _roadType, int _x, int _z)
	{
		zIndex = _z;
		roadType = _roadType;
		road = GoFactorys.CreateRoad(_roadType, _x, _z);
	}

	//something is going away!
	public void ConsumeRuby(ItemInfo itemInfo)
	{
		// Matches by reference, awards 1 money and removes only the first match.
		for (int i = 0; i < items.Count; ++i)
		{
			if (itemInfo == items[i])
			{
				MainGame.Instance.scoreSystem.AddMoney(1);
				items[i].Destroy();
				items.RemoveAt(i);
				break;
			}
				
		}
	}
	
	//need to grab the item object out given the x someone is on
	public ItemInfo GetItemInfoByX (int _xIndex)
	{
		if (items != null)
			for (int i = 0; i < items.Count; ++i)
				if (items[i].xIndex == _xIndex)
					return items[i];
		
		return null;
	}
	public ItemInfo GetItemInfoRubyByX (int _xIndex)
	{
		if (items != null)
			for (int i = 0; i < items.Count; ++i)
				if (items[i].xIndex == _xIndex && items[i].itemType == ITEMS.RUBY)
					return items[i];
		
		return null;
	}
		
	//items!!!
	public void AddItem (ItemInfo _i)
	{
		// Items and extras start null and are created on the first add, which is why the lookups
		// and Destroy check for null.
		if (items == null)
			items = new List<ItemInfo>();
		
		items.Add(_i);
	}
	public void AddExtra (ExtraInfo _e)
	{
		if (extra == null)
			extra = new List<ExtraInfo>();
		
		extra.Add(_e);
	}
	public void GenerateRuby (List<int> l)
	{
		// Rubies are never placed at z 1 or lower. The index draw covers every entry of a
		// non-empty list.
		if (zIndex > 1)
			AddItem(new ItemInfo(ITEMS.RUBY, l[Random.Range(0, l.Count)], zIndex));
	}
		
	/// <summary>
	/// Returns the road, its items and its extras to the factory, but leaves the lists populated.
	/// </summary>
	public void Destroy()
	{
		//destroy road
		GoFactorys.DestroyRoad(roadType, road);
		
		//destroy items
		if (items != null)
			for (int i = 0; i < items.Count; ++i)
				items[i].Destroy();
		
		//destroy extra
		if (extra != null)
			for (int i = 0; i < extra.Count; ++i)
				extra[i].Destroy();
	}
}



public class Hole
{
	/// <summary>
	/// Equals currentPos until the first move. After each update it holds the position from the
	/// step before.
	/// </summary>
	public int previousPos;
	public int currentPos;
	
	public Hole (int _pos)
	{
		//inits as current
		currentPos = previousPos = _pos;
	}
}
public class Holes
{
	/// <summary>
	/// Maps x from -10 to 10 onto indices 0 to 20 of legits.
	/// </summary>
	private const int OFFSET = 10;
	
	private const int XNUM = 21;
	
	private const int MOVE_CHANCE = 2;
	private const int CHANGE_DIRECTION_CHANCE = 4;
	
	private const int SPREAD_AMOUNT = 3;
	private const int BOUND_OFFSET = 0;
	private const int BOUND_AMOUNT = 6;
	
	public bool[] legits = new bool[XNUM];
	
	private List<Hole> holes = new List<Hole>();
	
	private int direction = 1;
	
	public void Init()
	{
		//create 3 new holes
		holes.Clear();
		
		for (int z = -1; z <= 1; ++z)
		{
			// Holes start at x -3, 0 and 3 and keep that spacing, because all of them shift
			// together.
			holes.Add(new Hole(z * SPREAD_AMOUNT));
		}
		
		//random init direction
		if (UnityEngine.Random.Range(0, 2) == 0)
			direction = -direction;
		
		UpdateLegits();
	}
	public void Update()
	{
		//some variables
		bool shouldMove = (UnityEngine.Random.Range(0, MOVE_CHANCE) == 0);
		
		//change directions rarely
		if (shouldMove && UnityEngine.Random.Range(0, CHANGE_DIRECTION_CHANCE) == 0)
			direction = -direction;
		
		//keep holes from going out bounds
		if (shouldMove)
			KeepInBounds();
		
		//update holes
		UpdateHoles(shouldMove);
		UpdateLegits();
	}
	
	private void KeepInBounds()
	{
		//not in bounds need to turn around
		for (int i = 0; i < holes.Count; ++i)
		{
			// A hole at -6 or below forces rightward motion, and one at 6 or above forces leftward
			// motion. Because the check runs before moving, hole positions stay within -6 to 6,
			// which is index 4 to 16 of legits.
			if (holes[i].currentPos <= -BOUND_AMOUNT + BOUND_OFFSET)
				direction = 1;
			
			if (holes[i].currentPos >= BOUND_AMOUNT + BOUND_OFFSET)
				direction = -1;
		}
	}
	private void UpdateHoles(bool _move)
	{
		for (int i = 0; i < holes.Count; ++i)
		{
			Hole hole = holes[i];
			//update
			hole.previousPos = hole.currentPos;
			
			//dont' want to move all the time!
			if (_move)
				hole.currentPos += direction;
		}
	}
	private void UpdateLegits()
	{
		//clear all
		for (int i = 0; i < legits.Length; ++i)
			legits[i] = true;
		
		//mark holes
		for (int i = 0; i < holes.Count; ++i)
		{
			// A hole that moved from 2 to 3 marks indices 12 and 13 false, so a moving hole covers
			// two cells and overlaps the previous row's open cell.
			legits[holes[i].previousPos + OFFSET] = false;
			legits[holes[i].currentPos + OFFSET] = false;
		}
	}
}
