/*
 * Drives a pigeon through PigeonState handlers matched to states by name: idling, cleaning and
 * walking on a ledge, flying between ledges in flocks, landing, and dying to a cat before
 * respawning high above a ledge with no cat. Grounded states can be cut short by a pointer scare,
 * and a repeating PoopLoop drops poop and tells the current ledge's cat to hunt. Flight steers
 * _velocity toward _destination in Fly, and followers aim at their leader's position plus its
 * velocity. Ledge membership lives in each Ledge's Pigeons list, kept through SetCurrentLedge and
 * read by the cat and the dying handler.
 */
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Animator))]
public class Pigeon : Animal<PigeonState>
{
    /// <summary>
    /// Ledge the pigeon flies back toward and is reassigned on respawn; set through SetHomeLedge.
    /// </summary>
    private Ledge _homeLedge;
    private Ledge _currentLedge;
    private Vector2 _destination;
    /// <summary>
    /// Flight velocity in units per second; followers read their leader's to aim ahead of it, and
    /// Landing_Exit zeroes it.
    /// </summary>
    private Vector2 _velocity;
    private Pigeon _leader;
    private bool _startedFollowing;

    /// <summary>
    /// Retargets left in the current flight; it also scales how far each new leg may reach.
    /// </summary>
    private int _flyingWaypointsLeft;

    static readonly string[] IdleAnims = new string[]
    {
        "pigeon_idle1_L",
        "pigeon_idle1_R"
    };

    static readonly string[] CleaningAnims = new string[]
    {
        "pigeon_idle2_L",
        "pigeon_idle2_R"
    };

    /// <summary>
    /// Leaves the old ledge's list before joining the new one, so a pigeon is listed on one ledge
    /// at a time; ledge must not be null.
    /// </summary>
    private void SetCurrentLedge(Ledge ledge)
    {
        if (this._currentLedge != null)
            this._currentLedge.Pigeons.Remove(this);

        this._currentLedge = ledge;
        ledge.Pigeons.Add(this);
    }

    /// <summary>
    /// Dying and Dead count as grounded, so a fallen bird keeps the balcony layer; callers that
    /// want living birds also check IsDead.
    /// </summary>
    public bool IsGrounded
    {
        get
        {
            return currentState == PigeonState.Idle ||
                   currentState == PigeonState.Walking ||
                   currentState == PigeonState.Cleaning ||
                   currentState == PigeonState.Dying ||
                   currentState == PigeonState.Dead;
        }
    }

    public bool IsDead
    {
        get { return currentState == PigeonState.Dying || currentState == PigeonState.Dead; }
    }

    public void ChangeState(PigeonState state)
    {
        this.currentState = state;
    }

    protected override void Awake()
    {
        base.Awake();

        initialState = PigeonState.None;
    }

    protected override void Update()
    {
        base.Update();

        // Grounded birds draw on the balcony layer and flying ones on the aerial layer, rechecked
        // every frame.
        this.Sprite.sortingLayerName = this.IsGrounded ? "Buildings balconies" : "Aerial";
    }

    void Start()
    {
        currentState = PigeonState.Idle;
        // A random first delay of 0 to 1 s spreads the pigeons' one-second checks apart.
        this.InvokeRepeating("PoopLoop", Random.value, 1.0f);
    }

    private void PoopLoop()
    {
        // About a 2.5% chance per second to poop.
        if (!this.IsDead && Chance(0.025f))
        {
            this.SpawnPoop();
        }

        // Repeated every second; Cat.Hunt ignores calls while it already has a target.
        if (this.IsGrounded && !this.IsDead && this._currentLedge.Cat != null)
        {
            this._currentLedge.Cat.Hunt(this);
        }
    }

    private bool TryScareByPointer()
    {
        // Checked with probability deltaTime × 4 per frame, about 4 times a second at any frame
        // rate; at 60 fps that is roughly 6.7% of frames.
        if (Random.value >= Time.deltaTime*4.0f) return false;

        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Vector2.Distance drops the z of the world point.
        var distance = Vector2.Distance(mousePos, transform.position);

        if (distance < 10.0f)
        {
            currentState = PigeonState.Flying;
            return true;
        }

        return false;
    }

    void Idle_Enter()
    {
        this.SetCooldown(Random.Range(2.0f, 5.0f));

        Animator.Play(IdleAnims.RandomElement());
    }

    void Idle_Tick()
    {
        if (this.TryScareByPointer()) return;

        if (!this.HasCooldownExpired()) return;

        var value = Random.value;

        // 10% fly, 15% clean, 15% walk, 60% stay idle with a new cooldown.
        if (value < 0.1f)
        {
            this.currentState = PigeonState.Flying;
        }
        else if (value < 0.25f)
        {
            this.currentState = PigeonState.Cleaning;
        }
        else if (value < 0.4f)
        {
            this.currentState = PigeonState.Walking;
        }
        else
        {
            this.SetCooldown(2.0f, 5.0f);
        }
    }

