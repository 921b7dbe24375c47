/*
 * Empty component, which the scene adds to the Game object.
 */
using UnityEngine;

public class People : MonoBehaviour
{
}
