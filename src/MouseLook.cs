/*
 * Applies a Mobile component's Rotation to this transform as yaw, pitch or both, selected by axes.
 * Pitch builds up in rotationY and is clamped between minimumY and maximumY.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY,
        MouseX,
        MouseY
    }

    public RotationAxes axes;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    float rotationY;
    public Mobile mobile;

    void Update()
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            // Yaw is read back from the transform and pitch kept in a field, since read-back euler
            // angles wrap into 0 to 360 and would defeat the clamp; e.g. Rotation.y 4, sensitivity
            // 15, deltaTime 0.02 adds 1.2 degrees.
            float rotationX = transform.localEulerAngles.y + mobile.Rotation.x * sensitivityX * Time.deltaTime;

            rotationY += mobile.Rotation.y * sensitivityY * Time.deltaTime;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, mobile.Rotation.x * sensitivityX * Time.deltaTime, 0);
        }
        else
        {
            rotationY += mobile.Rotation.y * sensitivityY * Time.deltaTime;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
        }

    }

    void Start()
    {
        // Freezes physics rotation so it does not fight the angles set in Update.
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }
}
