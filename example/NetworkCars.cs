/*
 * Serves PhotonNetwork a car built in code through IPunPrefabPool. The constructor builds a single
 * prefab under an inactive holder, so the prefab never wakes but the clones do. The prefab carries
 * a PhotonView, a Rigidbody, the controller with four wheel children, and a NetworkCarController
 * that the view observes and that is set to move bodies from layer 9 to layer 10. It also has a
 * body, an engine sound, a headlight, local-only and remote-only parts, and a name tag.
 * Instantiate clones that one prefab for every id. State builds a matching array of sent values
 * for the example to feed to remote copies.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The networked car prefab as the editor's prefab would hold it, served to PhotonNetwork through
/// its PrefabPool: body (paint, collider), four wheels, a headlight, the engine sound, a name tag,
/// and parts shown on the owner's car, on remote copies or on both.
/// </summary>
public class CarPool : IPunPrefabPool
{
    public const string CAR = "Car";
    /// <summary>
    /// The body is put on BODY_LAYER. The network controller's mask covers only that layer, and
    /// REMOTE_BODY_LAYER is its target.
    /// </summary>
    public const int BODY_LAYER = 9, REMOTE_BODY_LAYER = 10;

    /// <summary>
    /// This object is active itself but sits under an inactive holder. Object.Instantiate places
    /// the clone at the root, so each clone is active and wakes.
    /// </summary>
    readonly GameObject prefab;

    public CarPool()
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefab = new GameObject(CAR);
        prefab.transform.SetParent(prefabs.transform);
        PhotonView view = prefab.AddComponent<PhotonView>();
        prefab.AddComponent<Rigidbody>();
        RCC_CarControllerV3 controller = prefab.AddComponent<RCC_CarControllerV3>();
        // Each call adds a new child under the prefab; the wheel transforms are those children.
        controller.FrontLeftWheelTransform = Child<RCC_WheelCollider>("FL").transform;
        controller.FrontRightWheelTransform = Child<RCC_WheelCollider>("FR").transform;
        controller.RearLeftWheelTransform = Child<RCC_WheelCollider>("RL").transform;
        controller.RearRightWheelTransform = Child<RCC_WheelCollider>("RR").transform;
        NetworkCarController network = prefab.AddComponent<NetworkCarController>();
        // 1 << 9 = 512, a mask with only the body layer's bit set.
        network.layersToChange = 1 << BODY_LAYER;
        network.targetLayer = REMOTE_BODY_LAYER;
        // The view observes the network controller from the start, ahead of anything that
        // registers itself later.
        view.ObservedComponents.Add(network);
        prefab.AddComponent<CarTuningController>();
        prefab.AddComponent<Gasoline>();
        prefab.AddComponent<EVP.Dashboard>();

        CarColorChanger body = Child<CarColorChanger>("Body");
        body.GetComponent<MeshRenderer>().sharedMaterial = new Material("CarPaint");
        body.gameObject.AddComponent<SphereCollider>();
        // This is the layer the mask above covers.
        body.gameObject.layer = BODY_LAYER;
        AudioSource engine = Child<AudioSource>("Engine");
        engine.clip = new AudioClip("engine");
        engine.loop = true;
        RCC_Light headlight = Child<RCC_Light>("Headlight");
        // The headlight starts disabled, and its beam starts inactive.
        headlight.enabled = false;
        headlight.targetGameObject = new GameObject("Beam");
        headlight.targetGameObject.transform.SetParent(headlight.transform);
        headlight.targetGameObject.SetActive(false);
        // The cockpit is marked local-only and the marker network-only. The plate has no type set
        // and is simply inactive.
        Child<NetworkObject>("Cockpit").type = NetworkObject.ObjectType.OnlyLocal;
        Child<NetworkObject>("RemoteMarker").type = NetworkObject.ObjectType.OnlyNetwork;
        Child<NetworkObject>("Plate").gameObject.SetActive(false);
        ProfileHolder tag = Child<ProfileHolder>("NameTag");
        // The billboard is created as a prefab child and then moved under the name tag. Its Text
        // is what the tag's nicknameText writes into.
        tag.billboardCanvas = Child<BillboardObject>("Billboard");
        tag.billboardCanvas.transform.SetParent(tag.transform);
        tag.nicknameText = tag.billboardCanvas.gameObject.AddComponent<Text>();
    }

    /// <summary>
    /// Every call creates a fresh GameObject under the prefab, even if the name was already used.
    /// </summary>
    T Child<T>(string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(prefab.transform);
        return child.AddComponent<T>();
    }

    public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
    {
        // Every id returns the same car, and position and rotation are not applied here.
        return Object.Instantiate(prefab);
    }

    public void Destroy(GameObject gameObject)
    {
        Object.Destroy(gameObject);
    }

    /// <summary>The car state in the order its view's observed components read it: body and wheels, engine sound, headlight.</summary>
    public static object[] State(Vector3 position, Vector3 velocity, bool engineOn, bool lightOn)
    {
        // Every wheel gets the same 15° yaw.
        Quaternion wheel = Quaternion.Euler(0, 15, 0);
        // Fifteen values: position, identity rotation and velocity, then position and rotation
        // pairs for FL (-1,0,1.5), FR (1,0,1.5), RL and RR, then engineOn, pitch 1 and volume 1 in
        // NetworkAudioSource's write order, and lightOn last.
        return new object[] { position, Quaternion.identity, velocity, new Vector3(-1, 0, 1.5f), wheel, new Vector3(1, 0, 1.5f), wheel,
            new Vector3(-1, 0, -1.5f), wheel, new Vector3(1, 0, -1.5f), wheel, engineOn, 1f, 1f, lightOn };
    }
}
