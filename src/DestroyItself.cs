/*
 * Destroys its GameObject on its first Update, after Awake and Start have run.
 */
using UnityEngine;

public class DestroyItself : MonoBehaviour
{
    void Update()
    {
        Destroy(gameObject);
    }
}
