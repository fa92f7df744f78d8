/*
 * Keeps a single instance that signs in to Google Play games services and wraps its achievements
 * and leaderboards. Awake destroys any duplicate, subscribes to the connection result, and tries
 * to connect after 2 seconds. It also starts a leaderboard score submission that repeats every 60
 * seconds. On success, the result handler loads the store, unlocks an achievement and requests the
 * player icon. It also copies the player name into the network username setting and its input
 * field.
 */
using UnityEngine;

public class NativeController : MonoBehaviour 
{
	public bool Authericated;
	bool Save;
	public bool GameLoaded;
	public bool AllProductsAdded;
	public Texture2D Sprite;
	public bool HasSprite;

	void Awake () 
	{
		// Duplicates leave before subscribing, so only the surviving instance has the handler
		// attached; removing an unattached handler in OnDestroy does nothing.
		if (FindObjectsOfType<NativeController>().Length > 1)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		GooglePlayConnection.ActionConnectionResultReceived += Auth;
		Virtual.Native = this;
		Invoke("TryAuth", 2);
		NoUpdate();
	}

	void OnDestroy ()
	{
		// Unsubscribes so the static event stops calling this destroyed object.
		GooglePlayConnection.ActionConnectionResultReceived -= Auth;
	}

	void NoUpdate ()
	{
		SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID", 1L);
		Invoke("NoUpdate", 60);
	}
	
	public void TryAuth()
	{
		if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}
	
	void Auth (GooglePlayConnectionResult result)
	{
		if (result.IsSuccess)
		{
			Authericated = true;
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.loadStore("YOUR_BILLING_KEY");
			
			OpenAchivement("YOUR_ACHIEVEMENT_ID");
			
			// Subscribes before LoadIcon so the loaded icon reaches IconLoaded.
			SA_Singleton<GooglePlayManager>.Instance.player.SmallPhotoLoaded += IconLoaded;
			SA_Singleton<GooglePlayManager>.Instance.player.LoadIcon();

			Virtual.NetworkManager.advancedSettings.username = SA_Singleton<GooglePlayManager>.Instance.player.name;
			Virtual.NetworkManager.UsernameInput.text = SA_Singleton<GooglePlayManager>.Instance.player.name;
		}
		else
		{
			Authericated = false;
		}
	}
	
	void IconLoaded(Texture2D txt)
	{
		Sprite = txt;
	}
	
	public void ShowAchivement()
	{
		// Each Show method asks for a connection if none exists, then opens the UI straight away.
		if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
		SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
	}
	
	public void ShowLeaderboard()
	{
		if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById("YOUR_LEADERBOARD_ID");
	}
	
	public void ShowAllLeaderboard()
	{
		if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
	}
	
	public void OpenAchivement(string ID)
	{
		SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ID);
	}
	
	public void OpenAchivementProgress(string ID)
	{
		// Adds one step to an incremental achievement.
		SA_Singleton<GooglePlayManager>.Instance.IncrementAchievementById(ID, 1);
	}
}
