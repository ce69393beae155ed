/// <summary>
/// Notifications PhotonMatchmakerBehaviour raises for its subclasses.
/// </summary>
public enum MatchmakerEventType
{
    CONNECTED,
    DISCONNECTED,
    CONNECTION_LOST,
    ROOM_JOINED,
    SWITCH_ROOM_STARTED,
    FAIL_TO_JOIN_ROOM,
    FAIL_TO_CREATE_ROOM,
    PLAYER_CONNECTED,
    PLAYER_DISCONNECTED
}
