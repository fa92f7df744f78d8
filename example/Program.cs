// The start: registers the scenes, loads "Menu", then reads one event per line from standard input:
//   <object> <method> [argument]   sends the message to the named GameObject ("Name#n": the n-th active object of that
//                                  name, e.g. a cloned row); the argument is converted to the parameter's type;
//                                  with no such method, a field or property of that name on a component is set
//                                  (a toggle's isOn, an input's text, a bomb's Armed, a transform's position "x,y,z" or rotation as Euler angles)
//   wait <seconds>                 runs the frame loop
//   screen                         prints the active UI texts, one per line (empty ones left out)
//   key <KeyCode or name> down|up  holds or releases a key (Input.GetKey* : R weather, I inventory, E/Q, 0-9 ReloadLvl)
//   mouse <button> down|up         holds or releases a mouse button (kit: 0 fire, 1 aim)
//   axis <name> <value>            sets an input axis (Vertical, Horizontal, Mouse X, Mouse Y)
//   touch <x>,<y> <dx>,<dy>        holds a finger at that screen position, moving by that delta (Mobile's touch
//                                  look on the right half, with Player Runtime Android); "touch" alone lifts it
//   remote join <name>             another player joins the current room (played here as the other client)
//   remote spawn <name> <prefab> <x,y,z> [<rotation>]   that player's client instantiates a networked prefab
//   remote set <name> <key> <n>    that player's client sets its custom property (as its NetworkManager zeroes Kill, Dead)
//   remote rpc <object> <method> [args...]   an RPC from another client arrives at the object's view; each argument is
//                                  converted to the [PunRPC] method's parameter (a player by name), several words to a
//                                  method taking one array go as its elements (e.g. UpdateCloth Hair2 Face1 Helmet1 ...)
//   remote leave <name>            that player leaves the room; the objects its client made are removed
// A frame runs after every event line. Data folder: first argument or GAME_DATA.
//
// Events by object name:
//   Menu (MenuController): ChangeMenu Options|Multiplayer|Menu|Shop|Customize|Loading|Singleplayer|Exit|Top|Achivement,
//        ChangeHair n, ChangeFace n, ShowDropDown slot, ShowWeaponDropDown slot, SaveChange option, AddRotation n,
//        ChangeCamera n, ChangeQuality n, ChangeSensetivity f, DeleteSave
//   Native (NativeController): ShowAchivement, ShowLeaderboard, ShowAllLeaderboard
//   Shop (Shop): SetCategory n, TryBuy item;  ShopRow(Clone)#n TryBuy (ShopBuy of a listed row)
//   NetworkManager: Username s, ServerName s, Password s, PasswordProtected b, MaxPlayers s, ServerPort s, ChangeMap n,
//        ChangeGameMode n, StartServer, Disconnect;  UsePassword isOn b
//   MultiPlayer: GO ServerList|CreateServer, PasswordChange s, PassConnect, BreakConnect;  ServerButton(Clone)#n JoinServer
//   Player (Mobile): SetKey k, SetKeyDown k, SetKeyUp k (Mouse0 fire, Mouse1 aim, R reload, Alpha0/Alpha1 weapon,
//        LeftShift run, C crouch, Space jump, Y chat), MovePlayer x,y, EndMovePlayer
//   GameController: ChangeMenu Game|GameMode|MainMenu|Restart;  FFA Close
//   Chat: SendIT;  ChatInput text s
//   Bomb1, Bomb2 (BombMain): Armed true
//   KitPlayer: position x,y,z;  Slot(Clone)#n OnClick, OnPointerEnter
//   Another player, after hosting: remote join Bob; remote rpc Chat AddCon Bob; remote spawn Bob Player 10,0,0;
//        remote set Bob Kill 0; remote set Bob Dead 0;
//        remote rpc Player(Clone)#1 Sync 0,90,0 12,0,3 (rotation, position);  ... SyncNewWeapon 1;  ... UpdateCloth <11 names>;
//        ... SyncAnimation 0 1 0 false;  remote rpc Player(Clone) MPApplyDamage 200 false Bob AK;  remote leave Bob
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA");
		if (!string.IsNullOrEmpty(data))
		{
			System.IO.Directory.CreateDirectory(data);
			Host.PersistentDataPath = data;
		}
		Start();
		string line;
		while ((line = Console.ReadLine()) != null && !Host.QuitRequested)
		{
			Run(line);
		}
		return 0;
	}

	public static void Start()
	{
		Host.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Host.Step();
	}

	// One input line; false when it was not understood.
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
		{
			return true;
		}
		bool ok;
		try
		{
			ok = Command(w);
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e));
			ok = false;
		}
		if (!ok)
		{
			Console.WriteLine("error: not understood: " + line);
		}
		return ok;
	}

	static bool Command(string[] w)
	{
		switch (w[0])
		{
			case "wait":
				Host.Run(Float(w[1]));
				return true;
			case "screen":
				foreach (string s in Host.ScreenTexts())
				{
					if (s != "")
					{
						Console.WriteLine(s);
					}
				}
				return true;
			case "key":
				KeyCode k;
				if (Array.IndexOf(Enum.GetNames(typeof(KeyCode)), w[1]) >= 0 && Enum.TryParse(w[1], out k))
				{
					Host.SetKey(k, Down(w));
				}
				else
				{
					Host.SetKey(w[1], Down(w));
				}
				break;
			case "touch":
				if (w.Length > 2)
				{
					Host.SetTouches(new Touch { position = (Vector2)Convert(w[1], typeof(Vector2)), deltaPosition = (Vector2)Convert(w[2], typeof(Vector2)), phase = TouchPhase.Moved });
				}
				else
				{
					Host.SetTouches();
				}
				break;
			case "remote":
				if (!Remote(w[1], w.Length > 2 ? w[2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0]))
				{
					return false;
				}
				break;
			case "mouse":
				Host.SetMouseButton(int.Parse(w[1]), Down(w));
				break;
			case "axis":
				string rest = w[1] + (w.Length > 2 ? " " + w[2] : "");
				int sp = rest.LastIndexOf(' ');
				Host.SetAxis(rest.Substring(0, sp), Float(rest.Substring(sp + 1)));
				break;
			default:
				if (w.Length < 2 || !Send(w[0], w[1], w.Length > 2 ? w[2] : null))
				{
					return false;
				}
				break;
		}
		Host.Step();
		return true;
	}

	// The other client's part (PhotonRemote): join, spawn, rpc, leave.
	static bool Remote(string what, string[] a)
	{
		switch (what)
		{
			case "join":
				PhotonRemote.Join(a[0]);
				return true;
			case "spawn":
				PhotonRemote.Spawn(PhotonRemote.Find(a[0]), a[1], (Vector3)Convert(a[2], typeof(Vector3)), a.Length > 3 ? (Quaternion)Convert(a[3], typeof(Quaternion)) : Quaternion.identity);
				return true;
			case "rpc":
				GameObject go = Find(a[0]);
				string[] words = a.Skip(2).ToArray();
				foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
				{
					foreach (MethodInfo m in c.GetType().GetMethods(All))
					{
						ParameterInfo[] p = m.GetParameters();
						bool list = p.Length == 1 && p[0].ParameterType.IsArray;
						if (m.Name == a[1] && m.IsDefined(typeof(PunRPC), true) && (list || p.Length == words.Length))
						{
							object[] args = words.Select((s, i) => Convert(s, list ? p[0].ParameterType.GetElementType() : p[i].ParameterType)).ToArray();
							PhotonRemote.Rpc(go.GetComponent<PhotonView>(), a[1], args);
							return true;
						}
					}
				}
				return false;
			case "set":
				PhotonRemote.Find(a[0]).SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { a[1], int.Parse(a[2]) } });
				return true;
			case "leave":
				PhotonRemote.Leave(PhotonRemote.Find(a[0]));
				return true;
		}
		return false;
	}

	static bool Down(string[] w)
	{
		return w.Length > 2 && w[2] == "down";
	}

	static float Float(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// The named object: "Name" or "Name#n" (the n-th active object so named).
	public static GameObject Find(string name)
	{
		int i = name.LastIndexOf('#');
		int n;
		if (i <= 0 || !int.TryParse(name.Substring(i + 1), out n))
		{
			return GameObject.Find(name);
		}
		name = name.Substring(0, i);
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.name == name && n-- == 0)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// Calls the method on every component that has it (as SendMessage), else sets the field or property.
	public static bool Send(string target, string member, string arg)
	{
		GameObject go = Find(target);
		if (go == null)
		{
			Console.WriteLine("error: no object " + target);
			return false;
		}
		bool done = false;
		foreach (Component c in go.GetComponents<Component>())
		{
			MethodInfo m = Method(c.GetType(), member, arg != null ? 1 : 0);
			if (m != null)
			{
				ParameterInfo[] p = m.GetParameters();
				m.Invoke(c, p.Length == 0 ? null : new[] { Convert(arg, p[0].ParameterType) });
				done = true;
			}
		}
		if (done)
		{
			return true;
		}
		foreach (Component c in go.GetComponents<Component>())
		{
			FieldInfo f = c.GetType().GetField(member, All);
			PropertyInfo pr = c.GetType().GetProperty(member, All);
			if (f != null)
			{
				f.SetValue(c, Convert(arg, f.FieldType));
				return true;
			}
			if (pr != null && pr.CanWrite)
			{
				pr.SetValue(c, Convert(arg, pr.PropertyType));
				return true;
			}
		}
		return false;
	}

	static MethodInfo Method(Type t, string name, int args)
	{
		MethodInfo any = null;
		for (; t != null && t != typeof(Component); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
			{
				if (m.Name == name && m.GetParameters().Length <= 1)
				{
					if (m.GetParameters().Length == args)
					{
						return m;
					}
					any = any ?? m;
				}
			}
		}
		return any;
	}

	public static object Convert(string s, Type t)
	{
		if (s == null)
		{
			return t == typeof(string) ? "" : t.IsValueType ? Activator.CreateInstance(t) : null;
		}
		if (t == typeof(string))
		{
			return s;
		}
		if (t == typeof(PhotonPlayer))
		{
			return PhotonRemote.Find(s);
		}
		if (t.IsEnum)
		{
			return Enum.Parse(t, s);
		}
		if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Quaternion))
		{
			string[] v = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Vector3 r = new Vector3(Float(v[0]), Float(v[1]), v.Length > 2 ? Float(v[2]) : 0);
			return t == typeof(Vector3) ? r : t == typeof(Vector2) ? (Vector2)r : (object)Quaternion.Euler(r);
		}
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}
}
