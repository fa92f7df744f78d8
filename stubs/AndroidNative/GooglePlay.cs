// Stand-in for the Android Native plugin's Google Play Games services: no Google Play here, so sign-in fails and the game plays signed out.
using System;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<T>();
			if (instance == null)
			{
				GameObject holder = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<T>();
			}
			return instance;
		}
	}
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public bool IsConnected { get { return false; } }

	public void Connect()
	{
		Debug.Log("Google Play: sign-in failed, no Google Play services");
		if (ActionConnectionResultReceived != null)
			ActionConnectionResultReceived(new GooglePlayConnectionResult());
	}
}

public class GooglePlayerTemplate
{
	public string name = "";
	public Texture2D icon;

	public bool hasIconImage { get { return icon != null; } }

	public event Action<Texture2D> SmallPhotoLoaded;

	public void LoadIcon()
	{
		if (SmallPhotoLoaded != null)
			SmallPhotoLoaded(icon);
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	/// <summary>
	/// This stub always returns null here, while the plugin gives the signed-in player's data.
	/// </summary>
	public GooglePlayerTemplate player { get { return null; } }

	/// <summary>
	/// These calls only log in this stub, while the plugin sends them to Google Play Games.
	/// </summary>
	public void SubmitScoreById(string leaderboardId, long score)
	{
		Debug.Log("Google Play: submit score " + score + " to leaderboard " + leaderboardId);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("Google Play: show achievements");
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		Debug.Log("Google Play: show leaderboard " + leaderboardId);
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("Google Play: show leaderboards");
	}

	public void UnlockAchievementById(string achievementId)
	{
		Debug.Log("Google Play: unlock achievement " + achievementId);
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		Debug.Log("Google Play: increment achievement " + achievementId + " by " + numsteps);
	}
}
