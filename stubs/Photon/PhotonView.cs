// Stand-in for Photon PUN and the Photon Cloud: the networked view component; RPCs run at once on this client,
// those sent via the server on the next frame; those to Others reach nobody (no other client runs here).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int ownerId;

	public PhotonPlayer owner { get { return Array.Find(PhotonNetwork.playerList, p => p.ID == ownerId); } }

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
		Receive(methodName, parameters);
	}

	// An RPC arriving at this client: the [PunRPC] method of each script of the view's object runs.
	internal void Receive(string methodName, object[] parameters)
	{
		bool found = false;
		foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
		{
			object[] arguments = null;
			MethodInfo method = FindRpc(script.GetType(), methodName, parameters, ref arguments);
			if (method != null)
			{
				found = true;
				method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + parameters.Length + " matching arguments.");
	}

	static MethodInfo FindRpc(Type type, string methodName, object[] parameters, ref object[] arguments)
	{
		for (; type != null; type = type.BaseType)
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && (arguments = Bind(method.GetParameters(), parameters)) != null)
					return method;
		return null;
	}

	// The arguments as the method takes them: one by one, or, as PUN does, the whole list as the single array parameter.
	static object[] Bind(ParameterInfo[] declared, object[] parameters)
	{
		if (declared.Length == parameters.Length && Array.TrueForAll(declared, p => Fits(p.ParameterType, parameters[p.Position])))
			return parameters;
		if (declared.Length != 1 || !declared[0].ParameterType.IsArray)
			return null;
		Type element = declared[0].ParameterType.GetElementType();
		Array all = Array.CreateInstance(element, parameters.Length);
		for (int i = 0; i < parameters.Length; i++)
		{
			if (!Fits(element, parameters[i]))
				return null;
			all.SetValue(parameters[i], i);
		}
		return new object[] { all };
	}

	static bool Fits(Type declared, object parameter)
	{
		return parameter == null ? !declared.IsValueType : declared.IsInstanceOfType(parameter);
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
