/*
 * Tests the Photon matchmaker against the simulated cloud. It covers joining or switching
 * free-ride rooms, the events raised for players, failures and lost connections, and the player
 * holder that stores car settings in custom properties. TestMatchmaker records each matchmaker
 * event as text and exposes the protected connect and free-ride calls. OthersFreeRide creates a
 * room owned by another player, so joins have something to find.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A matchmaking screen: records each event with its argument.</summary>
public class TestMatchmaker : PhotonMatchmakerBehaviour
{
    public readonly List<string> events = new List<string>();

    protected override void OnMatchmakerEvent<T>(MatchmakerEventType e, T arg)
    {
        // A null argument logs only the event name. Otherwise the argument's text is appended, for
        // example a player shows as #03 'Ann'.
        events.Add(arg == null ? e.ToString() : e + " " + arg);
    }

    public void Connect() { base.Connect(); }
    public void FreeRide(string map) { JoinFreeRide(map); }
}

public class MatchmakingTests : SceneTest
{
    readonly TestMatchmaker screen;

    public MatchmakingTests()
    {
        screen = new GameObject("Matchmaking").AddComponent<TestMatchmaker>();
    }

    static Room OthersFreeRide(string map)
    {
        // The room options come from the matchmaker's own generator, so these rooms carry the same
        // type and map properties a free-ride search looks for.
        return PhotonCloud.CreateRoom(PhotonCloud.NewPlayer("Bob"), null,
            PhotonMatchmaker.GenerateRoomOptions(RoomType.FREE_RIDE, map, PhotonMatchmaker.FREE_RIDE_PLAYERS_COUNT), PhotonMatchmaker.Lobby);
    }

    [Fact]
    public void FreeRideJoinsMatchingRoomAndSwitchesToANewOneOnAnotherMap()
    {
        // Two rooms on different maps exist, and only the one on the default free-ride map should
        // be joined.
        Room waiting = OthersFreeRide(PhotonMatchmaker.FREE_RIDE_MAP);
        OthersFreeRide("0001.City");
        screen.Connect();
        screen.FreeRide(PhotonMatchmaker.FREE_RIDE_MAP);
        Host.Run(4);

        Assert.Same(waiting, PhotonNetwork.room);
        Assert.Equal(new[] { "CONNECTED", "ROOM_JOINED" }, screen.events);

        screen.events.Clear();
        // Asking for a map no room has makes the matchmaker switch rooms. It reconnects and joins
        // a fresh room that holds only this player and is not full.
        screen.FreeRide("0002.Desert");
        Host.Run(6);

        Assert.Equal(new[] { "SWITCH_ROOM_STARTED", "CONNECTED", "ROOM_JOINED" }, screen.events);
        PhotonRoomHolder room = PhotonMatchmaker.Room;
        Assert.Equal(RoomType.FREE_RIDE, room.Type);
        Assert.Equal("0002.Desert", room.Map);
        Assert.Equal(1, room.PhotonRoom.playerCount);
        Assert.False(room.Full);
    }

    [Fact]
    public void MatchmakerHearsPlayersCreateFailureAndLostConnection()
    {
        Room taken = OthersFreeRide("0001.City");
        screen.Connect();
        screen.FreeRide("0001.City");
        Host.Run(4);
        PhotonPlayer ann = PhotonCloud.NewPlayer("Ann");
        // Ann joins and leaves the screen's room. The screen then leaves, tries to create a room
        // whose name is still taken, and finally loses the server to a timeout. The expected list
        // gives the event order for all of this.
        PhotonCloud.Join(ann, taken);
        PhotonCloud.Leave(ann, taken);
        PhotonNetwork.LeaveRoom();
        Host.Run(3);
        PhotonNetwork.CreateRoom(taken.name, new RoomOptions(), PhotonMatchmaker.Lobby);
        Host.Run(1);
        PhotonCloud.DropConnection(DisconnectCause.DisconnectByServerTimeout);
        Host.Run(1);

        Assert.Equal(new[] { "CONNECTED", "ROOM_JOINED", "PLAYER_CONNECTED #03 'Ann'", "PLAYER_DISCONNECTED #03 'Ann'",
            "CONNECTED", "FAIL_TO_JOIN_ROOM", "FAIL_TO_CREATE_ROOM", "CONNECTION_LOST DisconnectByServerTimeout", "DISCONNECTED" }, screen.events);
    }

    [Fact]
    public void PlayerHolderPublishesEveryStagedValueAndJoinsTheTuningStateBack()
    {
        // The value is 511 characters: 255 of a, 255 of b and one c. It is stored in 255-character
        // parts, so part2 holds just the c and there is no part3.
        string tuning = new string('a', 255) + new string('b', 255) + "c";
        PhotonPlayerHolder holder = PhotonMatchmaker.Player;
        holder.Car = "muscle";
        holder.CarColor = 3;
        holder.Nickname = "Zed";
        holder.CarNumber = "77";
        holder.TuningState = tuning;
        holder.Save();

        PhotonPlayerHolder read = PhotonMatchmaker.Player;
        Assert.Equal("muscle", read.Car);
        Assert.Equal(3, read.CarColor);
        Assert.Equal("Zed", read.Nickname);
        Assert.Equal("77", read.CarNumber);
        Assert.Equal(tuning, read.TuningState);
        Assert.Equal("c", PhotonNetwork.player.customProperties["tuning_state_part2"]);
        Assert.Null(PhotonNetwork.player.customProperties["tuning_state_part3"]);

        // A shorter value saved later must read back on its own, without the older extra parts
        // joined onto it.
        holder.TuningState = "d";
        holder.Save();
        Assert.Equal("d", PhotonMatchmaker.Player.TuningState);
    }
}
