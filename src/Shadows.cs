/*
 * Shadows component holding the list of sprite renderers that cast shadows.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shadows : MonoBehaviour
{
    public List<SpriteRenderer> casters = new List<SpriteRenderer>();
}
