/*
 * Holds a car's lock flag, price and index as plain inspector data.
 */
using UnityEngine;

public class CarLocked : MonoBehaviour
{
    public bool carLocked = false;
    public int carPrice = 0;

    public int carIndex = 0;
}
