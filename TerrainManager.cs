/*
 * Links neighbouring terrain tiles at startup and answers ground queries: a downward raycast
 * against the Ground layer for a surface point, and splat-map sampling of the active terrain to
 * pick the dominant texture and a grip factor. SetupTerrain runs from Awake and, for each terrain,
 * probes four small boxes around the tile's center, relying on GetTerrains to find the tile under
 * each box. Texture lookups read only the active terrain, so points outside it give null from
 * GetTextureMix and texture 1 from GetMainTexture.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainManager : MonoBehaviour 
{
	// Performance: One could always cache this when they do foreach for example
	public void Awake()
	{
		SetupTerrain();
	}

	public static Vector3? GetGroundPoint(Vector3 pos)
	{
		Ray ray = new Ray();
		RaycastHit hit;
		int layerMask = 1 << LayerMask.NameToLayer("Ground");

		// The ray starts 2000 units above pos and reaches 40000 down, so ground up to 2000 units
		// above the point is still hit.
		ray.origin = pos + Vector3.up * 2000;
		ray.direction = Vector3.down;

		if(Physics.Raycast(ray, out hit, 40000, layerMask))
		{
			return hit.point;
		}

		return null;
	}

	//==================================================
	//
	//==================================================
	void SetupTerrain()
	{
		Terrain[] terrains = GetAllTerrains();
		// Assumes 1000x1000 tiles: a tile at (2000,0,0) has center (2500,0,500), and its left
		// probe sits at (1500,0,500) inside the next tile.
		Vector3 middleOffset = new Vector3(500,0,500);
		List<Vector3> offsetList = new List<Vector3>();

		//Very important, order has to match the neighbours for terrain.SetNeighbors
		//Direction: Left, Top, Right, Bottom
		offsetList.Add(new Vector3(-1000, 0,    0));
		offsetList.Add(new Vector3(0,   300, 1000));
		offsetList.Add(new Vector3(1000,   0,  0));
		offsetList.Add(new Vector3(0,   -300, -1000));

		Terrain[] neighbors = new Terrain[4];

		//Performance: Inefficient to call foreach tile 4 times....
		foreach(Terrain terrain in terrains)
		{
			for(int i = 0; i < offsetList.Count; i++)
			{
				Vector3 center = terrain.transform.position + middleOffset;
				center += offsetList[i];
				// A 100-unit box is small enough to land inside one neighbour only when tiles line
				// up on the 1000 grid.
				Bounds bounds = new Bounds(center, new Vector3(100,100,100));

				List<Terrain> templist = GetTerrains(bounds);

				if(templist.Count == 1)
					neighbors[i] = templist[0];

				else if(templist.Count == 0)
					neighbors[i] = null;

				else
				{
					Debug.Log("Error, more than one terrain found as neighbour");
					Debug.DebugBreak();
				}
			}

			terrain.SetNeighbors(neighbors[0], neighbors[1], neighbors[2], neighbors[3]);
		}
	}

	//==================================================
	// 0 = Dirt, 1 = Grass, 2 = Rocks, 4 = Ice
	//==================================================
	public static float[] GetTextureMix(Vector3 worldPos)
	{
		Terrain t = Terrain.activeTerrain;
		TerrainData tData = t.terrainData;
		Vector3 tPos = t.transform.position;
		Bounds tBounds = new Bounds(tPos + t.terrainData.size * 0.5f, t.terrainData.size);

		if(!tBounds.Contains(worldPos))
			return null;

		// The position's fraction across the terrain is scaled to alphamap cells, e.g. x 250 on a
		// 1000-wide terrain with a 512 alphamap gives cell 128.
		int mapX = (int) (((worldPos.x - tPos.x) / tData.size.x) * tData.alphamapWidth);
		int mapZ = (int) (((worldPos.z - tPos.z) / tData.size.z) * tData.alphamapHeight);

		float[,,] splatMapData = tData.GetAlphamaps(mapX , mapZ, 1, 1);
		
		// Setup an array to record the mix of texture weights at this point
		float[] cellMix = new float[splatMapData.GetUpperBound(2)+1];

		// loop through each mix value and add to array
		for(int i = 0; i < cellMix.Length; i++)
		{
			cellMix[i] = splatMapData[0, 0, i];
		}

		return cellMix;
	}

	//==================================================
	//
	//==================================================
	public static int GetMainTexture(Vector3 worldPos)
	{
		float[] mix = GetTextureMix(worldPos);

		if(mix == null)
			return 1;

		// Starting at 0 means all-zero weights give index 0, and on ties the earlier index wins.
		float maxMix = 0.0f;
		int maxIndex = 0;

		// loop through each mix value and find the maximum
		for(int i = 0; i < mix.Length; i++)
		{
			if(mix[i] > maxMix)
			{
				maxIndex = i;
				maxMix = mix[i];
			}
		}

		return maxIndex;
	}

	//==================================================
	// 0 = Dirt, 1 = Grass, 2 = Rocks, 4 = Ice
	//==================================================
	public static float GetGroundControl(int texture)
	{
		// Only dirt lowers control; every other index, including unknown ones, gives 1.
		if(texture == 0) //Dirt
			return 0.3f;

		if(texture == 1) //Grass
			return 1f;

		if(texture == 2) //Rocks
			return 1f;

		if(texture == 4) //Snow
			return 1f;

		return 1f;
	}

	//==================================================
	//
	//==================================================
	public static Terrain[] GetAllTerrains()
	{
		return (Terrain[])Object.FindObjectsOfType(typeof(Terrain));
	}

	//==================================================
	//
	//==================================================
	public static List<Terrain> GetTerrains(Bounds bounds)
	{
		List<Terrain> templist = new List<Terrain>();
		Terrain[] terrains = (Terrain[])Object.FindObjectsOfType(typeof(Terrain));

		foreach(Terrain terrain in terrains)
		{
			// A box overlapping two tiles' collider bounds returns both, which SetupTerrain treats
			// as an error.
			if(terrain.collider.bounds.Intersects(bounds))
				templist.Add(terrain);
		}

		return templist;
	}
}
