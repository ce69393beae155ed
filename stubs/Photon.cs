// Stand-in for Photon PUN's client (PUN classic's names) with an in-process cloud (PhotonCloud)
// that holds the rooms and lets the host's part act as other players. Callbacks reach every
// Photon.PunBehaviour on an active object on a later frame, from a handler component. Plain, not
// Photon's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>A Hashtable whose missing keys read null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }

    /// <summary>PUN's callbacks as overridable methods; the handler calls them by name.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
    }
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}

public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
}

public enum DisconnectCause
{
    DisconnectByServerUserLimit = 1042,
    ExceptionOnConnect = 1023,
    DisconnectByServerTimeout = 1041,
    DisconnectByServerLogic = 1043,
    Exception = 1026,
    DisconnectByClientTimeout = 1040,
    InternalReceiveException = 1039
}

public class TypedLobby
{
    public string Name = string.Empty;
    public LobbyType Type;
}

public class RoomOptions
{
    public ExitGames.Client.Photon.Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
    public byte maxPlayers;
}

public class PhotonPlayer
{
    public readonly int ID;
    public readonly bool isLocal;
    public string name;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        this.name = name;
    }

    /// <summary>Merges the given properties into customProperties; a null value removes its key.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        // Only the local table changes: no other client sees it and no
        // OnPhotonPlayerPropertiesChanged fires. PUN sends the change through the server.
        PhotonNetwork.Merge(customProperties, propertiesToSet);
    }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + name + "'";
    }
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal TypedLobby lobby;
    internal string[] propertiesListedInLobby;

    public string name { get; internal set; }
    public int maxPlayers { get; internal set; }
    public bool open = true;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    public int playerCount
    {
        get { return players.Count; }
    }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        // Likewise, no OnPhotonCustomRoomPropertiesChanged fires here.
        PhotonNetwork.Merge(customProperties, propertiesToSet);
    }

    public override string ToString()
    {
        return string.Format("Room: '{0}' {1}/{2} players", name, playerCount, maxPlayers);
    }
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    public PhotonMessageInfo(PhotonPlayer sender)
    {
        this.sender = sender;
    }
}

public class PhotonStream
{
    readonly List<object> values;
    int next;

    public PhotonStream(bool write, object[] incoming)
    {
        isWriting = write;
        values = write ? new List<object>() : incoming.ToList();
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        values.Add(obj);
    }

    public object ReceiveNext()
    {
        return values[next++];
    }

    public object[] ToArray()
    {
        return values.ToArray();
    }
}

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}

/// <summary>A networked object's view: its owner and the components whose state it carries.</summary>
public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public List<Component> ObservedComponents = new List<Component>();

    internal PhotonPlayer ownerPlayer;

    /// <summary>The player who made it; a scene view belongs to the room's master client.</summary>
    public PhotonPlayer owner
    {
        get { return ownerPlayer ?? (PhotonNetwork.inRoom ? PhotonNetwork.room.players[0] : PhotonNetwork.player); }
    }

    public bool isMine
    {
        get { return owner == PhotonNetwork.player; }
    }

    public static PhotonView Find(int viewID)
    {
        return PhotonNetwork.Views().FirstOrDefault(v => v.viewID == viewID);
    }

    /// <summary>Calls OnPhotonSerializeView on each observed component in order.</summary>
    internal void Serialize(PhotonStream stream)
    {
        foreach (Component c in ObservedComponents.ToList())
            if (c)
                Host.Send(c, "OnPhotonSerializeView", stream, new PhotonMessageInfo(owner));
    }
}

/// <summary>The handler object PUN adds to the scene: it delivers the callbacks and sends the local views' state.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Dispatch();
    }

    void LateUpdate()
    {
        PhotonNetwork.SendLocalViews();
    }
}

