using UnityEngine;

public class NickControl : MonoBehaviour {
    public TextMesh Text;
    public PhotonView View;
    Transform tr;
    Transform MainCamera;

	// Use this for initialization
	void Start () {
        tr = transform;
	}
	// Update is called once per frame
	void Update () {
        if (MainCamera)
        {
            Text.text = View.owner.name;
            tr.LookAt(MainCamera.position);
        }
        else
        {
            MainCamera = Camera.main.transform;
        }
    }
}
