/*
 * Spins its object each frame by Rotation degrees per second in local space.
 */
using UnityEngine;

public class RotorRotate : MonoBehaviour
{
	public Vector3 Rotation;
	Transform tr;

	void Start () 
	{
		tr = transform;
	}

	void Update () 
	{
		tr.Rotate(Rotation * Time.deltaTime, Space.Self);
	}
}
