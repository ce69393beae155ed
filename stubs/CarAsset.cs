// Stand-ins for the car asset's components (RCC_CarControllerV3, RCC_Light, RCC_Camera,
// RCC_WheelCollider, EVP.Dashboard) and the ad SDK's settings (OG.AdsSettingsV2): plain
// components with the fields the game's code reads.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public Transform FrontLeftWheelTransform;
    public Transform FrontRightWheelTransform;
    public Transform RearLeftWheelTransform;
    public Transform RearRightWheelTransform;
}

public class RCC_Light : MonoBehaviour
{
    public GameObject targetGameObject;
}

public class RCC_Camera : MonoBehaviour
{
}

public class RCC_WheelCollider : MonoBehaviour
{
}

namespace EVP
{
    public class Dashboard : MonoBehaviour
    {
    }
}

namespace OG
{
    /// <summary>The ad SDK's settings; AppMarketURL is the store link for the app's identifier.</summary>
    public class AdsSettingsV2 : ScriptableObject
    {
        public static AdsSettingsV2 Instance { get; } = new AdsSettingsV2();

        public string AppMarketURL
        {
            get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; }
        }
    }
}
