// Stand-in for the UGUI MiniMap plug-in (written for this project); drawing the map is not done.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
	// The icon prefab, set by the scene.
	public GameObject GraphicPrefab;
	// The marker's UI object.
	public GameObject cacheItem;

	void Awake()
	{
		cacheItem = Instantiate(GraphicPrefab);
	}

	void OnDestroy()
	{
		Destroy(cacheItem);
	}
}