public static class PhotonNetwork
{
    static readonly List<(int frame, Action action)> incoming = new List<(int, Action)>();
    static PhotonHandler handler;
    static bool onMaster;
    internal static readonly List<Room> rooms = new List<Room>();
    internal static readonly Dictionary<int, object[]> sent = new Dictionary<int, object[]>();
    internal static int lastActor = 1, lastView = 1000;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, 1, "");
    public static bool connected { get; private set; }
    public static Room room { get; private set; }
    public static IPunPrefabPool PrefabPool { get; set; }

    public static bool inRoom
    {
        get { return room != null; }
    }

    internal static void Reset()
    {
        incoming.Clear();
        rooms.Clear();
        sent.Clear();
        handler = null;
        connected = onMaster = false;
        room = null;
        lastActor = 1;
        lastView = 1000;
        player = new PhotonPlayer(true, 1, "");
    }

    internal static void Merge(ExitGames.Client.Photon.Hashtable target, ExitGames.Client.Photon.Hashtable changes)
    {
        foreach (KeyValuePair<object, object> kv in changes)
        {
            if (kv.Value == null)
                target.Remove(kv.Key);
            else
                target[kv.Key] = kv.Value;
        }
    }

    /// <summary>Queues work for the handler's next frame.</summary>
    internal static void Later(Action action)
    {
        if (!handler)
            handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
        incoming.Add((Time.frameCount, action));
    }

    internal static void Callback(string name, params object[] args)
    {
        Later(() =>
        {
            // Only PunBehaviour components get callbacks here; PUN sends them by name to every
            // MonoBehaviour that declares one.
            foreach (Photon.PunBehaviour b in Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Photon.PunBehaviour>().ToList())
                Host.Send(b, name, args);
        });
    }

    internal static void Dispatch()
    {
        List<(int frame, Action action)> due = incoming.Where(e => e.frame < Time.frameCount).ToList();
        incoming.RemoveAll(due.Contains);
        foreach ((int frame, Action action) in due)
            action();
    }

    internal static IEnumerable<PhotonView> Views()
    {
        return Host.AllObjects().SelectMany(g => g.components).OfType<PhotonView>();
    }

    internal static void SendLocalViews()
    {
        if (!inRoom)
            return;
        // This sends on every frame's LateUpdate; PUN serializes views at
        // PhotonNetwork.sendRateOnSerialize, ten times a second by default.
        foreach (PhotonView view in Views().Where(v => v.isActiveAndEnabled && v.isMine).ToList())
        {
            PhotonStream stream = new PhotonStream(true, null);
            view.Serialize(stream);
            sent[view.viewID] = stream.ToArray();
        }
    }

    static bool Refuse(string operation)
    {
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster.");
        return false;
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected)
            return Refuse("ConnectUsingSettings");
        connected = true;
        Later(() =>
        {
            onMaster = true;
            Callback("OnConnectedToMaster");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (inRoom)
            LeaveRoomNow();
        connected = onMaster = false;
        Callback("OnDisconnectedFromPhoton");
    }

    internal static void Fail(DisconnectCause cause)
    {
        if (inRoom)
            LeaveRoomNow();
        connected = onMaster = false;
        Callback("OnConnectionFail", cause);
        Callback("OnDisconnectedFromPhoton");
    }

    /// <summary>Joins an open room of the lobby whose listed properties and size match; none calls OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers,
        MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
    {
        if (!onMaster || inRoom)
            return Refuse("JoinRandomRoom");
        Room match = rooms.FirstOrDefault(r => r.open && r.lobby.Name == typedLobby.Name && r.lobby.Type == typedLobby.Type
            && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers) && (r.maxPlayers == 0 || r.playerCount < r.maxPlayers)
            && (expectedCustomRoomProperties ?? new ExitGames.Client.Photon.Hashtable()).All(kv =>
                r.propertiesListedInLobby.Contains(kv.Key) && Equals(r.customProperties[kv.Key], kv.Value)));
        if (match == null)
            Callback("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
        else
            Enter(match);
        return true;
    }

    /// <summary>Creates and joins a room; a null name gets a unique one, a taken name calls OnPhotonCreateRoomFailed.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!onMaster || inRoom)
            return Refuse("CreateRoom");
        if (rooms.Any(r => r.name == roomName))
            Callback("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
        else
            Enter(PhotonCloud.NewRoom(roomName, roomOptions, typedLobby));
        return true;
    }

    static void Enter(Room target)
    {
        onMaster = false;
        target.players.Add(player);
        room = target;
        Callback("OnJoinedRoom");
    }

    public static bool LeaveRoom()
    {
        if (!inRoom)
            return Refuse("LeaveRoom");
        LeaveRoomNow();
        Later(() =>
        {
            onMaster = connected;
            if (connected)
                Callback("OnConnectedToMaster");
        });
        return true;
    }

    static void LeaveRoomNow()
    {
        room.players.Remove(player);
        if (room.playerCount == 0)
            rooms.Remove(room);
        room = null;
        Callback("OnLeftRoom");
    }

    /// <summary>Makes the prefab through PrefabPool (or Resources) as the local player's networked object.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // There is no room check and group is ignored. PUN refuses outside a room with an error
        // and null, and sets group on the new view.
        return Spawn(player, prefabName, position, rotation, ++lastView);
    }

    internal static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, int viewID)
    {
        GameObject go = PrefabPool != null ? PrefabPool.Instantiate(prefabName, position, rotation)
            : UnityEngine.Object.Instantiate((GameObject)Resources.Load(prefabName));
        go.transform.position = position;
        go.transform.rotation = rotation;
        PhotonView view = go.GetComponent<PhotonView>();
        view.viewID = viewID;
        view.ownerPlayer = owner;
        foreach (Component c in go.GetComponents<Component>())
            Host.Send(c, "OnPhotonInstantiate", new PhotonMessageInfo(owner));
        return go;
    }
}

