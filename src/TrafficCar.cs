/*
 * A traffic car's state, its parking slot and whether it is parked.
 */
using UnityEngine;

public class TrafficCar : MonoBehaviour
{
    public TrafficCarState CurrentState;
    public ParkingSlot slot;
    public bool isParked;
}
