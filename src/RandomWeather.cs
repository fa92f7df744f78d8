/*
 * On Awake, finds the object named UniStormSystemEditor and publishes its UniStorm weather
 * component as Virtual.Weather. Each later press of R picks a new random forecaster value.
 */
using UnityEngine;

public class RandomWeather : MonoBehaviour {


	private GameObject uniStormSystem;
	private UniStormWeatherSystem_C uniStormSystemScript;


	void Awake(){

		uniStormSystem = GameObject.Find("UniStormSystemEditor");

		uniStormSystemScript = uniStormSystem.GetComponent<UniStormWeatherSystem_C>();
		Virtual.Weather = uniStormSystemScript;
	

	}


	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.R)){
			
			// The integer overload of Random.Range excludes its upper bound, so the value is 1 to
			// 12.
			uniStormSystemScript.weatherForecaster = Random.Range(1,13);
		
		}
		
	}
}