/// <summary>
/// The in-process cloud: the rooms, and the host's part acting as other players (make rooms,
/// join and leave the local player's room, make networked objects, send their views' state,
/// drop the connection).
/// </summary>
public static class PhotonCloud
{
    public static PhotonPlayer NewPlayer(string name)
    {
        return new PhotonPlayer(false, ++PhotonNetwork.lastActor, name);
    }

    internal static Room NewRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        Room room = new Room
        {
            name = roomName ?? Guid.NewGuid().ToString(),
            maxPlayers = options.maxPlayers,
            lobby = lobby ?? new TypedLobby(),
            propertiesListedInLobby = options.customRoomPropertiesForLobby ?? new string[0]
        };
        PhotonNetwork.Merge(room.customProperties, options.customRoomProperties ?? new ExitGames.Client.Photon.Hashtable());
        PhotonNetwork.rooms.Add(room);
        return room;
    }

    /// <summary>Another player makes a room and stays in it.</summary>
    public static Room CreateRoom(PhotonPlayer creator, string roomName, RoomOptions options, TypedLobby lobby)
    {
        Room room = NewRoom(roomName, options, lobby);
        room.players.Add(creator);
        return room;
    }

    public static void Join(PhotonPlayer other, Room room)
    {
        room.players.Add(other);
        if (room == PhotonNetwork.room)
            PhotonNetwork.Callback("OnPhotonPlayerConnected", other);
    }

    public static void Leave(PhotonPlayer other, Room room)
    {
        room.players.Remove(other);
        if (room == PhotonNetwork.room)
            PhotonNetwork.Callback("OnPhotonPlayerDisconnected", other);
    }

    public static void DropConnection(DisconnectCause cause)
    {
        PhotonNetwork.Fail(cause);
    }

    /// <summary>Another player makes a networked object; it reaches this scene on a later frame. Returns its view's id.</summary>
    public static int Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        int viewID = ++PhotonNetwork.lastView;
        PhotonNetwork.Later(() => PhotonNetwork.Spawn(owner, prefabName, position, rotation, viewID));
        return viewID;
    }

    /// <summary>Another player's view state; this scene's view reads it on a later frame.</summary>
    public static void SendState(int viewID, params object[] values)
    {
        PhotonNetwork.Later(() => PhotonView.Find(viewID).Serialize(new PhotonStream(false, values)));
    }

    /// <summary>What the local player's view last sent.</summary>
    public static object[] Sent(int viewID)
    {
        return PhotonNetwork.sent.TryGetValue(viewID, out object[] values) ? values : null;
    }
}