    void Cleaning_Enter()
    {
        SetCooldown(2.5f);
        this.Animator.Play(CleaningAnims.RandomElement());
    }

    void Cleaning_Tick()
    {
        if (this.TryScareByPointer()) return;

        if (this.HasCooldownExpired())
        {
            this.currentState = PigeonState.Idle;
        }
    }

    void Walking_Enter()
    {
        this._destination = this._currentLedge.Bounds.GetRandomPoint();
        this.Animator.Play(this._destination.x > this.transform.position.x ? "pigeon_walk_R" : "pigeon_walk_L");
    }

    void Walking_Tick()
    {
        if (this.TryScareByPointer()) return;

        // Walks at 5 units per second, counted as arrived within 0.5 units.
        this.transform.position = Vector2.MoveTowards(this.transform.position, this._destination, Time.deltaTime*5.0f);

        float dist = Vector2.Distance(this.transform.position, this._destination);
        if (dist <= 0.5) this.currentState = PigeonState.Idle;
    }

    void Flying_Enter()
    {
        // Integer Random.Range excludes 3, so 1 or 2 retargets.
        this._flyingWaypointsLeft = Random.Range(1, 3);
        this.SetRandomFlyingActiveDestination();
        this.StartFlight();

        var nearbyPigeons =
            AnimalManager.Instance.GetNearbyPigeons(this.transform.position, 60.0f);

        // Each grounded, living pigeon within 60 units joins the flock with a 60% chance.
        foreach (Pigeon pigeon in nearbyPigeons)
        {
            if (!pigeon.IsGrounded || pigeon.IsDead) continue;

            if (this.Chance(0.6f))
                pigeon.Follow(this);
        }
    }

    void Flying_Tick()
    {
        this.Fly();

        // A leg ends when its cooldown expires or within 50 units. With the post-decrement,
        // starting at 2 retargets with 1 and then 0 left before Landing; a retarget with 0 left
        // lets MoveTowards move 0, so it targets the current position and that leg ends on the
        // next tick.
        if (this.HasCooldownExpired() || Vector2.Distance(transform.position, this._destination) < 50.0f)
        {
            if (this._flyingWaypointsLeft-- > 0)
            {
                this.SetRandomFlyingActiveDestination();
            }
            else
            {
                this.currentState = PigeonState.Landing;
            }
        }
    }

    void Following_Enter()
    {
        this._startedFollowing = false;
        // A short random delay so followers take off a little after the leader.
        this.SetCooldown(0.1f, 0.4f);
    }

    void Following_Tick()
    {
        if (this._leader == null || this._leader.IsDead)
        {
            this.currentState = PigeonState.Flying;
            return;
        }

        // Aims one second ahead of the leader by adding its velocity.
        this._destination = this._leader.transform.position +
                            new Vector3(this._leader._velocity.x, this._leader._velocity.y);

        if (this.HasCooldownExpired())
        {
            if (!this._startedFollowing)
            {
                this.StartFlight();
                this._startedFollowing = true;
            }
            else
            {
                this.Fly();
            }
        }

        // Followers land when their leader does, each choosing its own ledge in Landing_Enter.
        if (this._leader.IsGrounded)
        {
            this.currentState = PigeonState.Landing;
        }
    }

    void Following_Exit()
    {
        this._leader = null;
    }

    void Landing_Enter()
    {
        // If not down within 10 s, the bird flies off again.
        this.SetCooldown(10);

        // A 10% roll passed as GetNearestLedge's second argument; the result becomes the current
        // ledge before a landing point in it is chosen.
        var giveToCat = Chance(0.1f);

        this.SetCurrentLedge(AnimalManager.Instance.GetNearestLedge(this.transform.position, giveToCat, false));

        this._destination = this._currentLedge.Bounds.GetRandomPoint();
    }

    void Landing_Tick()
    {
        if (this.HasCooldownExpired())
        {
            this.currentState = PigeonState.Flying;
            return;
        }

        this.Fly();

        // Snaps onto the point once within 2 units.
        if (Vector2.Distance(this.transform.position, this._destination) < 2.0f)
        {
            this.transform.position = this._destination;
            this.currentState = PigeonState.Idle;
        }
    }

    void Landing_Exit()
    {
        this._velocity = Vector2.zero;
        // Runs on any exit from Landing; a cat on the new ledge is asked to hunt at once, and its
        // chase stops by itself if this bird is not grounded.
        if (this._currentLedge.Cat != null)
        {
            this._currentLedge.Cat.Hunt(this);
        }
    }

