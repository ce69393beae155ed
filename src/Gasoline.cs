using UnityEngine;

/// <summary>
/// The car's fuel; enabled only on the owner's car.
/// </summary>
public class Gasoline : MonoBehaviour
{
}
