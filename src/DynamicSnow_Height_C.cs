/*
 * Once at start, sets the global shader value _LayerStrength to 0.6 when this object sits above a
 * world height of 375.
 */
using UnityEngine;

public class DynamicSnow_Height_C : MonoBehaviour {

	private GameObject uniStormSystem;
	public UniStormWeatherSystem_C uniStormSystemScript;

	public float snowAmount;

	void Start () {

		if(this.transform.position.y > 375){

			Shader.SetGlobalFloat("_LayerStrength", 0.6f);
		
		}
	}
	
	// Update is called once per frame
	void Update () {
		

	
	}
}
