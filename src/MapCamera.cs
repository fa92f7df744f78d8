/*
 * Keeps a map camera 80 units above the player every frame, holding the rotation it started with.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour {
    public Transform Player;
    Transform tr;
    Quaternion Rotation;
    Vector3 Position;

    void Start()
    {
        tr = transform;
        Rotation = tr.rotation;
    }
    void Update()
    {
        Position = Player.position;
        Position.y += 80f;
        tr.rotation = Rotation;
        tr.position = Position;
    }
}
