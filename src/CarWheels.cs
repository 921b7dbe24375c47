/*
 * Empty marker component that the scene puts on each car prefab's two wheel objects.
 */
using UnityEngine;

public class CarWheels : MonoBehaviour
{
}
