/*
 * Synchronises a car across Photon. The owner streams the chassis pose, the rigidbody velocity and
 * the local position and rotation of all four wheels. Remote copies store those values and smooth
 * toward them each Update. The chassis target is extrapolated by velocity times the time since the
 * last packet. On instantiation, the car decides per client which parts run locally. These include
 * physics, input, fuel, dashboard, lights and wheel colliders, which are kept only on the owner.
 * Remote copies instead get re-layered colliders, the owner's tuning and a nickname billboard.
 */
using UnityEngine;

public class NetworkCarController : Photon.PunBehaviour
{
    #region VARIABLES
    const float WHEEL_ROTATION_SPEED = 10;
    const float CHASSIS_ROTATION_SPEED = 4;
    const float CHASSIS_POSITION_CHANGE_SPEED = 4;
    /// <summary>
    /// Distance in world units between the smoothed point and the last received position beyond
    /// which the car snaps instead of interpolating.
    /// </summary>
    const float DISTANCE_THRESHOLD = 5;

    Transform selfTransform;
    Rigidbody selfRig;
    RCC_CarControllerV3 carController;

    /// <summary>
    /// Used only on remote copies: colliders whose layer is in layersToChange are moved to
    /// targetLayer.
    /// </summary>
    public LayerMask layersToChange = new LayerMask();
    public int targetLayer = -2;

    /// <summary>
    /// Last received velocity, and the local time it arrived (updateTime). Together they
    /// extrapolate the chassis between packets.
    /// </summary>
    Vector3 rigVelocity;

    float updateTime;

    Quaternion selfRot;
    Vector3 selfPos;

    /// <summary>
    /// Wheel positions are local to the car. Wheel rotations are world rotations, matching what the
    /// owner sends.
    /// </summary>
    Vector3 flWheelPos;
    Vector3 frWheelPos;
    Vector3 rlWheelPos;
    Vector3 rrWheelPos;

    Quaternion flWheelRot;
    Quaternion frWheelRot;
    Quaternion rlWheelRot;
    Quaternion rrWheelRot;
    #endregion

    #region MONOBEHAVIOUR CALLBACKS
    void Awake()
    {
        selfTransform = transform;
        // The PhotonView runs only while connected. Offline, the car behaves as a plain local
        // vehicle.
        photonView.enabled = PhotonNetwork.connected;
        carController = GetComponent<RCC_CarControllerV3>();
        selfRig = GetComponent<Rigidbody>();

        // Every child AudioSource and RCC_Light gets a network companion, including those on
        // inactive children. NetworkLight registers itself with the parent PhotonView.
        foreach (var source in GetComponentsInChildren<AudioSource>(true))
        {
            source.gameObject.AddComponent<NetworkAudioSource>();
        }

        foreach (var light in GetComponentsInChildren<RCC_Light>(true))
        {
            light.gameObject.AddComponent<NetworkLight>();
            // Offline there is no OnPhotonInstantiate to enable lights, so it is done here.
            if (!PhotonNetwork.connected)
                light.enabled = true;
        }
    }

    void OnEnable()
    {
    }

