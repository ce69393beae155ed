/*
 * Runs the example end to end and prints each result to the console. Main resets the host, seeds
 * Random, prints the build info, and watches a broken lamp for 600 frames. It then runs the
 * sections in a fixed order. Matchmaking must come before NetworkScene, because NetworkScene joins
 * another player into the room that PhotonNetwork.room holds after matchmaking. Each section
 * builds its objects, steps the host by frames or seconds, and reads state back. The helper
 * components at the end exist only to print what the engine calls on them.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the host's part. It builds the scene in code, as the editor's scene would hold
/// it, plays a bounded number of frames with scripted input, and prints what happens.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Runs before any scene object is made.
        Host.Reset();
        // With a fixed seed, anything drawing from UnityEngine.Random behaves the same on every
        // run.
        UnityEngine.Random.InitState(7);

        Console.WriteLine("== Build info and settings");
        BuildBehaviour build = new GameObject("Build").AddComponent<BuildBehaviour>();
        Console.WriteLine("Build: " + Build.BundleName + " " + Build.Version + " (" + Build.Code + ")");
        MultiplayerSettings settings = MultiplayerSettings.Instance;
        Console.WriteLine("MultiplayerSettings: version " + settings.version + ", maxPlayersInRoom " + settings.maxPlayersInRoom);

        Console.WriteLine("== Broken lamp");
        GameObject lamp = new GameObject("BrokenLamp");
        GameObject bulb = new GameObject("Bulb");
        bulb.transform.SetParent(lamp.transform);
        lamp.AddComponent<BrokenLamp>();
        // lit starts true, so the first frame the bulb is inactive prints "off", and only later
        // changes print after that.
        bool lit = true;
        for (int frame = 0; frame < 600; frame++)
        {
            Host.Run(1);
            if (bulb.activeSelf != lit)
            {
                lit = bulb.activeSelf;
                Console.WriteLine(string.Format("  {0:F2}s bulb {1}", Time.time, lit ? "on" : "off"));
            }
        }

        // The order matters: NetworkScene uses the room Matchmaking leaves the player in.
        Effects();
        Share();
        Matchmaking();
        GarageScene();
        NetworkScene();
    }

    static void NetworkScene()
    {
        Console.WriteLine("== Network cars");
        // The pool is set before any PhotonNetwork.Instantiate, so both cars come from CarPool.
        PhotonNetwork.PrefabPool = new CarPool();
        new GameObject("RCC Camera").AddComponent<RCC_Camera>().transform.position = new Vector3(0, 3, -10);
        // Two scene views with fixed ids 1 and 2; their ids are used later to send them states.
        PhotonView sun = Scene<NetworkSun>("Sun", 1), ferry = Scene<NetworkTransform>("Ferry", 2);
        GameObject mine = PhotonNetwork.Instantiate(CarPool.CAR, Vector3.zero, Quaternion.identity, 0);
        PrintCar(mine);
        PhotonPlayer dan = PhotonCloud.NewPlayer("Dan");
        // Dan's nickname and tuning are saved before he joins and spawns, so his car is created
        // with them already set.
        PhotonPlayerHolder danHolder = PhotonPlayerHolder.With(dan);
        danHolder.Nickname = "Dan";
        danHolder.TuningState = "#FF3300";
        danHolder.Save();
        PhotonCloud.Join(dan, PhotonNetwork.room);
        // The returned int is the view id, used with PhotonView.Find and SendState.
        int danCar = PhotonCloud.Instantiate(dan, CarPool.CAR, new Vector3(10, 0, 0), Quaternion.identity);
        Host.Run(2);
        Console.WriteLine("my car sent " + PhotonCloud.Sent(mine.GetComponent<PhotonView>().viewID).Length + " values: position " + mine.transform.position);
        GameObject remote = PhotonView.Find(danCar).gameObject;
        PrintCar(remote);
        // The tuning-saved check reads PlayerPrefs "tuning_state". The facing test needs a dot
        // product above 0.99, meaning the billboard's forward axis is within about 8.1° (acos
        // 0.99) of the direction to the camera.
        Console.WriteLine(string.Format("  body layer {0}, colour {1}, tuning saved {2}, tag \"{3}\" facing the camera {4}",
            remote.GetComponentInChildren<CarColorChanger>().gameObject.layer, remote.GetComponentInChildren<MeshRenderer>().material.color,
            PlayerPrefs.HasKey("tuning_state"), remote.GetComponentInChildren<UnityEngine.UI.Text>().text,
            Vector3.Dot(remote.GetComponentInChildren<BillboardObject>().transform.forward, (new Vector3(0, 3, -10) - remote.transform.position).normalized) > 0.99f));
        // i = 0 to 3 sends x = 11, 12, 13, 14, and i = 4 jumps to x = 40. The engine is on from i
        // = 1 and the light from i = 2, so each printed frame shows one change.
        for (int i = 0; i < 5; i++)
        {
            PhotonCloud.SendState(danCar, CarPool.State(new Vector3(i < 4 ? 11 + i : 40, 0, 0), new Vector3(5, 0, 0), i > 0, i > 1));
            Host.Run(1);
            Console.WriteLine(string.Format("  {0:F2}s remote car at {1}, headlight {2}, engine playing {3}", Time.time, remote.transform.position,
                remote.GetComponentInChildren<RCC_Light>().targetGameObject.activeSelf, remote.GetComponentInChildren<AudioSource>().isPlaying));
        }
        // Disabling the tag may hide its billboard, so the lookup passes true to include inactive
        // objects.
        remote.GetComponentInChildren<ProfileHolder>().enabled = false;
        Console.WriteLine("name tag disabled: billboard shown " + remote.GetComponentInChildren<BillboardObject>(true).gameObject.activeSelf);
        // The sun takes one Vector3; the ferry takes a position and then Euler angles.
        PhotonCloud.SendState(sun.viewID, new Vector3(50, 30, 0));
        PhotonCloud.SendState(ferry.viewID, new Vector3(0, 0, 100), new Vector3(0, 90, 0));
        Host.Run(1);
        Console.WriteLine("sun from the master client: " + sun.transform.eulerAngles + ", ferry: " + ferry.transform.position + " " + ferry.transform.eulerAngles);
    }

    /// <summary>A police car whose siren starts enabled or not, as set in the inspector.</summary>
    public static Blinker PoliceCar(bool sirenEnabled)
    {
        // The object stays inactive while the siren is configured. With enabled false, activating
        // it wakes the Blinker without calling OnEnable.
        GameObject police = new GameObject("PoliceCar");
        police.SetActive(false);
        police.AddComponent<MeshRenderer>();
        Blinker siren = police.AddComponent<Blinker>();
        siren.light = new GameObject("Beacon").AddComponent<Light>();
        siren.blinkOn = new Material("BeaconOn");
        siren.blinkOff = new Material("BeaconOff");
        siren.sirenClip = new AudioClip("siren");
        siren.interval = 0.25f;
        siren.lightIntensity = 2f;
        siren.enabled = sirenEnabled;
        police.SetActive(true);
        return siren;
    }

    static void PrintCar(GameObject car)
    {
        // Finds the children by the names CarPool gave them; a missing name would throw here.
        Console.WriteLine(string.Format("car {0}: kinematic {1}, controller {2}, gasoline {3}, dashboard {4}, wheel colliders {5}, headlight {6}, cockpit {7}, remote marker {8}, plate {9}",
            car.name, car.GetComponent<Rigidbody>().isKinematic, car.GetComponent<RCC_CarControllerV3>().enabled, car.GetComponent<Gasoline>().enabled,
            car.GetComponent<EVP.Dashboard>().enabled, car.GetComponentInChildren<RCC_WheelCollider>().enabled, car.GetComponentInChildren<RCC_Light>().enabled,
            car.transform.Find("Cockpit").gameObject.activeSelf, car.transform.Find("RemoteMarker").gameObject.activeSelf, car.transform.Find("Plate").gameObject.activeSelf));
    }

    /// <summary>A scene object whose PhotonView observes the given component.</summary>
    public static PhotonView Scene<T>(string name, int viewID) where T : Component
    {
        GameObject go = new GameObject(name);
        PhotonView view = go.AddComponent<PhotonView>();
        // The view id is set before the component is added as observed.
        view.viewID = viewID;
        view.ObservedComponents.Add(go.AddComponent<T>());
        return view;
    }

    static void GarageScene()
    {
        Console.WriteLine("== Garage");
        Garage g = Garage.Build();
        Host.Run(2);
        // (0,1,-1) is beside the car, while the player starts at z -20.
        g.WalkTo(new Vector3(0, 1, -1));
        PrintButtons(g);
        g.canvas.SetInteractiveUIVisible(true);
        // Waits 0.6 s, then reads the canvas alpha and the door button's alpha.
        Host.RunSeconds(0.6f);
        Console.WriteLine("buttons faded in: canvas alpha " + g.canvas.interactiveUIAlpha + ", door image alpha " + g.ButtonOf("door").GetComponent<UnityEngine.UI.Image>().color.a);
        // The door is clicked twice with the boot between. The hood's button, tied to the door, is
        // printed after each door click.
        foreach (string part in new[] { "door", "boot", "door" })
        {
            g.ButtonOf(part).Click();
            Host.Run(2);
            Console.WriteLine("clicked " + part + ": its button interactable " + g.ButtonOf(part).interactable);
            // 0.6 s is longer than the 0.5 s time every part gets in Garage.Part.
            Host.RunSeconds(0.6f);
            Console.WriteLine(string.Format("  door at {0}, boot at {1}", g.door.transform.localEulerAngles, g.boot.transform.localPosition));
            PrintButtons(g);
        }
        g.canvas.HighlightInteractiveElements();
        // The waits add up to 1, 7.5 and 9 s after the highlight starts, and Time.time is printed
        // after each one.
        foreach (float wait in new[] { 1f, 6.5f, 1.5f })
        {
            Host.RunSeconds(wait);
            Console.WriteLine(string.Format("  highlight at {0:F1}s: alpha {1}", Time.time, g.canvas.interactiveUIAlpha));
        }
        // Walks back to the player's start and counts the container's remaining children.
        g.WalkTo(new Vector3(0, 1, -20));
        Host.Run(1);
        Console.WriteLine("walked away: buttons left " + g.canvas.container.childCount);
    }

    static void PrintButtons(Garage g)
    {
        // Enumerating a Transform yields its direct children, which here are the shown buttons.
        foreach (Transform shown in g.canvas.container)
        {
            UnityEngine.UI.Button b = shown.GetComponent<UnityEngine.UI.Button>();
            Console.WriteLine(string.Format("  button {0} at {1}, shown {2}, interactable {3}",
                shown.GetComponent<UnityEngine.UI.Image>().sprite.name, shown.position, shown.gameObject.activeSelf, b.interactable));
        }
    }

    static void Matchmaking()
    {
        Console.WriteLine("== Matchmaking");
        MatchmakingScreen screen = new GameObject("MatchmakingScreen").AddComponent<MatchmakingScreen>();
        screen.Play();
        Host.Run(4);
        PhotonPlayerHolder me = PhotonMatchmaker.Player;
        me.Car = "muscle";
        me.CarColor = 2;
        me.Nickname = "Ann";
        me.CarNumber = "42";
        // "#3366FF" plus 300 spaces is 307 characters. The printout counts the "tuning_state_part"
        // keys to show how Save stored it.
        me.TuningState = "#3366FF" + new string(' ', 300);
        me.Save();
        // Read again after Save, so the values printed are the ones the matchmaker gives back.
        me = PhotonMatchmaker.Player;
        Console.WriteLine(string.Format("Player: car {0}, colour {1}, nickname {2}, number {3}, tuning state {4} characters in {5} parts",
            me.Car, me.CarColor, me.Nickname, me.CarNumber, me.TuningState.Length, PhotonNetwork.player.customProperties.Keys.Count(k => k.ToString().StartsWith("tuning_state_part"))));
        PrintRoom();
        PhotonPlayer bob = PhotonCloud.NewPlayer("Bob");
        PhotonCloud.Join(bob, PhotonNetwork.room);
        // Bob joins and leaves; the next frame lets both events reach the screen.
        PhotonCloud.Leave(bob, PhotonNetwork.room);
        Host.Run(1);
        Room city = PhotonCloud.CreateRoom(PhotonCloud.NewPlayer("Cid"), null,
            PhotonMatchmaker.GenerateRoomOptions(RoomType.FREE_RIDE, "0001.City", PhotonMatchmaker.FREE_RIDE_PLAYERS_COUNT), PhotonMatchmaker.Lobby);
        screen.FreeRide("0001.City");
        Host.Run(6);
        Console.WriteLine("joined the waiting room: " + (PhotonNetwork.room == city));
        PrintRoom();
    }

    static void PrintRoom()
    {
        PhotonRoomHolder room = PhotonMatchmaker.Room;
        Console.WriteLine(string.Format("Room: type {0}, map {1}, players {2}, full {3}", room.Type, room.Map, room.PhotonRoom.playerCount, room.Full));
    }

    static void Share()
    {
        Console.WriteLine("== Share");
        string screenshot = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");
        // The old screenshot is deleted first, so the check below shows only what this run wrote.
        System.IO.File.Delete(screenshot);
        // Only "[activity]" log lines react. The Android stub's startActivity logs one, and at
        // that moment the handler reports whether the screenshot file exists.
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (text.StartsWith("[activity]"))
                Console.WriteLine("screenshot existed when the activity started: " + System.IO.File.Exists(screenshot));
        };
        GameObject shareButton = new GameObject("ShareButton", typeof(RectTransform));
        NativeShare share = shareButton.AddComponent<NativeShare>();
        UnityEngine.UI.Button button = shareButton.AddComponent<UnityEngine.UI.Button>();
        button.onClick.AddListener(share.Share);
        button.Click();
        // This print comes before the frame runs, so the output order shows whether the activity
        // starts on the click or later in the frame.
        Console.WriteLine("share clicked; the frame ends");
        Host.Run(1);
    }

    static void Effects()
    {
        Console.WriteLine("== Siren");
        // The siren is built disabled. The SetActive on the next line is Blinker's own method, not
        // the GameObject's.
        Blinker siren = PoliceCar(false);
        GameObject police = siren.gameObject;
        siren.SetActive(true);
        Console.WriteLine("SetActive(true): siren playing " + police.GetComponent<AudioSource>().isPlaying);
        for (int i = 0; i < 3; i++)
        {
            // Steps of 0.26 s are just over the 0.25 s interval, so each step crosses a blink.
            Host.RunSeconds(0.26f);
            Console.WriteLine(string.Format("  {0:F2}s material {1}, light {2}", Time.time, police.GetComponent<Renderer>().material.name, siren.light.intensity));
        }
        for (int i = 0; i < 2; i++)
        {
            siren.OnOff();
            Console.WriteLine("OnOff: siren playing " + police.GetComponent<AudioSource>().isPlaying);
        }

        Console.WriteLine("== Mirrored camera");
        GameObject mirror = new GameObject("MirrorCamera");
        mirror.AddComponent<CameraInverter>();
        mirror.AddComponent<CullingWatch>();
        Camera mirrorCamera = mirror.GetComponent<Camera>();
        // Entry [0,0] is the projection's horizontal scale; it is printed before and after one
        // frame.
        Console.WriteLine("projection x scale before: " + mirrorCamera.projectionMatrix[0, 0].ToString("F3"));
        Host.Run(1);
        Console.WriteLine("projection x scale after: " + mirrorCamera.projectionMatrix[0, 0].ToString("F3") + ", culling inverted after render " + GL.invertCulling);
        mirror.SetActive(false);

        Console.WriteLine("== Car colour");
        Material paint = new Material("CarPaint");
        CarColorChanger[] bodies = new CarColorChanger[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject body = new GameObject("Body" + i);
            // The body stays inactive until its renderer holds the shared paint, so the changer
            // wakes with it.
            body.SetActive(false);
            bodies[i] = body.AddComponent<CarColorChanger>();
            body.GetComponent<MeshRenderer>().sharedMaterial = paint;
            body.SetActive(true);
        }
        // Only the first body is recoloured; the loop shows whether the second, sharing the same
        // material, changed too.
        bodies[0].SetColor(Color.red);
        foreach (CarColorChanger body in bodies)
            Console.WriteLine(body.name + ": " + body.GetComponent<MeshRenderer>().material.color);

        Console.WriteLine("== Checkpoint");
        GameObject track = new GameObject("Track");
        track.AddComponent<Track>();
        Checkpoint checkpoint = new GameObject("Checkpoint").AddComponent<Checkpoint>();
        checkpoint.transform.SetParent(track.transform);
        checkpoint.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        // Tagged "Player" with a non-trigger collider, so the checkpoint's trigger can meet it.
        GameObject driver = new GameObject("Driver") { tag = "Player" };
        driver.AddComponent<SphereCollider>();
        // x = 6, 3, 0, -3, -6: five frames that pass through the checkpoint at the origin.
        for (int x = 6; x >= -6; x -= 3)
        {
            driver.transform.position = new Vector3(x, 0, 0);
            Host.Run(1);
            Console.WriteLine(string.Format("  driver at x={0}: checkpoint triggered {1}, active {2}", x, checkpoint.isTriggered, checkpoint.gameObject.activeSelf));
        }
    }
}

/// <summary>The track the checkpoints report to.</summary>
public class Track : MonoBehaviour
{
    /// <summary>
    /// Prints when called, so the output shows whether a checkpoint reached its track.
    /// </summary>
    void CheckpointTriggered()
    {
        Console.WriteLine("Track: CheckpointTriggered");
    }
}

/// <summary>Prints the culling state while the mirrored camera renders.</summary>
public class CullingWatch : MonoBehaviour
{
    /// <summary>
    /// Unity calls OnPreRender just before this camera renders.
    /// </summary>
    void OnPreRender()
    {
        Console.WriteLine("culling inverted during render " + GL.invertCulling);
    }
}

/// <summary>The matchmaking screen: connects, joins a free ride and prints each matchmaker event.</summary>
public class MatchmakingScreen : PhotonMatchmakerBehaviour
{
    /// <summary>
    /// Connects with the settings' version, then asks for a free ride on the default map.
    /// </summary>
    public void Play()
    {
        Connect(MultiplayerSettings.Instance.version);
        JoinFreeRide(PhotonMatchmaker.FREE_RIDE_MAP);
    }

    public void FreeRide(string map)
    {
        JoinFreeRide(map);
    }

    protected override void OnMatchmakerEvent<T>(MatchmakerEventType e, T arg)
    {
        // An event with a null argument prints its name alone.
        Console.WriteLine("Matchmaker event: " + e + (arg == null ? "" : " " + arg));
    }
}
