/*
 * Mirrors the camera image by scaling its projection matrix by invertVector before each cull, and
 * inverts GL culling only while this camera renders so mirrored faces still draw.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraInverter : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        cam = GetComponent<Camera>();
        baseMat = cam.projectionMatrix;
    }

    Matrix4x4 baseMat;
    Camera cam;
    public Vector3 invertVector = new Vector3(-1f, 1f, 1f);

    void OnPreCull()
    {
        cam.ResetWorldToCameraMatrix();
        cam.ResetProjectionMatrix();
        cam.projectionMatrix = baseMat * Matrix4x4.Scale(invertVector); 
    }

    void OnPreRender()
    {
        GL.invertCulling = true;
    }

    void OnPostRender()
    {
        GL.invertCulling = false;
    }
}
