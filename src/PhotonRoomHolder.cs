/*
 * Wraps a PUN Room to read its type and map from custom properties, and to write staged values
 * back with Save. With seeds the staged fields from the current properties. The getters always
 * read the room itself.
 */
using UnityEngine;

public class PhotonRoomHolder
{
    public Room PhotonRoom { get; internal set; }

    public static PhotonRoomHolder With(Room room)
    {
        PhotonRoomHolder roomHolder = new PhotonRoomHolder();
        roomHolder.PhotonRoom = room;
        roomHolder.type = roomHolder.Type;
        roomHolder.map = roomHolder.Map;
        return roomHolder;
    }

    RoomType type;

    string map;

    public RoomType Type 
    {
        get
        {
            // Expects an int under the type key and casts it to RoomType. A missing key gives
            // RoomType value 0.
            return (RoomType)(PhotonRoom.customProperties.ContainsKey(PhotonMatchmaker.ROOM_TYPE_PROPERTY) ?
                              (int)PhotonRoom.customProperties[PhotonMatchmaker.ROOM_TYPE_PROPERTY] : 0);
        }

        set
        {
            this.type = value;
        }
    }

    public string Map 
    { 
        get
        {
            return PhotonRoom.customProperties.ContainsKey(PhotonMatchmaker.ROOM_MAP_PROPERTY) ?
                   (string)PhotonRoom.customProperties[PhotonMatchmaker.ROOM_MAP_PROPERTY] : PhotonMatchmaker.MAP_PROPERTY_UNDEFINED;
        }

        set
        {
            this.map = value;
        }
    }

    public PhotonRoomHolder Save()
    {
        // Sends the staged type and map, not what the getters currently return.
        PhotonRoom.SetCustomProperties(PhotonMatchmaker.GenerateRoomProperties(type, map));
        return this;
    }

    public bool Full
    {
        get
        {
            // Compares the room's maxPlayers with its player count. A room created with no limit
            // (0) never counts as full while anyone is in it. A holder with no room is never full.
            return PhotonRoom == null ? false : PhotonRoom.maxPlayers == PhotonRoom.playerCount;
        }
    }

    public override string ToString()
    {
        return string.Format("PhotonRoom={0}, Type={1}, Map={2}", PhotonRoom, Type, Map);
    } 
}
