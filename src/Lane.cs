/*
 * A lane reduced to its start point, held in one Vector3 field.
 */
using UnityEngine;

public class Lane
{
    public Vector3 start;
}
