using UnityEngine;

/// <summary>
/// Sorts its sprite by height each frame: the lower on screen, the further in front.
/// </summary>
public class Autosort : MonoBehaviour
{
    public bool doNotUpdate;

    private SpriteRenderer _spriteRenderer;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (!doNotUpdate)
            _spriteRenderer.sortingOrder = -(int)transform.position.y;
    }
}
