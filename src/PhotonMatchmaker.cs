/*
 * Shared matchmaking vocabulary: the custom property keys for players and rooms, the free-ride
 * defaults, and helpers that build room properties, room options and the lobby. Room and Player
 * wrap the current PUN room and local player in holder objects, or give null when there is none.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using Random = UnityEngine.Random;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonMatchmaker 
{

    //Player Properties
    internal const string PLAYER_CAR_PROPERTY = "player_car";
    /// <summary>
    /// The tuning key is a prefix. PhotonPlayerHolder stores the state under tuning_state_part0,
    /// tuning_state_part1, and so on.
    /// </summary>
    internal const string PLAYER_CAR_COLOR_PROPERTY = "car_color";
    internal const string PLAYER_NICKNAME_PROPERTY = "nickname";
    internal const string PLAYER_CARNUMBER_PROPERTY = "car_number";
    internal const string PLAYER_TUNING_STATE_PROPERTY = "tuning_state"; 

    //Room Properties
    internal const string ROOM_TYPE_PROPERTY = "room_type";
    internal const string ROOM_MAP_PROPERTY = "room_map";

    //Constants
    internal const string MAP_PROPERTY_UNDEFINED = "map_undefined";
    /// <summary>
    /// Passed as maxPlayers. Zero is treated by Photon as no player limit when creating a room, and
    /// as any size when joining at random.
    /// </summary>
    internal const int MAX_PLAYERS_NO_LIMIT = 0;

    public static byte FREE_RIDE_PLAYERS_COUNT = 20;
    public static string FREE_RIDE_MAP = "0000.Free_Ride";

    public static Hashtable GenerateRoomProperties(RoomType roomType, string map)
    {
        Hashtable roomProperties = new Hashtable();
        roomProperties.Add(ROOM_TYPE_PROPERTY, roomType);
        roomProperties.Add(ROOM_MAP_PROPERTY, map);
        return roomProperties;
    }

    public static RoomOptions GenerateRoomOptions(RoomType type, string map, byte maxPlayers)
    {
        // Listing the type and map keys for the lobby lets JoinRandomRoom filter on them. The
        // properties are also set on the room itself.
        return new RoomOptions()
        {
            customRoomProperties = GenerateRoomProperties(type, map),
            customRoomPropertiesForLobby = new string[2] { ROOM_TYPE_PROPERTY, ROOM_MAP_PROPERTY },
            maxPlayers = maxPlayers
        };
    }

    public static TypedLobby Lobby
    {
        get
        {
            // A new TypedLobby is built on each access, always of the AsyncRandomLobby type.
            return new TypedLobby() { Type = LobbyType.AsyncRandomLobby };
        }
    }

    public static PhotonRoomHolder Room
    {
        get
        {
            return PhotonNetwork.inRoom ? PhotonRoomHolder.With(PhotonNetwork.room) : null;
        }
    }

    public static PhotonPlayerHolder Player 
    { 
        get
        {
            return PhotonNetwork.player != null ? PhotonPlayerHolder.With(PhotonNetwork.player) : null;
        }
    }

}
