// Stand-in for Photon PUN and the Photon Cloud: a player of the room (this client's or another's), its properties and score.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public string name = "";

	public int ID { get; internal set; }

	public Hashtable customProperties { get; private set; }

	internal PhotonPlayer() : this(-1, "")
	{
	}

	internal PhotonPlayer(int id, string playerName)
	{
		ID = id;
		name = playerName;
		customProperties = new Hashtable();
	}

	public bool isLocal { get { return this == PhotonNetwork.player; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		foreach (var property in propertiesToSet)
			customProperties[property.Key] = property.Value;
	}

	public int GetScore()
	{
		object score = customProperties["score"];
		return score == null ? 0 : (int)score;
	}

	public void SetScore(int newScore)
	{
		SetCustomProperties(new Hashtable() { { "score", newScore } });
	}

	public void AddScore(int scoreToAddToCurrent)
	{
		SetScore(GetScore() + scoreToAddToCurrent);
	}
}
