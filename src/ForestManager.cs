/*
 * Builds a forest of prefab tiles under the holder taken from GameManager. SpawnForest rebuilds
 * the list of free cells, then either restores the items saved in GameData or lays ground and
 * scatters trees, an optional pump and flowers on random free cells, recording each tile's name
 * and position. Trees claim their cell and its list neighbours, while flowers claim only their
 * own, so spawn order decides which cells are left.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ForestManager : MonoBehaviour 
{
	private const int columns = 15;
	private const int rows = 10;
	private const float tileSize = 1.28f;
	
	[HideInInspector] public List<Vector3> gridPositions = new List<Vector3>();

	[SerializeField] private GameObject[] groundTiles;
	[SerializeField] private GameObject[] flowerTiles;
	[SerializeField] private GameObject[] treeTiles;
	[SerializeField] private GameObject[] pumpTiles;
	[SerializeField] private AudioClip[] nextForestLevelClips;
	private Transform forestHolder;
	/// <summary>
	/// Shifts every cell so column 0, row 0 lands at (-8.96, -5.4); column 14 then lands at x = 14
	/// * 1.28 - 8.96 = 8.96, which centres the grid horizontally.
	/// </summary>
	private Vector3 correctionVector = new Vector3(-8.96f, -5.4f, 0);
	[SerializeField] private int minFlowers = 15;
	[SerializeField] private int maxFlowers = 20;
	[SerializeField] private int minTrees = 10;
	[SerializeField] private int maxTrees = 15;
	[SerializeField] private int nextForestLevelCost = 10;

	void Awake()
	{
		forestHolder = GameManager.instance.forestObject.transform;
	}

	public void NextForestLevel()
	{
		// If the energy can't be spent, the tired dialogue plays and the forest stays as it is.
		if (GameData.UseEnergy(nextForestLevelCost) == false)
		{
			StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("forest_tired", true));
			return;
		}
		SoundManager.instance.PlayOrderedSfx(nextForestLevelClips);
		GameData.ResetForestSpawnedItems();
		ClearForest ();
		SpawnForest();
	}

	public void SpawnForest()
	{
		ResetFreePositions();
		// A non-null first entry is taken as a saved forest and restored instead of generating a
		// new one.
		if (GameData.forestSpawnedItems[0] != null)
		{
			SpawnSavedObjects();
			return;
		}
		// Trees spawn before flowers, so they pick from the full free list and remove their
		// neighbours first.
		SpawnGround();
		SpawnObjectAtRandom(ref treeTiles, minTrees, maxTrees, false);
		SpawnPump();
		SpawnObjectAtRandom(ref flowerTiles, minFlowers, maxFlowers, true);
	}

	private void SpawnGround()
	{
		// Lays 15 columns by 9 rows, 135 ground tiles; z grows 0.1 per row, so row 3 sits at z
		// 0.3.
		for (int column = 0; column < columns; column++)
		{
			for (int row = 0; row < 9; row++)
			{
				GameObject tile = groundTiles[Random.Range(0, groundTiles.Length)];
				Vector3 position = new Vector3(column * tileSize, row * tileSize, row * 0.1f);
				position += correctionVector;
				
				
				GameObject instance = Instantiate(tile, position, Quaternion.identity) as GameObject;
				instance.name = tile.name;
				instance.transform.SetParent(forestHolder);
				
				GameData.AddForestSpawnedItem(instance.name, position);
			}
		}
	}

	private void SpawnSavedObjects()
	{
		for (int i =0; i < GameData.forestSpawnedItems.Length; i++)
		{
			if (GameData.forestSpawnedItems[i] != null)
			{
				int index = 0;
				GameObject setObject = null;
				if (GameData.forestSpawnedItems[i].type.Contains("Ground"))
				{
					// The prefab number is the one character after the type word, which is six
					// letters for Ground and Flower and four for Tree, so Tree3 picks
					// treeTiles[2].
					index = Int32.Parse(GameData.forestSpawnedItems[i].type.Substring(6, 1));
					setObject = groundTiles[index - 1];
				}
				else if (GameData.forestSpawnedItems[i].type.Contains("Flower"))
				{
					index = Int32.Parse(GameData.forestSpawnedItems[i].type.Substring(6, 1));
					setObject = flowerTiles[index - 1];
				}
				else if (GameData.forestSpawnedItems[i].type.Contains("Tree"))
				{
					index = Int32.Parse(GameData.forestSpawnedItems[i].type.Substring(4, 1));
					setObject = treeTiles[index - 1];
				}
				//get the saved gameobject
				Vector3 pos = GameData.forestSpawnedItems[i].V3;
				// The pump is never recorded, so it doesn't return when a saved forest is
				// restored.
				GameObject instance = Instantiate(setObject, pos, Quaternion.identity) as GameObject;
				instance.name = setObject.name;
				instance.transform.SetParent(forestHolder);
			}
		}
	}

	private void SpawnObjectAtRandom(ref GameObject[] tileArray, int minimumAmount, int maximumAmount, bool isFlower)
	{

		// The integer Random.Range excludes its maximum, hence the +1: min 10 and max 15 yield 10
		// to 15 objects.
		int numObjects = Random.Range(minimumAmount, maximumAmount+1);

		for(int i = 0; i < numObjects; i ++)
		{
			//Get random object
			GameObject tile = null;
			if (isFlower)
			{
				// Flower indices come from GetRandomFlower, so flowerTiles needs at least eight
				// entries.
				tile = tileArray[GetRandomFlower ()];
			}
			else
				tile = tileArray[Random.Range(0, tileArray.Length)];
			Vector3 position = gridPositions[Random.Range(0, gridPositions.Count)];
			GameObject instance = Instantiate(tile, position, Quaternion.identity) as GameObject;
			instance.name = tile.name;
			instance.transform.SetParent(forestHolder);
			RemoveGridPositions(position, isFlower);
			GameData.AddForestSpawnedItem(instance.name, position);
		}
	}

	private void SpawnPump()
	{
		//don't show the pump if halloween event is not active
		if (GameData.HalloweenEventActive() == false)
		{
			return;
		}
		float rnd = Random.Range(0f, 1f);
		// The pump spawns only while the event is active, and then about half the time.
		if (rnd > 0.5f)
			return;
		
		Vector3 position = gridPositions[Random.Range(0, gridPositions.Count)];
		GameObject instance = Instantiate(pumpTiles[0], position, Quaternion.identity) as GameObject;
		instance.name = pumpTiles[0].name;
		instance.transform.SetParent(forestHolder);
		RemoveGridPositions(position, false);
	}

	private void ResetFreePositions()
	{
		gridPositions.Clear();
		gridPositions.TrimExcess();
		// Free cells cover rows 1 to 6 of all 15 columns, 90 cells in all.
		for (int row = 1; row < 7; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				Vector3 position = new Vector3(column * tileSize, row * tileSize, row*0.1f);
				position += correctionVector;
				gridPositions.Add(position);
			}
		}
		//remove edge flowers
		gridPositions.RemoveAt(14);
		// Indices 14 and 13 are the last two cells of row 1; removing 14 first keeps 13 pointing
		// at column 13, which leaves 88 cells.
		gridPositions.RemoveAt(13);
	}

	private void RemoveGridPositions(Vector3 position, bool isFlower)//To remove the position in front and behind
	{
		if (isFlower)
		{
			gridPositions.Remove(position);
		}
		else
		{
			// Removes the list entries after and before the object's own; while the list is still
			// in grid order, a tree at row 2, column 5 also takes columns 4 and 6. The higher
			// index goes first so the lower ones don't shift.
			int index = gridPositions.IndexOf(position);
			if (index < gridPositions.Count - 1)
			{
				gridPositions.RemoveAt(index + 1);
			}
			gridPositions.RemoveAt (index);
			if (index > 0)
			{
				gridPositions.RemoveAt(index - 1);
			}
		}
	}

	public void ClearForest()
	{
		if (forestHolder != null)
		{
			// Destroy takes effect at the end of the frame, so old children still exist when a
			// following SpawnForest adds new ones.
			foreach (Transform child in forestHolder.transform)
			{
				GameObject.Destroy(child.gameObject);
			}
			
		}
	}

	//clear flower from saved list when picking up
	public void RemoveFlower(Vector3 position)
	{
		for (int i = 0; i < GameData.forestSpawnedItems.Length; i++)
		{
			if (GameData.forestSpawnedItems[i] != null)
			{
				if ((GameData.forestSpawnedItems[i].type.Contains("Flower")) && 
				    (GameData.forestSpawnedItems[i].V3 == position))
				{
					//delete flower
					GameData.forestSpawnedItems[i] = null;
					break;
				}
			}
		}
	}

	private static int GetRandomFlower()
	{
		// rnd runs from 0 to 19: 0 to 1 (10%) gives index 0 or 1, 2 to 5 (20%) gives 2 or 3, 6 to
		// 11 (30%) gives 4 or 5, and 12 to 19 (40%) gives 6 or 7.
		int rnd = Random.Range (0, 20);
		if (rnd <= 1)
		{
			return Random.Range (0, 2);
		}
		else if ((rnd >= 2) && (rnd <= 5))
		{
			return Random.Range (2, 4);
		}
		else if ((rnd >= 6) && (rnd <= 11))
		{
			return Random.Range (4, 6);
		}
		else if (rnd >= 12)
		{
			return Random.Range (6, 8);
		}
		return 0;
	}
}
