/*
 * Contract for handing out GameObjects by prefab id, position and rotation, and for disposing of
 * them.
 */
using UnityEngine;


public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    void Destroy(GameObject gameObject);
}
