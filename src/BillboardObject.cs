using UnityEngine;

/// <summary>
/// Turns this object to face lookTransform each frame, such as a name tag facing the camera.
/// </summary>
public class BillboardObject : MonoBehaviour
{
    public Transform lookTransform;

    void LateUpdate()
    {
        if (lookTransform)
            transform.LookAt(lookTransform);
    }
}
