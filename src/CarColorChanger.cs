/*
 * Applies a color to this object's MeshRenderer material through CarPainter; SetColor does nothing
 * until Awake has cached the renderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class CarColorChanger : MonoBehaviour
{
    MeshRenderer meshRenderer;
    void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }
	
    // Update is called once per frame
    void Update () 
	{
	
	}

    public void SetColor(Color color)
    {
        if (meshRenderer == null)
            return;
        CarPainter.SetMaterialColor(meshRenderer.material, color);
    }
}
