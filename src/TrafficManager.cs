/*
 * Holds the parking lane and reports whether any car with a ticketed record lies inside the
 * camera's horizontal view.
 */
using UnityEngine;

public class TrafficManager : MonoBehaviour
{
    public Lane parkingLane = new Lane();

    public bool CheckVisibleCarsWithTickets()
    {
        foreach (var car in FindObjectsOfType<Car>())
        {
            if (car.info.ticketed && Game.Instance.gameCamera.IsInView(car.transform.position))
                return true;
        }

        return false;
    }
}
