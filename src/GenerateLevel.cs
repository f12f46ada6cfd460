/*
 * Builds the level as a list of one-unit rows along z, generating rows ahead of the visible ground
 * and discarding rows behind it. InitBuild clears the level, resets the hole pattern and lays
 * grass up to z = 1, optionally followed by a fixed tutorial block. UpdateBuild then appends runs
 * of randomly chosen road types, each run differing in type from the one before. CreateRoad
 * advances the shared Holes pattern once per row and uses it to leave open cells on grass and to
 * place pads on water; it also registers lane spawners with CarSpawners. The query methods map a
 * world position to a row and item by rounding x and z.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateLevel : MonoBehaviour
{
	//INSTANCE
	public static GenerateLevel Instance = null;

	//PUBLIC
	public int GetStartRoadZ()
	{
		// Returns 0 before anything is built. Otherwise it returns the z of the oldest kept row,
		// which moves forward only as DestroyRoadAtEnd trims rows.
		if (activeRoads.Count == 0)
			return 0;
			
		return activeRoads[0].zIndex;
	}

	//INTERNAL
	public List<RoadInfo> activeRoads = new List<RoadInfo>();
	private int endIndex = 0;
	
	private Holes holes = new Holes();

	public float[] RoadsYOffset;

	public bool IsTutorialLevel = false;

	//PUBLIC
	public void InitBuild()
	{
		Instance = this;

		DestroyAll();
		holes.Init();
		// Generation starts one unit behind the ground start, rounded down, and every row up to
		// and including z = 1 is grass.
		int destroyIndex = Mathf.FloorToInt(Util.StartGround.z - 1);

		//pre-load first x roads
		endIndex = destroyIndex;
		
		//start road always grass
		while (endIndex <= 1)
		{
			activeRoads.Add(CreateRoad(ROADS.GRASS, endIndex));
			endIndex += 1;
		}
		
		//tutorial
		IsTutorialLevel = SettingState.Instance.TutorialEnabled();
		if (IsTutorialLevel)
		{
			TutorialCreateGrassRoad();
		}
	}
	public void TutorialCreateGrassRoad()
	{
		int[][] rows = {
		 new int[]{1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		 new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
		};
		
		// Rows are read from the last listed to the first, so the bottom line of the table becomes
		// the nearest row. In each row a 1 receives a random tree or boulder and a 0 stays open. x
		// runs from -10 to 9, so entries 0 to 19 are read, and x = ±5 are filled regardless of the
		// table.
		for (int i = 0; i < rows.Length; ++i)
		{
			int z = endIndex;
			int[] data = rows[rows.Length - i -1];
		
			// Recording grass as the previous type makes the first weighted run after the tutorial
			// a different type. These rows bypass CreateRoad, so the hole pattern, sheep and
			// rubies play no part here.
			previousType = (int)ROADS.GRASS;
			ROADS roadType = ROADS.GRASS;
			RoadInfo tempRoadInfo = new RoadInfo(roadType, 0, z);
			
			tempRoadInfo.road.GetComponent<GrassMaterialToggle>().ToggleMaterial();
			
			for (int xIndex = -10; xIndex < 10; ++xIndex)
			{
				bool isValidLocation = (xIndex == 5 || xIndex == -5);
			
				if (data[xIndex + 10] == 1 || isValidLocation)
				{
					int randIndex = UnityEngine.Random.Range(0, 7);
					if (randIndex == 0)
						tempRoadInfo.AddItem(new ItemInfo(ITEMS.TREE, xIndex, z));
					if (randIndex == 1)
						tempRoadInfo.AddItem(new ItemInfo(ITEMS.TREE2, xIndex, z));
					if (randIndex == 2)
						tempRoadInfo.AddItem(new ItemInfo(ITEMS.TREE3, xIndex, z));
					if (randIndex == 3)
						tempRoadInfo.AddItem(new ItemInfo(ITEMS.TREE4, xIndex, z));
					if (randIndex == 4)
						tempRoadInfo.AddItem(new ItemInfo(ITEMS.TREE5, xIndex, z));
					if (randIndex == 5)
						tempRoadInfo.AddItem(new ItemInfo(ITEMS.TREE6, xIndex, z));
					if (randIndex == 6)
					{
						ItemInfo itemInfo = new ItemInfo(ITEMS.BOULDER, xIndex, z);
						itemInfo.itemGO.transform.RotateAround(itemInfo.itemGO.transform.position, Vector3.up, Random.Range(1, 4) * 90f);
						tempRoadInfo.AddItem(itemInfo);
					}
				}
			}
			
			activeRoads.Add(tempRoadInfo);

			endIndex += 1;
		}
	}
	public void UpdateBuild()
	{
		// WeightedCreateRoad appends a whole run at once, so endIndex can end up several rows past
		// this target.
		int toBuildTill = Mathf.CeilToInt(Util.EndGround.z + 2);
		
		while (endIndex < toBuildTill)
			WeightedCreateRoad();
		
		// Only one row is trimmed per call, so the back of the level catches up over several
		// frames.
		DestroyRoadAtEnd();
		
		//after we are done, update lumber yack position
		for (int i = 0; i < ItemInfo.lookAtPlayers.Count; ++i)
			ItemInfo.lookAtPlayers[i].MyUpdate();
	}

	//OVERLOAD
	public void WeightedCreateRoad ()
	{
		// Redraws until the type differs from the last built row, so consecutive runs differ in
		// type. The draw covers every index of the factory's road list.
		int nextType = previousType;
		while (nextType == previousType)
		{
			nextType = UnityEngine.Random.Range(0, GoFactorys.Instance.roads.Length);
		}

		int min = 1;
		int max = 1;
		if (nextType == (int)ROADS.GRASS)
		{
			min = 1;
			max = 5;
		}
		else if (nextType == (int)ROADS.RAILS)
		{
			min = 1;
			max = 3;
		}
		else if (nextType == (int)ROADS.TRAFFIC)
		{
			min = 1;
			max = 3;
		}
		else if (nextType == (int)ROADS.WATERPAD)
		{
			min = 1;
			max = 4;
		}
		else if (nextType == (int)ROADS.WATERLOG)
		{
			min = 1;
			max = 4;
		}


		// Integer Range excludes its upper bound, hence max + 1. Grass gives a run of 1 to 5 rows,
		// rails and traffic 1 to 3, both water types 1 to 4, and any other type exactly 1.
		int randomTimeToSpawn = UnityEngine.Random.Range(min, max + 1);
		for (int i = 0; i < randomTimeToSpawn; ++i)
		{
			activeRoads.Add(CreateRoad((ROADS)nextType, endIndex++));
		}
	}
	private RoadInfo CreateRoad (int _type, int _zIndex)
	{
		// The hole pattern advances once per generated row, before it is read below, so each row's
		// open cells shift by at most one step from the row before.
		holes.Update();

		//run this only once
		if (_type == -1)
			_type = UnityEngine.Random.Range(0, GoFactorys.Instance.roads.Length);

		//always start with grass
		if (_zIndex == 0)
			_type = (int)ROADS.GRASS;
		
		previousType = _type;
		ROADS roadType = (ROADS)_type;
		RoadInfo roadInfo = new RoadInfo(roadType, 0, _zIndex);

		List<int> legitLocations = new List<int>();

		//add items, deco
		if (roadType == ROADS.GRASS)
		{
			roadInfo.road.GetComponent<GrassMaterialToggle>().ToggleMaterial();
			//for each road piece, give it something :)
			for (int xIndex = -10; xIndex < 10; ++xIndex)
			{
				bool isValidLocation = false;
				if (xIndex == 5 || xIndex == -5)
					isValidLocation = true;
				
				bool outOfStart = OutOfStart(xIndex, _zIndex);

				// A cell can take an item only if it is off the hole columns and outside the start
				// area. x = ±5 and every row at or below z = -5 are filled regardless of holes.
				if ((holes.legits[xIndex + 10] && outOfStart) || isValidLocation || _zIndex <= -5)
				{
					//add items
					if (UnityEngine.Random.Range(0, 2) == 0 || isValidLocation || _zIndex <= -5)
					{
						bool sheep = false;
						// Sheep appear only within the playable -4 to 4 range, with a one-in-five
						// chance. Otherwise one of six trees or a boulder is picked with equal
						// odds.
						if (IsWithinBounds(xIndex))
						if (UnityEngine.Random.Range(0, 5) == 0)
						{
							roadInfo.AddItem(new ItemInfo(ITEMS.SHEEP, xIndex, _zIndex));
							sheep = true;
						}

						if (!sheep)
						{
							int randIndex = UnityEngine.Random.Range(0, 7);

							//trees
							if (randIndex == 0)
								roadInfo.AddItem(new ItemInfo(ITEMS.TREE, xIndex, _zIndex));
							if (randIndex == 1)
								roadInfo.AddItem(new ItemInfo(ITEMS.TREE2, xIndex, _zIndex));
							if (randIndex == 2)
								roadInfo.AddItem(new ItemInfo(ITEMS.TREE3, xIndex, _zIndex));
							if (randIndex == 3)
								roadInfo.AddItem(new ItemInfo(ITEMS.TREE4, xIndex, _zIndex));
							if (randIndex == 4)
								roadInfo.AddItem(new ItemInfo(ITEMS.TREE5, xIndex, _zIndex));
							if (randIndex == 5)
								roadInfo.AddItem(new ItemInfo(ITEMS.TREE6, xIndex, _zIndex));

							//boulder
							if (randIndex == 6)
							{
								ItemInfo itemInfo = new ItemInfo(ITEMS.BOULDER, xIndex, _zIndex);
								// Range(1,4) yields 1, 2 or 3, so the boulder turns by 90, 180 or
								// 270 degrees about its own position.
								itemInfo.itemGO.transform.RotateAround(itemInfo.itemGO.transform.position, Vector3.up, Random.Range(1,4) * 90f);
								roadInfo.AddItem(itemInfo);
							}
						}
						
					}
					//add to the potential points for ruby!
					else if (outOfStart && IsWithinBounds(xIndex))
					{
						// Playable cells left empty by the coin flip become ruby candidates; cells
						// on a hole column are not collected.
						legitLocations.Add(xIndex);
					}
				}
			}
		}
		
		//rails
		if (roadType == ROADS.RAILS)
		{
			CarSpawners.Instance.CreateSpawner(roadType, _zIndex);	
		}

		//water with log
		if (roadType == ROADS.WATERLOG)
		{
			CarSpawners.Instance.CreateSpawner(roadType, _zIndex);
		}

		//water with pad
		if (roadType == ROADS.WATERPAD)
		{
			for (int xIndex = -4; xIndex <= 4; ++xIndex)
			{
				// Pads go only where the pattern has a hole, within x -4 to 4. Water rows
				// therefore offer stepping cells at the same columns that stay open on grass, and
				// every pad cell is a ruby candidate.
				if (!holes.legits[xIndex + 10])
				{
					//add pad
					if (UnityEngine.Random.Range(0, 2) == 0)
						roadInfo.AddItem(new ItemInfo(ITEMS.PAD, xIndex, _zIndex));
					else
						roadInfo.AddItem(new ItemInfo(ITEMS.PAD2, xIndex, _zIndex));
					legitLocations.Add(xIndex);
				}
			}
		}

		//car traffic!
		if (roadType == ROADS.TRAFFIC)
		{
			// The new row has not been added yet, so the last active row is the one just before
			// it; dash lines appear only between adjacent traffic rows.
			if(ShouldAddDashLines())
				roadInfo.AddExtra(new ExtraInfo(EXTRA.DASH_LINE, 0, _zIndex));

			CarSpawners.Instance.CreateSpawner(roadType, _zIndex);
		}

		//add a ruby!
		if (legitLocations.Count > 0)
			if (spawnCounter-- <= 0)
			{
				roadInfo.GenerateRuby(legitLocations);
				spawnCounter = Random.Range(1,3);
			}


		return roadInfo;
	}
	private bool IsWithinBounds (float _x)
	{
		int x = Mathf.RoundToInt(_x);
		return (x >= -4 && x <= 4);
	}
	private void DestroyRoadAtEnd ()
	{
		int destroyIndex = Mathf.FloorToInt(Util.StartGround.z - 1);
		
		if (activeRoads.Count > 0 && activeRoads[0].zIndex < destroyIndex && 
			activeRoads[0].zIndex < Mathf.RoundToInt(MainGame.Instance.player.LastSafePosition.z)) //dont destroy until passed
		{
			activeRoads[0].Destroy();
			activeRoads.RemoveAt(0);
		}
	}
	private void DestroyAll()
	{
		while (activeRoads.Count > 0)
		{
			activeRoads[0].Destroy();
			activeRoads.RemoveAt(0);
		}
	}
	private RoadInfo CreateRoad (ROADS _roadType, int _zIndex)
	{
		return CreateRoad((int) _roadType, _zIndex);
	}
		
	//helpers
	private int spawnCounter = 0;
	public bool OutOfStart (int x, int z)
	{
		// The start area is z from -2 to 1 and x from -3 to 3.
		if ((z == 0 || z == 1 || z == -1 || z == -2) && x < 4 && x > -4)
			return false;
		
		return true;
	}
	private int previousType = -1;
	public bool ShouldAddDashLines ()
	{
		if (activeRoads.Count > 0)
			return activeRoads[activeRoads.Count -1].roadType == ROADS.TRAFFIC;
	
		return false;
	}

	public RoadInfo GetRoadInfo (float _z)
	{
		int posZ = Mathf.RoundToInt(_z);
		// Searches from the newest row and returns null when no row has that z.
		for (int i = activeRoads.Count - 1; i >= 0; --i)
			if (activeRoads[i].zIndex == posZ)
				return activeRoads[i];
		return null;
	}
	public ItemInfo GetItemInfo (Vector3 _testPos)
	{
		int posX = Mathf.RoundToInt(_testPos.x);
		int posZ = Mathf.RoundToInt(_testPos.z);
		for (int i = 0; i < activeRoads.Count; ++i)
			if (activeRoads[i].zIndex == posZ)
				return activeRoads[i].GetItemInfoByX(posX);
		
		return null;
	}
	public ItemInfo GetItemInfoRuby (Vector3 _testPos)
	{
		int posX = Mathf.RoundToInt(_testPos.x);
		int posZ = Mathf.RoundToInt(_testPos.z);
		for (int i = 0; i < activeRoads.Count; ++i)
			if (activeRoads[i].zIndex == posZ)
				return activeRoads[i].GetItemInfoRubyByX(posX);
		
		return null;
	}
	public float PlayerGetYPosOffset (Vector3 _testPos)
	{
		int posZ = Mathf.RoundToInt(_testPos.z);

		for (int i = activeRoads.Count - 1; i >= 0; --i)
			if (activeRoads[i].zIndex == posZ)
				return RoadsYOffset[(int)activeRoads[i].roadType];

		return 0f;
	}
	public bool IsValidMove (Vector3 _testPos)
	{
		ItemInfo itemInfo = GetItemInfo(_testPos);
		
		int posX = Mathf.RoundToInt(_testPos.x);
		int posZ = Mathf.RoundToInt(_testPos.z);
		
		//cannot move backwards in start screen!
		if (posZ < Instance.GetStartRoadZ())
			return false;
		
		//outofbounds
		if (posX < -4 || posX > 4)
			return false;
		
		//blocked
		if (itemInfo != null)
			return !itemInfo.blocked;
		
		//good to go
		return true;
	}

	public void Reset()
	{
	}
}
