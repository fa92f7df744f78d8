/*
 * Plays an intro view once. Until the save records that the intro was seen, it hides the listed
 * objects and swaps terrain and LOD settings for Length seconds, then restores them and starts the
 * scene. Otherwise it starts the scene at once.
 */
using UnityEngine;

public class VideoControl : MonoBehaviour 
{
	public Terrain terrain;
	float BillboardStandart;
	public float BillboardDistance;
	public GameObject TerrainObject;
	public float Length;
	public GameObject[] DisableObjects;
	float lod;
	
	void Start () 
	{
		if (!Virtual.Save.Save.MissionIntroSawed)
		{
			foreach(var O in DisableObjects)
			{
				O.SetActive(false);
			}

			// Keeps the original tree distance and LOD bias so EndShow can restore them.
			BillboardStandart = terrain.treeDistance;
			terrain.treeDistance = BillboardDistance;
			terrain.drawHeightmap = true;
			TerrainObject.SetActive(false);
			lod = QualitySettings.lodBias;
			QualitySettings.lodBias = 5;
			
			Invoke("EndShow", Length);
		}
		else
		{
			FindObjectOfType<SceneStarter>().NoStart();
			gameObject.SetActive(false);
		}
	}
	
	void EndShow()
	{
		QualitySettings.lodBias = lod;
		terrain.treeDistance = BillboardStandart;
		terrain.drawHeightmap = false;
		TerrainObject.SetActive(true);
		
		foreach(var O in DisableObjects)
		{
			O.SetActive(true);
		}
		
		FindObjectOfType<SceneStarter>().NoStart();
		gameObject.SetActive(false);
	}
}
