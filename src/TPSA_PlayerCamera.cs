/*
 * Holds the camera references and a control flag, with no behaviour of its own.
 */
using UnityEngine;

public class TPSA_PlayerCamera : MonoBehaviour
{
    public bool CanControll = true;
    public Transform MCamera;
    public Camera CameraObject;
}
