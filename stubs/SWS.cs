// Stand-in for Simple Waypoint System's path: an empty component that a Car field holds.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
    }
}
