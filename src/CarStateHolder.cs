/*
 * Stores one ContentSettings.CarState value on a scene object.
 */
using UnityEngine;

public class CarStateHolder : MonoBehaviour
{
    public ContentSettings.CarState state;
}
