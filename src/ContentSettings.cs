using UnityEngine;

/// <summary>
/// Content settings asset; holds the type of a car's saved state.
/// </summary>
public class ContentSettings : ScriptableObject
{
    [System.Serializable]
    public class CarState
    {
    }
}