    void StartFlight()
    {
        this.PerChance(0.08f, this.SpawnPoop);

        // An angle in -π..0 has a sine of zero or less, so take-off heads sideways or downward at
        // 30 units/s; -π/2 gives (0, -30).
        var direction = Random.Range(-Mathf.PI, 0.0f);
        this._velocity = new Vector2(Mathf.Cos(direction), Mathf.Sin(direction))*30.0f;
    }

    void SpawnPoop()
    {
        var camera = Game.Instance.gameCamera;
        var x = transform.position.x;

        // Poop only appears within the camera's horizontal view.
        if (x >= camera.viewportLeft && x <= camera.viewportRight)
        {
            var poop = PoolManager.Pools["Animals"].Spawn("pigeonpoop");
            poop.transform.position = this.transform.position;

            if (!IsGrounded)
            {
                // Airborne poop keeps the bird's velocity and falls to a splash height between -50
                // and -5.
                poop.GetComponent<PigeonPoop>().SendFlying(this._velocity, Random.Range(-50.0f, -5.0f));
            }
        }
    }

    public void Follow(Pigeon leader)
    {
        this._leader = leader;
        this.currentState = PigeonState.Following;
    }

    void Fly()
    {
        var distance = this._destination - new Vector2(transform.position.x, transform.position.y);
        var direction = distance.normalized;

        // Accelerates at 80 units/s² toward the destination, so turns bend instead of snapping.
        _velocity += 80.0f*Time.deltaTime*direction;

        // The speed cap rises linearly from 10 at 5 units away to 100 at 45 units; Lerp clamps
        // outside that, and a distance of 25 gives progress 0.5 and a cap of 55.
        var progress = (distance.magnitude - 5.0f)/40.0f;
        var maxVelocity = Mathf.Lerp(10.0f, 100.0f, progress);

        if (_velocity.magnitude > maxVelocity)
        {
            _velocity = _velocity.normalized*maxVelocity;
        }

        transform.position += new Vector3(_velocity.x, _velocity.y, 0.0f)*Time.deltaTime;
        this.Animator.Play(_velocity.x > 0.0f ? "pigeon_fly_R" : "pigeon_fly_L");
    }

    public void SetHomeLedge(Ledge ledge)
    {
        this.SetCurrentLedge(ledge);
        this._homeLedge = ledge;
    }

    private void SetRandomFlyingDestination()
    {
        var towardsHome = Chance(0.5f);
        var movementVector = towardsHome ? this._homeLedge.Bounds.GetRandomPoint() : AnimalManager.Instance.GetRandomPoint();

        // MoveTowards limits the leg to 250 units per remaining retarget toward home, or 150
        // elsewhere.
        this._destination = Vector2.MoveTowards(this.transform.position, movementVector, this._flyingWaypointsLeft*(towardsHome ? 250.0f : 150.0f));
        this.SetCooldown(3.0f, 6.0f);
    }

    private void SetRandomFlyingActiveDestination()
    {
        // Home is only a candidate while its collider is enabled; otherwise a random active ledge
        // is used.
        var towardsHome = Chance(0.5f) && this._homeLedge.Collider.enabled;
        var movementVector = towardsHome ?
            this._homeLedge.Bounds.GetRandomPoint() : AnimalManager.Instance.GetRandomActiveLedge().Bounds.GetRandomPoint();

        this._destination = Vector2.MoveTowards(this.transform.position, movementVector, this._flyingWaypointsLeft * (towardsHome ? 250.0f : 150.0f));
        this.SetCooldown(3.0f, 6.0f);
    }

    public void Die()
    {
        currentState = PigeonState.Dying;
    }

    void Dying_Enter()
    {
        // Scatters every living pigeon on the ledge; this bird is already Dying and is skipped.
        foreach (var target in this._currentLedge.Pigeons)
        {
            if (!target.IsDead)
            {
                target.currentState = PigeonState.Flying;
            }
        }

        Animator.Play("pigeon_die");
        SetCooldown(0.45f);
    }

    void Dying_Tick()
    {
        if (this.HasCooldownExpired())
        {
            this.currentState = PigeonState.Dead;
        }
    }

    void Dead_Enter()
    {
        Animator.Play("pigeon_dead");
        SetCooldown(15.0f);
    }

    void Dead_Tick()
    {
        if (this.HasCooldownExpired())
        {
            // After 15 s dead the bird respawns: a ledge with no cat becomes both home and current
            // ledge, and the bird appears at a random x over it at a height of 200 to 250, then
            // flies in.
            var nextLedge = AnimalManager.Instance.GetRandomLedgeWithoutCat();
            this.SetHomeLedge(nextLedge);
            var newPosition = this._homeLedge.Bounds.GetRandomPoint();
            newPosition.y = Random.Range(200.0f, 250.0f);

            this.transform.position = newPosition;

            this.currentState = PigeonState.Flying;
        }
    }
}
