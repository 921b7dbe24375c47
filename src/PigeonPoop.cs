/*
 * Pooled poop that either lies where it was spawned or falls under gravity to a splash height,
 * then fades out and returns itself to the Animals pool. OnSpawned resets every field because
 * pooled instances are reused, and SendFlying, called just after spawning, starts the fall.
 */
using UnityEngine;
using PathologicalGames;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Autosort))]
public class PigeonPoop : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    private bool _flying;
    private Vector2 _velocity;
    private float _splashLevel;
    private Autosort _autosort;

    void Awake()
    {
        _spriteRenderer = this.GetComponent<SpriteRenderer>();
        _autosort = this.GetComponent<Autosort>();
    }

    void OnSpawned()
    {
        _autosort.doNotUpdate = true;
        _spriteRenderer.color = Color.white;
        _spriteRenderer.sortingLayerName = "Sidewalk Decors";
        _flying = false;
        _velocity = Vector2.zero;
        _splashLevel = 0.0f;
        transform.localScale = Vector3.one;

        // Alpha drops by 0.03 each second from 1, so the poop despawns after about 34 seconds.
        this.InvokeRepeating("Fade", 1.0f, 1.0f);
    }

    void Update()
    {
        if (!_flying) return;

        // Gravity of 120 units/s²; the splash level is compared with absolute world y.
        _velocity += Vector2.down*Time.deltaTime*120.0f;
        transform.position += new Vector3(_velocity.x, _velocity.y)*Time.deltaTime;

        if (transform.position.y <= _splashLevel)
        {
            this._flying = false;
            // A flattened splat on landing, after SendFlying stretched it upright for the fall;
            // OnSpawned restores normal scale for reuse.
            this.transform.localScale = new Vector3(2.0f, 1.0f, 1.0f);
            this._spriteRenderer.sortingLayerName = "Actors";

            this._autosort.doNotUpdate = false;
        }
    }

    void Fade()
    {
        var color = _spriteRenderer.color;
        color.a -= 0.03f;

        if (color.a > 0.0f)
        {
            _spriteRenderer.color = color;
        }
        else
        {
            this.CancelInvoke();
            PoolManager.Pools["Animals"].Despawn(this.transform);
        }
    }

    public void SendFlying(Vector2 velocity, float splashLevel)
    {
        this.transform.localScale = new Vector3(1.0f, 2.0f, 1.0f);
        this._velocity = velocity;
        this._splashLevel = splashLevel;
        this._flying = true;
    }
}
