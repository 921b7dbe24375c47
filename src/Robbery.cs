/*
 * IsActive follows the last Robbery enabled or disabled, as one static flag.
 */
using UnityEngine;

public class Robbery : MonoBehaviour
{
    public static bool IsActive { get; private set; }

    void OnEnable()
    {
        IsActive = true;
    }

    void OnDisable()
    {
        IsActive = false;
    }
}
