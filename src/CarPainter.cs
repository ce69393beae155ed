using UnityEngine;

/// <summary>
/// Paints car materials.
/// </summary>
public static class CarPainter
{
    public static void SetMaterialColor(Material material, Color color)
    {
        material.color = color;
    }
}
