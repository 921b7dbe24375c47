/*
 * Destroys its own GameObject in Awake, as soon as it loads.
 */
using UnityEngine;

public class AutoRemove : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }
}
