/*
 * Exhaust component that carries only an isTowed flag, false by default.
 */
using UnityEngine;

public class Exhaust : MonoBehaviour
{
    public bool isTowed;
}
