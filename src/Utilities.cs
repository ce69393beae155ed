using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// Whether the layer's bit is set in the mask.
    /// </summary>
    public static bool IsMaskContainsLayer(LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }
}
