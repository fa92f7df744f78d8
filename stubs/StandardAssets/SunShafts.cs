// Stand-in for Unity's Standard Assets image effects: the sun shafts effect, which only gets turned on and off.
namespace UnityStandardAssets.ImageEffects
{
	public class SunShafts : UnityEngine.Behaviour
	{
	}
}
