// Stand-in for the UniStorm weather system (it holds the values only) and for the RVP vehicle physics package (only named in a using directive).
using UnityEngine;

public class UniStormWeatherSystem_C : MonoBehaviour
{
	public int weatherForecaster;
	public float startTime;
}

namespace RVP
{
}
