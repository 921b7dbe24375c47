/*
 * Trunk mini-game piece: its id, its size in cells (1 by 1 by default) and its snap point.
 */
using UnityEngine;

public class MGTrunkElement : MonoBehaviour
{
    public int id;
    public int elementWidthInCells = 1;
    public int elementHeightInCells = 1;
    public MGTrunk.SnapPoint currentSnapPoint;
}
