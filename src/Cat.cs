/*
 * Drives a cat that lives either on a ledge or on the ground, moving between CatState values whose
 * _Enter, _Tick and _Exit handlers below are matched to states by name. SetLedge or SetGround
 * picks the mode. Ledge states move the cat directly with MoveTowards inside the ledge's bounds.
 * Ground states hand pathing to the PolyNavAgent and only choose animations from its heading. Most
 * states arm a random cooldown on entry and make a weighted random choice once it expires; pigeons
 * call Hunt to pull a ledge cat into a chase, and the shadow caster entry follows enable and
 * disable.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Autosort))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(PolyNavAgent))]
public class Cat : Animal<CatState>
{
    /// <summary>
    /// Ledge the cat walks, sleeps and hunts on; every ledge state reads its Bounds, so SetLedge
    /// must run before any of them.
    /// </summary>
    private Ledge _ledge;
    /// <summary>
    /// Target point for the ledge walking states; ground movement keeps its goal inside the
    /// PolyNavAgent instead.
    /// </summary>
    private Vector2 _destination;

    /// <summary>
    /// Pigeon being chased; while non-null it also makes further Hunt calls return early, until
    /// LedgeHunting_Exit clears it.
    /// </summary>
    private Pigeon _targetPigeon;

    private PolyNavAgent _polyNavAgent;
    private Autosort _autoSort;

    private DampedAngle _walkingAngle;

    /// <summary>
    /// Cleared by the agent's arrival callback, which makes the next Move send the cat back to
    /// GroundIdle.
    /// </summary>
    private bool _approachingDestination;
    /// <summary>
    /// Starts true so OnEnable and OnDisable leave shadows alone for ledge cats; only SetGround
    /// clears it.
    /// </summary>
    private bool _noShadow = true;
    private bool _running;
    /// <summary>
    /// Mirrors whether Sprite is in the shadow casters list, so it is added once and removed once.
    /// </summary>
    private bool _shadowEnabled;

    /// <summary>
    /// Speeds in world units per second: SlowWalkingSpeed for going to sleep, WalkingSpeed for
    /// ledge and ground walks, RunningSpeed for ground runs and hunting.
    /// </summary>
    public float SlowWalkingSpeed = 8.0f;
    public float WalkingSpeed = 15.0f;
    public float RunningSpeed = 60.0f;

    protected override void Awake()
    {
        base.Awake();

        initialState = CatState.None;

        this._polyNavAgent = this.GetComponent<PolyNavAgent>();
        this._autoSort = this.GetComponent<Autosort>();

        // Integer Random.Range excludes its upper bound, so this yields cat01_1 or cat01_2.
        var materialName = "cat01_" + Random.Range(1, 3);
        var material = Resources.Load<Material>(materialName);

        this._walkingAngle.Tolerance = 3.0f;

        // A missing material is only logged; the sprite keeps the material it already had.
        if (material == null)
        {
            Debug.LogErrorFormat("[Cat] Invalid Material: {0}", materialName);
        }
        else
        {
            Sprite.material = material;
        }
    }

    public void SetLedge(Ledge ledge)
    {
        this._ledge = ledge;

        this.DisableShadow();

        currentState = CatState.LedgeIdle;
    }

    public void SetGround()
    {
        // From here on OnEnable and OnDisable also toggle the shadow.
        this._noShadow = false;
        this.EnableShadow();

        var spawn = AnimalManager.GetCatSpawn();

        this.transform.position = spawn.position;
        currentState = CatState.GroundIdle;
        Sprite.sortingLayerName = "Actors";

        this._autoSort.enabled = true;
    }

    void GroundIdle_Enter()
    {
        this.SetCooldown(Random.Range(2.0f, 5.0f));

        Animator.Play(IdleAnims.RandomElement());
    }

    void GroundIdle_Tick()
    {
        if (!this.HasCooldownExpired()) return;

        var value = Random.value;

        // Once the cooldown ends: below 0.45 walk (45%), below 0.6 run (15%), below 0.7 lick
        // (10%), otherwise (30%) stay idle with a new cooldown.
        if (value < 0.45f)
        {
            this.currentState = CatState.GroundWalking;
        }
        else if (value < 0.6f)
        {
            this.currentState = CatState.GroundRunning;
        }
        else if (value < 0.7f)
        {
            this.currentState = CatState.GroundLicking;
        }
        else
        {
            this.SetCooldown(5.0f, 10.0f);
        }
    }

    void GroundLicking_Enter()
    {
        this.SetCooldown(Random.Range(4.0f, 8.0f));
        Animator.Play("cat_precinct");
    }

    void GroundLicking_Tick()
    {
        if (!this.HasCooldownExpired()) return;

        var value = Random.value;

        // 45% walk, 15% run, 20% idle; the remaining 20% changes nothing and sets no new cooldown,
        // so the cat stays licking and rolls again on a later tick.
        if (value < 0.45f)
        {
            this.currentState = CatState.GroundWalking;
        }
        else if (value < 0.6f)
        {
            this.currentState = CatState.GroundRunning;
        }
        else if (value < 0.8f)
        {
            this.currentState = CatState.GroundIdle;
        }
    }

    /// <summary>
    /// Redraws spawn points until one lies more than 5 units from the cat, so the trip has
    /// somewhere to go; the loop only ends if such a spawn exists.
    /// </summary>
    Transform GetRandomDestination()
    {
        while (true)
        {
            var newDestination = AnimalManager.GetCatSpawn();

            if (Vector2.Distance(transform.position, newDestination.position) > 5.0f)
                return newDestination;
        }
    }

    /// <summary>
    /// Walking and running share this setup and differ only in _running, which picks run or walk
    /// clips in Move, and in the agent's maxSpeed.
    /// </summary>
    void GroundWalking_Enter()
    {
        var newDestination = this.GetRandomDestination();
        this._running = false;
        this._polyNavAgent.enabled = true;

        this._polyNavAgent.maxSpeed = this.WalkingSpeed;
        // ArrivedToDestination is the agent's callback; it clears _approachingDestination, which
        // Move checks on every tick.
        this._polyNavAgent.SetDestination(newDestination.position, this.ArrivedToDestination);
        this._approachingDestination = true;
    }

    void GroundRunning_Enter()
    {
        var newDestination = this.GetRandomDestination();
        this._running = true;
        this._polyNavAgent.enabled = true;

        this._polyNavAgent.maxSpeed = this.RunningSpeed;
        this._polyNavAgent.SetDestination(newDestination.position, this.ArrivedToDestination);
        this._approachingDestination = true;
    }

    void GroundWalking_Tick()
    {
        Move();
    }

    void GroundRunning_Tick()
    {
        Move();
    }

    /// <summary>
    /// Shared tick for walking and running: it ends the trip when the agent has reported arrival or
    /// the cat is within 1 unit of the agent's primeGoal, and otherwise picks a clip from the
    /// heading to the agent's nextPoint.
    /// </summary>
    void Move()
    {
        if (!this._approachingDestination)
        {
            this.currentState = CatState.GroundIdle;
            return;
        }

        var xDisplacement = this._polyNavAgent.nextPoint.x - this.transform.position.x;
        var yDisplacement = this._polyNavAgent.nextPoint.y - this.transform.position.y;

        if (Vector2.Distance(this._polyNavAgent.primeGoal, this.transform.position) < 1.0f)
        {
            this.currentState = CatState.GroundIdle;
            return;
        }

        // Atan2 gives degrees in -180..180 with 0 pointing right; the damped value, not the raw
        // one, chooses the clip.
        this._walkingAngle.SetDirect(Mathf.Atan2(yDisplacement, xDisplacement)*Mathf.Rad2Deg);
        var angle = this._walkingAngle.Damped;

        // Quadrants of 90 degrees: under -135 or from 135 up is left, -135..-45 (moving down)
        // front, -45..45 right, 45..135 (moving up) back. A point straight below gives -90 and the
        // front clip.
        if (angle < -135.0f) this.Animator.Play(this._running ? "cat_run_L" : "cat_walk_L");
        else if (angle < -45.0f) this.Animator.Play(this._running ? "cat_run_front" : "cat_walk_front");
        else if (angle < 45.0f) this.Animator.Play(this._running ? "cat_run_R" : "cat_walk_R");
        else if (angle < 135.0f) this.Animator.Play(this._running ? "cat_run_back" : "cat_walk_back");
        else this.Animator.Play(this._running ? "cat_run_L" : "cat_walk_L");
    }

    /// <summary>
    /// The reached flag is ignored, so a failed path also ends the trip.
    /// </summary>
    void ArrivedToDestination(bool reached)
    {
        this._approachingDestination = false;
    }

    void LedgeIdle_Enter()
    {
        this.SetCooldown(Random.Range(4.00f, 10.0f));

        Animator.Play(IdleAnims.RandomElement());
    }

    void LedgeIdle_Tick()
    {
        if (!this.HasCooldownExpired()) return;

        var value = Random.value;

        // 45% walk, 20% go to sleep, 15% lick, 20% stay idle with a new cooldown.
        if (value < 0.45f)
        {
            this.currentState = CatState.LedgeWalking;
        }
        else if (value < 0.65f)
        {
            this.currentState = CatState.LedgeGoingToSleep;
        }
        else if (value < 0.8f)
        {
            this.currentState = CatState.LedgeLicking;
        }
        else
        {
            this.SetCooldown(5.0f, 10.0f);
        }
    }

    void LedgeSleeping_Enter()
    {
        Animator.Play("cat_sleep");

        this.SetCooldown(Random.Range(15.0f, 25.0f));
    }

    void LedgeSleeping_Tick()
    {
        if (this.HasCooldownExpired())
        {
            this.currentState = CatState.LedgeIdle;
        }
    }

    void LedgeWalking_Enter()
    {
        // Random point inside the ledge bounds; the facing is chosen once, on entry, from which
        // side of the cat it lies.
        this._destination = this._ledge.Bounds.GetRandomPoint();
        Animator.Play(this._destination.x > this.transform.position.x ? "cat_walk_R" : "cat_walk_L");
    }

    void LedgeWalking_Tick()
    {
        // Direct movement at WalkingSpeed units per second, counted as arrived within 0.5 units.
        this.transform.position = Vector2.MoveTowards(this.transform.position, this._destination, Time.deltaTime * WalkingSpeed);

        float dist = Vector2.Distance(this.transform.position, this._destination);
        if (dist <= 0.5) this.currentState = CatState.LedgeIdle;
    }

    void LedgeLicking_Enter()
    {
        this.SetCooldown(Random.Range(4.00f, 8.0f));

        Animator.Play("cat_precinct");
    }

    void LedgeLicking_Tick()
    {
        if (!this.HasCooldownExpired()) return;

        var value = Random.value;

        // 65% walk off, 35% back to idle.
        if (value < 0.65f)
        {
            this.currentState = CatState.LedgeWalking;
        }
        else
        {
            this.currentState = CatState.LedgeIdle;
        }
    }

    /// <summary>
    /// Starts the sleep sequence: walk slowly to the ledge centre, pause 2 to 5 s in
    /// LedgeBeforeSleep, sleep 15 to 25 s in LedgeSleeping, then return to LedgeIdle.
    /// </summary>
    void LedgeGoingToSleep_Enter()
    {
        this._destination = this._ledge.Bounds.center;
        this.Animator.Play(this._destination.x > this.transform.position.x ? "cat_walk_R" : "cat_walk_L");
    }

    void LedgeGoingToSleep_Tick()
    {
        this.transform.position = Vector2.MoveTowards
        (
            this.transform.position,
            this._destination,
            Time.deltaTime*SlowWalkingSpeed
        );

        float dist = Vector2.Distance(this.transform.position, this._destination);
        if (dist <= 0.5) this.currentState = CatState.LedgeBeforeSleep;
    }

    void LedgeBeforeSleep_Enter()
    {
        Animator.Play("cat_idle");
        this.SetCooldown(Random.Range(2.0f, 5.0f));
    }

    void LedgeBeforeSleep_Tick()
    {
        if (this.HasCooldownExpired())
        {
            this.currentState = CatState.LedgeSleeping;
        }
    }

    /// <summary>
    /// Only the first caller is taken; later calls, including the repeated ones pigeons make every
    /// second, are ignored while a target is set.
    /// </summary>
    public void Hunt(Pigeon pigeon)
    {
        if (this._targetPigeon != null) return;

        this._targetPigeon = pigeon;
        this.currentState = CatState.LedgeHunting;
    }

    public void LedgeHunting_Enter()
    {
        var dest = this._targetPigeon.transform.position;
        this.Animator.Play(dest.x > this.transform.position.x ? "cat_run_R" : "cat_run_L");
    }

    public void LedgeHunting_Tick()
    {
        var dest = this._targetPigeon.transform.position;

        // The chase ends as soon as the target is no longer grounded, for example once it takes
        // off.
        if (!this._targetPigeon.IsGrounded)
        {
            this.currentState = CatState.LedgeIdle;
            return;
        }

        // Aims at the pigeon's current position on every tick, so a walking target is tracked.
        this.transform.position = Vector2.MoveTowards
        (
            this.transform.position,
            dest,
            Time.deltaTime * RunningSpeed
        );

        float dist = Vector2.Distance(this.transform.position, dest);
        // A catch is coming within 0.5 units: the pigeon is told to die, and the move to LedgeIdle
        // leaves LedgeHunting, whose exit handler clears the target.
        if (dist <= 0.5)
        {
            this._targetPigeon.Die();
            this.currentState = CatState.LedgeIdle;
        }
    }

    public void LedgeHunting_Exit()
    {
        this._targetPigeon = null;
    }

    void EnableShadow()
    {
        // The flag check keeps the sprite from being added to the casters list twice.
        if (!_shadowEnabled)
        {
            Game.Instance.shadows.casters.Add(Sprite);
            _shadowEnabled = true;
        }
    }

    void DisableShadow()
    {
        if (_shadowEnabled)
        {
            Game.Instance.shadows.casters.Remove(Sprite);
            _shadowEnabled = false;
        }
    }

    void OnEnable()
    {
        // Registers a ground cat's shadow again when the object is re-enabled.
        if (!_noShadow)
            EnableShadow();
    }
    void OnDisable()
    {
        if (!_noShadow)
            DisableShadow();
    }

    static readonly string[] IdleAnims = new[] {"cat_idle", "cat_stand_L", "cat_stand_R"};
}

/// <summary>
/// Plain data for one ledge: pigeons keep Pigeons up to date through SetCurrentLedge, and Cat, when
/// not null, is the cat that pigeons landing or standing here ask to hunt.
/// </summary>
public class Ledge
{
    public string Group;
    public Bounds Bounds;
    public Cat Cat;
    public BoxCollider2D Collider;
    public List<Pigeon> Pigeons = new List<Pigeon>();
}
