/*
 * Start records the sorting order of every child SpriteRenderer, inactive ones included. While
 * switched on, Update writes those orders back every frame, overriding changes made elsewhere;
 * switching off restores them once. SetValue has no effect until Start has built the table.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarAutosort : MonoBehaviour
{
    private bool isOn = false;

    private Dictionary<SpriteRenderer, int> renderers;

    private void Start()
    {
        if (renderers != null)
        {
            return;
        }

        renderers = new Dictionary<SpriteRenderer, int>();
        var sprites = GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var sprite in sprites)
        {
            renderers[sprite] = sprite.sortingOrder;
        }
    }

	private void Update ()
	{
        if (!isOn)
        {
            return;
        }
        if (renderers == null)
        {
            return;
        }
        foreach (var entry in renderers)
        {
            entry.Key.sortingOrder = entry.Value;
        }
    }

    public void SetValue(bool value)
    {
        if (renderers == null)
        {
            return;
        }
        if (value)
        {
            isOn = true;
        }
        else
        {
            isOn = false;
            foreach (var entry in renderers)
            {
                entry.Key.sortingOrder = entry.Value;
            }
        }
    }
}
