/*
 * Logs each Unity lifecycle callback it receives, so the order of Awake, OnEnable, Start, Update
 * and OnDisable can be watched in the console.
 */
using UnityEngine;

public class ActivityTest : MonoBehaviour
{
    private bool _update = true;

    void OnEnable()
    {
        Debug.Log("[Activity Test] OnEnable()");
    }

    void OnDisable()
    {
        Debug.Log("[Activity Test] OnDisable()");
    }

    void Awake()
    {
        Debug.Log("[Activity Test] Awake()");
    }

    void Start()
    {
        Debug.Log("[Activity Test] Start()");
    }

    void Update()
    {
        if (_update)
        {
            Debug.Log("[Activity Test] Update()");
            // Clearing the flag limits Update logging to the first frame.
            _update = false;
        }
    }
}
