/// <summary>
/// Kind of room stored in the room properties. UNDEFINED (0) means no pending request, or a room
/// without a type.
/// </summary>
public enum RoomType
{
    UNDEFINED = 0,
    FREE_RIDE
}
