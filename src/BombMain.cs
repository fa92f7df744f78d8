/*
 * Per-bomb state read and updated by BombController.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BombMain : MonoBehaviour {
	public GameObject All;
	public GameObject[] Bomb;
	public bool Armed, LastArmed;
}
