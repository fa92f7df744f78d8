/*
 * Drives a Photon lobby flow: it connects, lists rooms as menu buttons, creates or joins rooms and
 * spawns the local player after a level loads. Room settings travel inside the room name, a base64
 * string of a protobuf ServerInfo that GetServerName builds and refreshHostList decodes with the
 * ServerInfo string constructor. Awake starts a refresh that repeats while the Menu scene is
 * active. Joining a room loads the map in its Map property, and OnLevelWasLoaded then spawns the
 * player and announces the name through the chat.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using ProtoBuf;
using UnityEngine.UI;
using Convert = System.Convert;
using Random = UnityEngine.Random;

public class NetworkManager : Photon.MonoBehaviour
{
    /// <summary>
    /// clases
    /// </summary>
    [Serializable]
    public class ServerSettings
    {
        public bool passwordProtected = false;
        public bool privateServer = false;
        public bool showAdminMenu = false;
        public string gameName = "AlmeDor",
            serverName = "AlmeDor",
            serverPort = "25000",
            username = "Player",
            password = "",
            maxPlayers = "4";
    }
    /// <summary>
    /// References
    /// </summary>
    [SerializeField]
    public ServerSettings advancedSettings;
    /// <summary>
    /// Room list from the latest refresh; the serverNumber given to each button is an index into
    /// this array, which JoinServer reads.
    /// </summary>
    private RoomInfo[] hostList;
    [SerializeField]
    private Transform[] spawnZones;
    [SerializeField]
    private GameObject playerObject;
    [SerializeField]
    private List<ServerButtonHandler> sb = new List<ServerButtonHandler>(0);
    [SerializeField]
    private ServerButtonHandler Handle;
    [SerializeField]
    private GameObject buttonPrefab;
    [SerializeField]
    private Transform buttonListHolder;
    public MenuController menu;

    private string shouldEnableNatMessage = string.Empty;
    private bool probingPublicIP;
    private short lastLevelPrefix;
    public GameObject ReadyButton;
    public Text SName;
    public Text HPlayer;
    public Text Map;
    public Text GameMode;
    public Image password;
    public MultiPlayer MP;
    protected PeerState m_LastPeerState;
    /// <summary>
    /// public variabels
    /// </summary>
    public string level = "Test";
    public int CurrentGameMode = 0;
    public int CurentMap = 0;
    public Map[] Maps;
    public string[] GameModes;
    public InputField UsernameInput;
    Vector3 zero = Vector3.zero;
    public int Version = 1;
    public static bool StayConnected = false;
    GameObject networkPlayer;

    /// <summary>
    /// public Functions
    /// </summary>
    public void ChangeMap(int id)
    {
        // Set Map id
        CurentMap = id;
    }
    public void ChangeGameMode(int id)
    {
        //Set Game Mode id
        CurrentGameMode = id;
    }


    private void Awake()
    {
        // Load user saved username
        if (Virtual.Native.Authericated)
        {
            // A saved name wins; otherwise a signed-in player gets their Google Play name and
            // others get a random one from Player0 to Player99.
            UsernameInput.text = PlayerPrefs.GetString("Username", GooglePlayManager.Instance.player.name);
        }
        else
        {
            UsernameInput.text = PlayerPrefs.GetString("Username", "Player" + Random.Range(0, 100));
        }
        AutoRefresh();
        Virtual.NetworkManager = this;
        // Keeps one manager across scenes: this instance is already registered in Virtual, and the
        // first other NetworkManager found is destroyed with its GameObject, after which the break
        // stops the loop.
        NetworkManager[] managers = FindObjectsOfType<NetworkManager>();
        foreach (var item in managers)
        {
            if (item != this)
            {
                Destroy(item.gameObject);
                break;
            }
        }
        DontDestroyOnLoad(gameObject);
        // The game version string, e.g. v1 for Version 1, is Photon's app version, so clients with
        // another Version do not see these rooms.
        PhotonNetwork.ConnectUsingSettings("v" + Version);
    }
    protected virtual void UpdateConnectionState()
    {
        if (!NetworkManager.StayConnected)
            return;

        m_LastPeerState = PhotonNetwork.connectionStateDetailed;
    }
    /// <summary>
    /// Polls every 1.5 s while the Menu scene is active, reconnecting and requesting the room list
    /// when not in a network; leaving Menu ends the loop because nothing reschedules it.
    /// </summary>
    void AutoRefresh()
    {
        // Function for check network and search servers
        if (!Virtual.inNetwork)
        {
            PhotonNetwork.ConnectUsingSettings("v" + Version);
            RefrestHostList();   
        }
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            Invoke("AutoRefresh", 1.5f);
        }
    }
    public void StartServer()
    {
        // Function for Create Room
        if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.connectedAndReady)
        {
            // Map and GameMode are stored as strings; OnJoinedRoom parses Map back and leaves the
            // room if it fails.
            RoomOptions options = new RoomOptions();
            options.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
            options.customRoomProperties.Add("Map", CurentMap.ToString());
            options.customRoomProperties.Add("GameMode", CurrentGameMode.ToString());
            byte max;
            // maxPlayers must parse as a byte, so 300 or -1 abort; values above 8 are cut to 8,
            // e.g. 12 gives 8.
            if (!byte.TryParse(advancedSettings.maxPlayers, out max))
                return;
            options.maxPlayers = max;
            if (options.maxPlayers > 8)
            {
                options.maxPlayers = 8;
            }


            int port;
            // The port is accepted only from 1 to 65535; an empty server name or username, or a
            // protected server with no password, also aborts.
            if (advancedSettings.serverPort == string.Empty || !int.TryParse(advancedSettings.serverPort, out port) || port <= 0 || port > 65535)
                return;

            if (advancedSettings.maxPlayers == string.Empty || int.Parse(advancedSettings.maxPlayers) <= 0)
                return;

            if (advancedSettings.serverName == string.Empty)
                return;

            if (advancedSettings.username == string.Empty)
                return;

            if (advancedSettings.passwordProtected && advancedSettings.password == string.Empty)
                return;

            if (advancedSettings.serverName != "")
            {
                Debug.Log(GetServerName(new ServerInfo(advancedSettings.serverName, advancedSettings.password, CurentMap, CurrentGameMode, advancedSettings.passwordProtected)));
                // The room name is the encoded ServerInfo, so lobby clients read the name, map,
                // mode and protection flag from it; automaticallySyncScene makes joiners follow
                // the master client's level.
                PhotonNetwork.JoinOrCreateRoom(GetServerName(new ServerInfo(advancedSettings.serverName, advancedSettings.password, CurentMap, CurrentGameMode, advancedSettings.passwordProtected)), options, TypedLobby.Default);
                PhotonNetwork.automaticallySyncScene = true;
            }
        }
    }

    private void OnPhotonRandomJoinFailed()
    {
    }
    public void JoinServer(int serverNumber)
    {
        MP.Connect(hostList[serverNumber]);
    }
    IEnumerator SetAll()
    {
        // Waits two seconds after spawning, then sets the owner's name and resets the Dead and
        // Kill custom properties to 0 in two separate calls.
        yield return new WaitForSeconds(2);
        networkPlayer.GetComponent<PhotonView>().owner.name = advancedSettings.username;
        PhotonNetwork.player.name = advancedSettings.username;
        ExitGames.Client.Photon.Hashtable Deaths = new ExitGames.Client.Photon.Hashtable() { { "Dead", 0 } };
        networkPlayer.GetComponent<PhotonView>().owner.SetCustomProperties(Deaths);
        ExitGames.Client.Photon.Hashtable Kills = new ExitGames.Client.Photon.Hashtable() { { "Kill", 0 } };
        networkPlayer.GetComponent<PhotonView>().owner.SetCustomProperties(Kills);
    }

    public void SpawnPlayer()
    {
        // Function for Create Player Objects
        GameObject[] SpawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
        // Needs at least one object tagged SpawnPoint; Random.Range over ints excludes the upper
        // bound, so any index from 0 to Length-1 can be picked.
        int spawnPicker = UnityEngine.Random.Range(0, SpawnPoints.Length);
        networkPlayer = PhotonNetwork.Instantiate(playerObject.name, SpawnPoints[spawnPicker].transform.position, Quaternion.identity, 0);
        Virtual.Player = networkPlayer;
        StartCoroutine(SetAll());
    }
    public void RefrestHostList()
    {
        StartCoroutine("refreshHostList");
    }
    /// <summary>
    /// Rebuilds the server button list only in the Menu scene, waiting one fixed update before
    /// destroying the old buttons and adding new ones.
    /// </summary>
    public IEnumerator refreshHostList()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            hostList = PhotonNetwork.GetRoomList();
            if (hostList != null)
            {
                yield return new WaitForFixedUpdate();
                DestroyCurrentButtons();
                int rowCount = 0;
                int ServerPing = PhotonNetwork.GetPing();
                object MapNumberName = string.Empty;
                object GameModeName = string.Empty;
                sb.Clear();
                for (int i = 0; i < hostList.Length; i++)
                {
                    RoomInfo Data = hostList[i];
                    if (!Data.removedFromList)
                    {
                        // Decoding the room name recovers the map and mode indexes; rooms whose
                        // indexes fall outside Maps or GameModes are skipped and use no row.
                        ServerInfo Server = new ServerInfo(Data.name);
                        if (Server.Map < 0 || Server.Map >= Maps.Length || Server.GameMode < 0 || Server.GameMode >= GameModes.Length)
                        {
                            continue;
                        }

                        // The shared SName, HPlayer, Map, GameMode, password and Handle fields are
                        // filled before buttonPrefab is instantiated; serverNumber is the hostList
                        // index i, not the row.
                        SName.text = Server.Name;
                        HPlayer.text = Data.playerCount + "/" + Data.maxPlayers;
                        password.enabled = Server.password;
                        Map.text = Maps[Server.Map].ShowName;
                        GameMode.text = GameModes[Server.GameMode];
                        Handle.serverNumber = i;
                        GameObject bt = Instantiate(buttonPrefab);
                        sb.Add(bt.GetComponent<ServerButtonHandler>());
                        Transform tr = bt.transform;
                        tr.SetParent(buttonListHolder);
                        tr.localScale = Vector3.one;
                        tr.rotation = buttonListHolder.rotation;
                        // Rows stack 54 units apart from -75, so rows 0, 1 and 2 sit at -75, -129
                        // and -183.
                        tr.rectTransform().anchoredPosition = new Vector2(0, -75 + (rowCount * -54));
                        rowCount++;
                    }
                }
                Vector2 Size = buttonListHolder.rectTransform().sizeDelta;
                // Height is 50 per entry in hostList, counting skipped and removed rooms, e.g. 4
                // rooms give 200.
                Size.y = 50 * hostList.Length;
                buttonListHolder.rectTransform().sizeDelta = Size;
            }
        }
    }
    void DestroyCurrentButtons()
    {
        foreach (ServerButtonHandler item in sb)
        {
            Destroy(item.gameObject);
        }
    }
    void OnJoinedRoom()
    {
        object map = string.Empty;
        PhotonNetwork.room.customProperties.TryGetValue("Map", out map);
        int mapId;
        // The Map property must be a string holding an int within Maps, otherwise the client
        // leaves the room instead of loading; e.g. "2" with three maps loads Maps[2].LoadName.
        if (!(map is string) || !int.TryParse((string)map, out mapId) || mapId < 0 || mapId >= Maps.Length)
        {
            PhotonNetwork.LeaveRoom();
            return;
        }
        menu.ChangeMenu("Loading");
        PhotonNetwork.LoadLevel(Maps[mapId].LoadName);
    }
    public void Disconnect()
    {
        PhotonNetwork.LeaveRoom();
    }
    public void Username(string sUser)
    {
        advancedSettings.username = sUser;
    }
    public void Password(string sPass)
    {
        advancedSettings.password = sPass;
    }
    public void ServerName(string sName)
    {
        advancedSettings.serverName = sName;
    }
    public void ServerPort(string sPort)
    {
        advancedSettings.serverPort = sPort;
    }
    public void PasswordProtected(bool sPassProt)
    {
        advancedSettings.passwordProtected = sPassProt;
    }
    public void MaxPlayers(string sMax)
    {
        advancedSettings.maxPlayers = sMax;
    }
    /// <summary>
    /// Protobuf-encodes the ServerInfo and base64-encodes the bytes; the ServerInfo string
    /// constructor reverses both steps.
    /// </summary>
    private string GetServerName(ServerInfo server)
    {
        using (var stream = new MemoryStream())
        {
            Serializer.Serialize(stream, server);
            return Convert.ToBase64String(stream.ToArray());
        }
    }
    /// <summary>
    /// A ChatSystem in the loaded scene marks a match level; only then is the player spawned, named
    /// and announced to all through AddCon via the server.
    /// </summary>
    void OnLevelWasLoaded()
    {
        // Function for set nickname & Add User Name
        if (FindObjectOfType<ChatSystem>() != null)
        {
            SpawnPlayer();
            PhotonNetwork.playerName = advancedSettings.username;
            ChatSystem chat = FindObjectOfType<ChatSystem>();
            chat.View.RPC("AddCon", PhotonTargets.AllViaServer, advancedSettings.username);
        }
    }
}
[Serializable]
public class Map
{
    /// <summary>
    /// 0-Name 
    /// 1-File Name
    /// </summary>
    public string ShowName, LoadName;
}
