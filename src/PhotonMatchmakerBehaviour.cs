/*
 * Base behaviour that drives matchmaking through PUN callbacks and reports progress through
 * OnMatchmakerEvent. JoinRace stores the requested type, map and size in temp fields. If already
 * in a room, it leaves first, and the return to the master server triggers OnConnectedToMaster,
 * which replays the request. Otherwise it tries a random room matching the type and map; if that
 * fails, CreateRace makes one with the same settings. Joining a room, or handling a random-join
 * failure, clears the temp fields.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class PhotonMatchmakerBehaviour : Photon.PunBehaviour
{
    RoomType tempRoomType;
    string tempRoomMap;
    byte tempMaxPlayers;

    /// <summary>
    /// Subclasses override this to react. arg is null for plain events, a DisconnectCause for
    /// CONNECTION_LOST, and a PhotonPlayer for player join or leave events.
    /// </summary>
    protected virtual void OnMatchmakerEvent<T>(MatchmakerEventType e, T arg)
    {
    }

    protected void OnMatchmakerEvent(MatchmakerEventType e)
    {
        OnMatchmakerEvent<object>(e, null);
    }

    protected void Connect(string version = "1.0")
    {
        PhotonNetwork.ConnectUsingSettings(version);
    }

    protected void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    protected virtual void JoinFreeRide(string mapId = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED)
    {
        // Free ride is a race join with the free-ride room size, currently 20 unless changed
        // elsewhere.
        JoinRace(RoomType.FREE_RIDE, mapId, PhotonMatchmaker.FREE_RIDE_PLAYERS_COUNT);
    }

    protected virtual void JoinRace(RoomType type, string mapId = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED,
        byte maxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT)
    {
        Debug.Log("Joining race " + type + " map " + mapId);
        tempRoomType = type;
        tempRoomMap = mapId;
        tempMaxPlayers = maxPlayers;
        // Leaving a room sends the client back to the master server. The stored request is then
        // resumed from OnConnectedToMaster.
        if(PhotonNetwork.inRoom)
        {
            OnMatchmakerEvent(MatchmakerEventType.SWITCH_ROOM_STARTED);
            PhotonNetwork.LeaveRoom();
        }
        else
        {
            PhotonNetwork.JoinRandomRoom(PhotonMatchmaker.GenerateRoomProperties(type, mapId), 
                maxPlayers, MatchmakingMode.RandomMatching, PhotonMatchmaker.Lobby, null);
        }
    }

    /// <summary>
    /// Also stores the request in the temp fields, though OnPhotonRandomJoinFailed clears them
    /// right after calling this.
    /// </summary>
    protected virtual void CreateRace(RoomType type, string mapId = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED,
        byte maxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT)
    {
        Debug.Log("Creating race " + type + " map " + mapId);
        tempRoomType = type;
        tempRoomMap = mapId;
        tempMaxPlayers = maxPlayers;
        PhotonNetwork.CreateRoom(null, PhotonMatchmaker.GenerateRoomOptions(type, mapId, maxPlayers), PhotonMatchmaker.Lobby);
    }

    #region PHOTON CALLBACKS
    public override void OnJoinedRoom()
    {
        Debug.Log("Room joined");
        // A successful join ends the pending request, so a later reconnect does not rejoin.
        tempRoomType = RoomType.UNDEFINED;
        tempRoomMap = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED;
        tempMaxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT;
        OnMatchmakerEvent(MatchmakerEventType.ROOM_JOINED);
    }

    public override void OnLeftRoom()
    {
        Debug.Log("Left room");
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Connected to master");
        OnMatchmakerEvent(MatchmakerEventType.CONNECTED);
        // With no pending request, such as after a plain Connect, this raises FAIL_TO_JOIN_ROOM
        // right after CONNECTED.
        if(tempRoomType != RoomType.UNDEFINED)
        {
            JoinRace(tempRoomType, tempRoomMap, tempMaxPlayers);
        }
        else
        {
            Debug.Log("Failed to join room. Empty temp state! Exit matchmaker.");
            tempRoomType = RoomType.UNDEFINED;
            tempRoomMap = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED;
            tempMaxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT;
            OnMatchmakerEvent(MatchmakerEventType.FAIL_TO_JOIN_ROOM);
        }
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);
        OnMatchmakerEvent(MatchmakerEventType.CONNECTION_LOST, cause);
        Debug.Log("Connection fail");
    }

    public override void OnDisconnectedFromPhoton()
    {
        base.OnDisconnectedFromPhoton();
        Debug.Log("Disconnected");
        OnMatchmakerEvent(MatchmakerEventType.DISCONNECTED);
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // The fallback when no matching room exists: create one with the same type, map and size.
        if(tempRoomType != RoomType.UNDEFINED)
        {
            Debug.Log("Failed to join room. " + tempRoomType + " map " + tempRoomMap);
            CreateRace(tempRoomType, tempRoomMap, tempMaxPlayers);
        }
        else
        {
            Debug.Log("Failed to join room. Empty temp state! Exit matchmaker.");
            OnMatchmakerEvent(MatchmakerEventType.FAIL_TO_JOIN_ROOM);
        }
        // Runs after CreateRace as well, so the request is cleared whether or not creation then
        // succeeds.
        tempRoomType = RoomType.UNDEFINED;
        tempRoomMap = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED;
        tempMaxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT;
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("Failed to create room. Exit matchmaker.");
        OnMatchmakerEvent(MatchmakerEventType.FAIL_TO_CREATE_ROOM);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("Player connected " + newPlayer.name);
        OnMatchmakerEvent(MatchmakerEventType.PLAYER_CONNECTED, newPlayer);
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("Player disconnected " + otherPlayer.name);
        OnMatchmakerEvent(MatchmakerEventType.PLAYER_DISCONNECTED, otherPlayer);
    }
    #endregion
}
