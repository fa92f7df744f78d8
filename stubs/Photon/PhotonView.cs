// Stand-in for Photon PUN and the Photon Cloud: the networked view component; RPCs run at once on this client,
// those sent via the server on the next frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int ownerId;

	public PhotonPlayer owner { get { return ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; } }

	public bool isMine { get { return !PhotonNetwork.inRoom || (ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID); } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
			return;
		if (target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer)
		{
			PhotonServerRound.Send(this, methodName, parameters);
			return;
		}
		bool found = false;
		foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
		{
			MethodInfo method = FindRpc(script.GetType(), methodName, parameters);
			if (method != null)
			{
				found = true;
				method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, parameters, null);
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + parameters.Length + " matching arguments.");
	}

	static MethodInfo FindRpc(Type type, string methodName, object[] parameters)
	{
		for (; type != null; type = type.BaseType)
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && Fits(method.GetParameters(), parameters))
					return method;
		return null;
	}

	static bool Fits(ParameterInfo[] declared, object[] parameters)
	{
		if (declared.Length != parameters.Length)
			return false;
		for (int i = 0; i < declared.Length; i++)
			if (parameters[i] == null ? declared[i].ParameterType.IsValueType : !declared[i].ParameterType.IsInstanceOfType(parameters[i]))
				return false;
		return true;
	}
}

// The round trip of an RPC sent via the server: it comes back on the next frame.
class PhotonServerRound : MonoBehaviour
{
	static PhotonServerRound instance;
	readonly List<Action> sent = new List<Action>();

	public static void Send(PhotonView view, string methodName, object[] parameters)
	{
		if (!instance)
		{
			instance = new GameObject("PhotonServerRound").AddComponent<PhotonServerRound>();
			DontDestroyOnLoad(instance.gameObject);
		}
		instance.sent.Add(() => { if (view) view.RPC(methodName, PhotonTargets.All, parameters); });
	}

	void Update()
	{
		Action[] arrived = sent.ToArray();
		sent.Clear();
		foreach (Action rpc in arrived)
			rpc();
	}
}
