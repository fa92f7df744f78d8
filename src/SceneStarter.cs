/*
 * Activates each object in StartObjects when NoStart is called.
 */
using UnityEngine;

public class SceneStarter : MonoBehaviour
{
	public GameObject[] StartObjects;

	public void NoStart()
	{
		foreach (var O in StartObjects)
		{
			O.SetActive(true);
		}
	}
}
