/*
 * Component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class TempDebug : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }
}
