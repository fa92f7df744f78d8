/*
 * Returns the Russian text when the system language is Russian, and English for any other
 * language.
 */
using UnityEngine;

public class Translator : MonoBehaviour
{
	public string English;
	public string Russian;

	public string LastText
	{
		get
		{
			if (Application.systemLanguage == SystemLanguage.Russian)
			{
				return Russian;
			}
			return English;
		}
	}
}
