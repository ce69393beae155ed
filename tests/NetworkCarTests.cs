/*
 * Tests the networked car prefab in three roles: offline, a remote copy owned by another player,
 * and the local player's own car. Tests that need a room join one Dan made through the simulated
 * cloud, with CarPool as the prefab pool. They then spawn cars or scene views and feed streamed
 * state through PhotonCloud. Assertions cover naming, physics, layer, paint from the owner's
 * tuning, nameplate, disabled driving parts, child visibility, smoothing toward streamed positions
 * and what the local car sends.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkCarTests : SceneTest
{
    readonly CarPool pool;
    readonly PhotonPlayer dan;

    public NetworkCarTests()
    {
        pool = new CarPool();
        dan = PhotonCloud.NewPlayer("Dan");
    }

    /// <summary>In a room that Dan made, so Dan is its master client.</summary>
    void JoinDansRoom()
    {
        // The pool is set before connecting, so cars spawned over the network are built by
        // CarPool.
        PhotonNetwork.PrefabPool = pool;
        PhotonNetwork.ConnectUsingSettings("1.0");
        Host.Run(2);
        PhotonCloud.CreateRoom(dan, "Dan's", new RoomOptions(), null);
        // A random join in fill-room mode lands in Dan's room, the only one that exists.
        PhotonNetwork.JoinRandomRoom(null, 0, MatchmakingMode.FillRoom, new TypedLobby(), null);
        Host.Run(2);
    }

    static bool Shown(GameObject car, string child)
    {
        return car.transform.Find(child).gameObject.activeSelf;
    }

    [Fact]
    public void OfflineCarKeepsItsViewOffAndLightsUp()
    {
        // Built without a room, the car keeps its PhotonView disabled while the audio and light
        // network helpers are still present.
        GameObject car = pool.Instantiate(CarPool.CAR, Vector3.zero, Quaternion.identity);

        Assert.False(car.GetComponent<PhotonView>().enabled);
        Assert.NotNull(car.GetComponentInChildren<NetworkAudioSource>());
        Assert.True(car.GetComponentInChildren<RCC_Light>().enabled);
        Assert.NotNull(car.GetComponentInChildren<NetworkLight>());
    }

    [Fact]
    public void RemoteCarTakesOwnersLookAndFollowsStreamedState()
    {
        JoinDansRoom();
        Transform cam = new GameObject("Camera").AddComponent<RCC_Camera>().transform;
        cam.position = new Vector3(0, 3, -10);
        // Dan's nickname and tuning are saved before his car spawns, and the remote copy is
        // expected to show both.
        PhotonPlayerHolder owner = PhotonPlayerHolder.With(dan);
        owner.Nickname = "Dan";
        owner.TuningState = "#FF3300";
        owner.Save();
        int viewID = PhotonCloud.Instantiate(dan, CarPool.CAR, new Vector3(10, 0, 0), Quaternion.identity);
        // The state holds position, velocity and two flags. Here the flags turn on the engine
        // sound and the lights; the later false, false state turns both off.
        PhotonCloud.SendState(viewID, CarPool.State(new Vector3(10, 0, 0), Vector3.zero, true, true));
        Host.Run(2);
        GameObject car = PhotonView.Find(viewID).gameObject;

        Assert.Equal("Car(Clone)_Dan", car.name);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(CarPool.REMOTE_BODY_LAYER, car.transform.Find("Body").gameObject.layer);
        Assert.Equal(new Color(1, 0.2f, 0), car.GetComponentInChildren<MeshRenderer>().material.color);
        // The owner's tuning paints this car but must not be written to the local PlayerPrefs.
        Assert.False(PlayerPrefs.HasKey("tuning_state"));
        Assert.Equal("Dan", car.GetComponentInChildren<Text>().text);
        Transform billboard = car.GetComponentInChildren<BillboardObject>().transform;
        Assert.Equal(Quaternion.LookRotation(cam.position - billboard.position), billboard.rotation);
        Assert.False(car.GetComponent<Gasoline>().enabled || car.GetComponent<EVP.Dashboard>().enabled
            || car.GetComponent<RCC_CarControllerV3>().enabled || car.GetComponentInChildren<RCC_WheelCollider>().enabled);
        Assert.True(!Shown(car, "Cockpit") && Shown(car, "RemoteMarker") && Shown(car, "Plate"));
        Assert.True(car.GetComponentInChildren<AudioSource>().isPlaying);
        Assert.True(car.GetComponentInChildren<RCC_Light>().targetGameObject.activeSelf);
        Assert.Equal(new Vector3(-1, 0, 1.5f), car.GetComponent<RCC_CarControllerV3>().FrontLeftWheelTransform.localPosition);

        // The new target is one unit ahead, with speed 30. Two frames later the car is only
        // partway there, and after 40 more frames it has moved past the target along its velocity.
        PhotonCloud.SendState(viewID, CarPool.State(new Vector3(11, 0, 0), new Vector3(30, 0, 0), false, false));
        Host.Run(2);
        Assert.InRange(car.transform.position.x, 10.01f, 10.99f);
        Host.Run(40);
        Assert.True(car.transform.position.x > 11.1f);
        Assert.False(car.GetComponentInChildren<AudioSource>().isPlaying);
        Assert.False(car.GetComponentInChildren<RCC_Light>().targetGameObject.activeSelf);

        // A far jump is expected to land exactly on the new position within two frames instead of
        // easing toward it.
        PhotonCloud.SendState(viewID, CarPool.State(new Vector3(40, 0, 0), Vector3.zero, false, false));
        Host.Run(2);
        Assert.Equal(new Vector3(40, 0, 0), car.transform.position);

        // Disabling the profile holder also hides the billboard nameplate.
        car.GetComponentInChildren<ProfileHolder>().enabled = false;
        Assert.False(billboard.gameObject.activeSelf);
    }

    [Fact]
    public void LocalCarShowsOwnerPartsAndStreamsItsState()
    {
        JoinDansRoom();
        // This car is instantiated by the local client, so it is owned here and keeps its physics
        // and driving parts active.
        GameObject car = PhotonNetwork.Instantiate(CarPool.CAR, new Vector3(3, 0, 0), Quaternion.identity, 0);
        car.GetComponentInChildren<AudioSource>().Play();
        Host.Run(1);

        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
        Assert.True(car.GetComponent<Gasoline>().enabled && car.GetComponentInChildren<RCC_WheelCollider>().enabled);
        Assert.True(Shown(car, "Cockpit") && !Shown(car, "RemoteMarker") && Shown(car, "Plate"));
        object[] sent = PhotonCloud.Sent(car.GetComponent<PhotonView>().viewID);
        Assert.Equal(new Vector3(3, 0, 0), sent[0]);
        // Slot 0 of the sent state is the position. From slot 11 on, the expected values are true,
        // 1, 1 and false.
        Assert.Equal(new object[] { true, 1f, 1f, false }, sent[11..]);
    }

    [Fact]
    public void SceneViewsTakeRotationAndPositionFromTheirOwner()
    {
        JoinDansRoom();
        // Scene views with fixed IDs 1 and 2. Dan, as master, streams the sun's rotation as euler
        // angles and the ferry's position followed by its rotation.
        PhotonView sun = Program.Scene<NetworkSun>("Sun", 1), ferry = Program.Scene<NetworkTransform>("Ferry", 2);

        PhotonCloud.SendState(sun.viewID, new Vector3(50, 30, 0));
        PhotonCloud.SendState(ferry.viewID, new Vector3(0, 0, 100), new Vector3(0, 90, 0));
        Host.Run(1);

        Assert.Equal(new Vector3(50, 30, 0), sun.transform.eulerAngles);
        Assert.Equal(new Vector3(0, 0, 100), ferry.transform.position);
        Assert.Equal(Quaternion.Euler(0, 90, 0), ferry.transform.rotation);
    }
}
