// Stand-in for PolyNav's agent: with no obstacles it walks its transform straight to the goal.
using System;
using UnityEngine;

public class PolyNavAgent : MonoBehaviour
{
    public float maxSpeed = 3.5f;

    Action<bool> _callback;
    bool _hasGoal;

    public Vector2 primeGoal { get; private set; }

    /// <summary>
    /// Always the goal here; PolyNav gives its path's next corner.
    /// </summary>
    public Vector2 nextPoint
    {
        get { return primeGoal; }
    }

    public void SetDestination(Vector2 goal, Action<bool> callback)
    {
        primeGoal = goal;
        _callback = callback;
        _hasGoal = true;
    }

    void Update()
    {
        if (!_hasGoal) return;
        transform.position = Vector2.MoveTowards(transform.position, primeGoal, maxSpeed * Time.deltaTime);
        if (Vector2.Distance(transform.position, primeGoal) < 0.01f)
        {
            _hasGoal = false;
            _callback?.Invoke(true);
        }
    }
}
