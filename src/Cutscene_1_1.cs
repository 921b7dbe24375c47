/*
 * Scripts the drive-by cutscene as a StateKitLite state machine whose State_Enter, State_Tick and
 * State_Exit methods are found by name. Setup places the scene and starts the conversation.
 * ArriveSuspectCar then waits out arriveDelay and lets FixedUpdate drive the car toward the
 * policeman, and braking near him starts Gunfight, a timed run of animations and particles that
 * ends by entering Exit. Exit sends the "cutscene:1_2" reward and removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Prime31.StateKitLite;

public class Cutscene_1_1 : StateKitLite<Cutscene_1_1_States>
{

    [Header("Car")]
    public float carMinSpeed = 100;
    public float carMaxSpeed = 230;
    public float distanceToSlowDown = 170;
    public float carAcceleration = 4;
    public float carBrakes = 4;
    public float carDistanceToPC = 800;

    [Header("Cutscene order")]
    public float showBanditsAfter = 0.25f;
    public float showRicochetsAfter = 0.75f;
    public float kellyHidesAfter = 0.25f;
    public float mikeDiesAfter = 2;
    public float hideRicochetsAfter = 2;
    public float kellyShootsAfter = 1;

    [Header("Cutscene")]
    public float cutsceneEndsAfter = 4;


    private Transform suspectCar;
    private ParticleSystem ricochets;
    private TrafficManager tm;
    private Transform policeman;
    private Transform player;
    private float carCurrentSpeed;
    private bool isGunfight;

    public float arriveDelay;
    private bool isArriving;

    protected override void Awake()
    {
        base.Awake();

        // The machine starts in Initialized and nothing in this class leaves it, so another caller
        // must use ChangeState.
        initialState = Cutscene_1_1_States.Initialized;
    }

    public void ChangeState(Cutscene_1_1_States state)
    {
        currentState = state;
    }

    private void Setup_Enter()
    {
        var mikeSpawn = SpawnPointsPool.GetSpawn("cutscene_mike");
        transform.position = new Vector3(mikeSpawn.position.x, mikeSpawn.position.y, 0);
        var originalMike = GameObject.Find("mike");
        // The IsSpawned check means only a "mike" object that belongs to the People pool is
        // despawned; one with that name outside the pool is left alone.
        if (originalMike != null && PoolManager.Pools["People"].IsSpawned(originalMike.transform))
        {
            PoolManager.Pools["People"].Despawn(originalMike.transform);
        }
        ricochets = transform.Find("ricochets").GetComponent<ParticleSystem>();
        tm = Game.Instance.trafficManager;

        suspectCar = transform.Find("suspect_car");
        suspectCar.transform.position = new Vector3(carDistanceToPC, tm.parkingLane.start.y);
        policeman = transform.Find("policeman");
        player = transform.Find("player/PlayerAvatar");

        currentState = Cutscene_1_1_States.ArriveSuspectCar;

        StartCoroutine("StartDialog");

        // This overwrites any inspector value, so the car waits 4 s of scaled time after
        // ArriveSuspectCar begins.
        arriveDelay = 4f;
    }

    IEnumerator StartDialog()
    {
        yield return new WaitForSecondsUnscaled(1);
        Game.Instance.conversations.Talk(Game.Instance.PC.AvatarTransform.gameObject, null, "e_01_mike_4pm");
    }

    private void ArriveSuspectCar_Enter()
    {
        carCurrentSpeed = carMaxSpeed;
    }

    private void FixedUpdate()
    {
        if (isArriving)
        {
            // The target point is 50 units right of the policeman. Beyond distanceToSlowDown the
            // car accelerates toward carMaxSpeed, and since ArriveSuspectCar_Enter already set max
            // speed, it normally just holds it.
            if (Vector2.Distance(suspectCar.transform.position, policeman.position + Vector3.right * 50f) > distanceToSlowDown)
            {
                if (carCurrentSpeed < carMaxSpeed)
                {
                    carCurrentSpeed += carAcceleration;
                }
            }
            else if (carCurrentSpeed > carMinSpeed)
            {
                // Braking happens once per fixed step. From 230 at 4 per step the speed runs 226,
                // 222 and so on down to 102, then 98, and stays at 98 below carMinSpeed. Gunfight
                // is started on each braking step, but its isGunfight guard lets only the first
                // through.
                carCurrentSpeed -= carBrakes;
                StartCoroutine(Gunfight());
            }

            suspectCar.transform.Translate(new Vector3(-carCurrentSpeed, 0, 0) * Time.fixedDeltaTime);
        }
    }

    private void ArriveSuspectCar_Tick()
    {
        if (arriveDelay > 0)
        {
            arriveDelay -= Time.deltaTime;
            return;
        }

        if (isArriving) return;

        // isArriving gates both this one-time sound and the movement in FixedUpdate.
        // ArriveSuspectCar_Exit clears it, which stops the car.
        Sounds.PostEvent("Play_DriveBy", player.gameObject);
        isArriving = true;
    }

    private void ArriveSuspectCar_Exit()
    {
        isArriving = false;
    }

    IEnumerator Gunfight()
    {
        if (isGunfight) yield break;
        isGunfight = true;

        var policemanAnimator = policeman.GetComponent<Animator>();
        var playerAnimator = player.GetComponent<Animator>();

        // With default values the sequence takes 0.25+0.75+0.25+2+2+1+4 = 10.25 s. Every wait uses
        // WaitForSecondsUnscaled except the one before the ricochets stop, which uses Unity's
        // scaled WaitForSeconds.
        yield return new WaitForSecondsUnscaled(showBanditsAfter);
        suspectCar.GetComponent<Car>().gang.GetComponent<Animator>().Play("gang_driveby");
        yield return new WaitForSecondsUnscaled(showRicochetsAfter);
        ricochets.Play();
        yield return new WaitForSecondsUnscaled(kellyHidesAfter);
        playerAnimator.Play("player_hiding");
        yield return new WaitForSecondsUnscaled(mikeDiesAfter);
        policemanAnimator.Play("Dying");
        yield return new WaitForSeconds(hideRicochetsAfter);
        ricochets.Stop();
        yield return new WaitForSecondsUnscaled(kellyShootsAfter);
        playerAnimator.Play("player_hide_shoot");
        yield return new WaitForSecondsUnscaled(cutsceneEndsAfter);

        currentState = Cutscene_1_1_States.Exit;
    }

    private void Exit_Enter()
    {
        Globals.Rewards(new List<string> { "cutscene:1_2" });
        // Destroy(this) removes only this component, leaving the cutscene objects in place.
        Destroy(this);
    }
}
