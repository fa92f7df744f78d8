// Stand-in for Photon PUN and the Photon Cloud: the small types the scripts name.
using System;
using System.Collections.Generic;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum PeerState { PeerCreated, JoinedLobby, Joined }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

/// <summary>
/// Empty in this stub, while PUN's stream offers SendNext and ReceiveNext for serialized state.
/// </summary>
public class PhotonStream
{
}

public class PhotonMessageInfo
{
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
	}
}

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}
}