    void Update()
    {
        // Only remote copies are driven from received data. The owner's car is moved by its own
        // controller.
        if (PhotonNetwork.connected && !photonView.isMine)
        {
            // Target = selfPos + rigVelocity × elapsed time. At 10 m/s along x, 0.2 s after a
            // packet, the target is 2 m ahead of selfPos. At 60 fps the factor is about 0.017 × 4
            // ≈ 0.067 of the remaining gap per frame.
            var newPos = Vector3.Lerp(selfTransform.position, selfPos + rigVelocity * (Time.time - updateTime), Time.deltaTime * CHASSIS_POSITION_CHANGE_SPEED);
            // A large gap, such as after lag or a teleport, jumps straight to the received
            // position rather than sliding across the map.
            if (Mathf.Abs((newPos-selfPos).magnitude) > DISTANCE_THRESHOLD)
            {
                selfTransform.position = selfPos;
            }
            else
            {
                selfTransform.position = newPos;
            }
            selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, selfRot, Time.deltaTime * CHASSIS_ROTATION_SPEED);

            // Wheel positions are applied directly. Wheel rotations are smoothed with a higher
            // rate (10) than the chassis (4), so spin keeps up with the owner.
            carController.FrontLeftWheelTransform.localPosition = flWheelPos;
            carController.FrontLeftWheelTransform.rotation = Quaternion.Lerp(carController.FrontLeftWheelTransform.rotation, flWheelRot, Time.deltaTime * WHEEL_ROTATION_SPEED);
            carController.FrontRightWheelTransform.localPosition = frWheelPos;
            carController.FrontRightWheelTransform.rotation = Quaternion.Lerp(carController.FrontRightWheelTransform.rotation, frWheelRot, Time.deltaTime * WHEEL_ROTATION_SPEED);
            carController.RearLeftWheelTransform.localPosition = rlWheelPos;
            carController.RearLeftWheelTransform.rotation = Quaternion.Lerp(carController.RearLeftWheelTransform.rotation, rlWheelRot, Time.deltaTime * WHEEL_ROTATION_SPEED);
            carController.RearRightWheelTransform.localPosition = rrWheelPos;
            carController.RearRightWheelTransform.rotation = Quaternion.Lerp(carController.RearRightWheelTransform.rotation, rrWheelRot, Time.deltaTime * WHEEL_ROTATION_SPEED);
        }
    }
    #endregion

    #region PHOTON CALLBACKS
    public override void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        Debug.Log("Instantiate " + gameObject.name);
        // Remote copies are kinematic, so local physics does not fight the received pose.
        selfRig.isKinematic = !info.sender.isLocal;
        // OnPhotonSerializeView is only called for observed components. The Contains check keeps
        // the car from being added twice.
        if (!photonView.ObservedComponents.Contains(this))
        {
            photonView.ObservedComponents.Add(this);
        }
        // Lets each NetworkObject child decide, from its type, whether it is active on this
        // client.
        foreach (var netObject in GetComponentsInChildren<NetworkObject>(true))
        {
            netObject.OnPhotonInstantiate(info);
        }

        foreach (var light in GetComponentsInChildren<RCC_Light>(true))
        {
            light.enabled = info.sender.isLocal;
        }
        PhotonPlayerHolder owner = PhotonPlayerHolder.With(info.sender);
        RCC_Camera cam = FindObjectOfType<RCC_Camera>();
        ProfileHolder holder = GetComponentInChildren<ProfileHolder>();
        // Setup that applies only to cars owned by another player.
        if (!info.sender.isLocal)
        {
            foreach(var col in GetComponentsInChildren<Collider>(true))
            {
                if (Utilities.IsMaskContainsLayer(layersToChange, col.gameObject.layer))
                    col.gameObject.layer = targetLayer;
            }
            CarTuningController tuningController = GetComponent<CarTuningController>();
            // The owner's tuning comes from their tuning_state parts through PhotonPlayerHolder.
            // saveInPrefs is cleared before that state is applied here.
            tuningController.saveInPrefs = false;
            tuningController.ApplyTuningState(owner.TuningState);

            // Points the nickname billboard at the scene camera when one is found.
            if(cam)
            {
                holder.billboardCanvas.lookTransform = cam.transform;
            }
            gameObject.name = string.Format("{0}_{1}", gameObject.name, owner.Nickname);
        }
        // Set for every car, local or remote, from the owner's nickname property or its default.
        holder.nicknameText.text = owner.Nickname;

        // Wheel colliders, fuel, dashboard and the car controller run only on the owner. Remote
        // cars are posed solely by Update.
        foreach(var col in GetComponentsInChildren<RCC_WheelCollider>(true))
        {
            col.enabled = info.sender.isLocal;
        }

        GetComponent<Gasoline>().enabled = info.sender.isLocal;
        GetComponent<EVP.Dashboard>().enabled = info.sender.isLocal;
        carController.enabled = info.sender.isLocal;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The eleven values must be read back in exactly this order and with these types. Any
        // change here must be mirrored in the receive branch.
        if(stream.isWriting) // send data
        {
            stream.SendNext(selfTransform.position);
            stream.SendNext(selfTransform.rotation);
            stream.SendNext(selfRig.velocity);
            stream.SendNext(carController.FrontLeftWheelTransform.localPosition);
            stream.SendNext(carController.FrontLeftWheelTransform.rotation);
            stream.SendNext(carController.FrontRightWheelTransform.localPosition);
            stream.SendNext(carController.FrontRightWheelTransform.rotation);
            stream.SendNext(carController.RearLeftWheelTransform.localPosition);
            stream.SendNext(carController.RearLeftWheelTransform.rotation);
            stream.SendNext(carController.RearRightWheelTransform.localPosition);
            stream.SendNext(carController.RearRightWheelTransform.rotation);
        }
        else // receive data
        {
            selfPos = (Vector3)stream.ReceiveNext();
            selfRot = (Quaternion)stream.ReceiveNext();
            rigVelocity = (Vector3)stream.ReceiveNext();
            flWheelPos = (Vector3)stream.ReceiveNext();
            flWheelRot = (Quaternion)stream.ReceiveNext();
            frWheelPos = (Vector3)stream.ReceiveNext();
            frWheelRot = (Quaternion)stream.ReceiveNext();
            rlWheelPos = (Vector3)stream.ReceiveNext();
            rlWheelRot = (Quaternion)stream.ReceiveNext();
            rrWheelPos = (Vector3)stream.ReceiveNext();
            rrWheelRot = (Quaternion)stream.ReceiveNext();
            // Stamps the arrival time so Update can extrapolate from it.
            updateTime = Time.time;
        }
    }

    #endregion
}
