/*
 * Drives one pooled car. It holds the paths used by the characters who deal with it, its CarInfo
 * data, and the flags for what has been done to it. When spawned, it does one-time setup (wheel
 * shadows, CarAutosort, sprite list), then per-spawn resets and shadow-occluder registration. When
 * despawned, it clears its flags, pays out or penalises a pending report, unregisters occluders
 * and returns any marker to its pool. The ticket, tow and report checks all go through
 * IsCarInteractable, which reads the sibling TrafficCar and its slot. Animations are played by
 * hashes cached in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SWS;
using PathologicalGames;
using System.Linq;
using System;

public class Car : MonoBehaviour
{
    public string lightsSetName = "Set1";

    [Header("Paths")]
    public PathManager driverPath;
    public PathManager tiresPath;
    public PathManager lightsPath;
    public PathManager platesPath;
    public PathManager searchPath;
    public PathManager ticketPath;

    public PathManager garbagemanApproach;
    public PathManager garbagemanThrow;
    public PathManager garbagemanLeave;
    public PathManager garbagemanNextBag;
    public PathManager towPath;
    public PathManager arrestApproachPath;
    public PathManager arrestReturnPath;
    public PathManager arrestPrisonerPath;
    public PathManager robberyDriver;
    public PathManager robberyPassenger;
    public PathManager tiresReturnPath;
    public PathManager firemanPath_1;
    public PathManager firemanPath_2;
    public PathManager firemanPath_3;
    [Header("")]
    public GameObject ticket;
    public GameObject outline;
    public CarInfo info;
    public Animator sparks;
    public Animator animator;
    public SpriteRenderer frontWheel;
    public List<GameObject> passengerSpawns;
    public CarSignals signals;
    public GameObject gang;

    public string dbEntry;

    [HideInInspector]
    public bool isThiefTarget;
    [HideInInspector]
    public bool isTowed;
    [HideInInspector]
    public bool isReadyForTicket;
    [HideInInspector]
    public bool isReadyForTow;
    [HideInInspector]
    public bool isSearched;
    [HideInInspector]
    public bool isChecked;
    [HideInInspector]
    public bool isReported;


    [HideInInspector]
    public CarAutosort autosort;

    public Transform carElementsContainer;

    [SerializeField] private SpriteRenderer[] carElements;

    /// <summary>
    /// Filled in Awake with Animator.StringToHash of each enum name, so Animations.Open plays the
    /// animator state named "Open"; the state names must match the enum exactly.
    /// </summary>
    private Dictionary<Car.Animations, int> animations = new Dictionary<Animations, int>();

    private void Awake()
    {
        // Every enum value is hashed, so a new Animations member gets an entry automatically.
        foreach (Car.Animations a in Enum.GetValues(typeof(Car.Animations)))
        {
            animations[a] = Animator.StringToHash(a.ToString());
        }
    }

    /// <summary>
    /// carElements is replaced on first spawn by all SpriteRenderers under carElementsContainer,
    /// inactive ones included; without a container, the serialized array is used as set in the
    /// inspector.
    /// </summary>
    public void ChangeLayer(string layerName)
    {
        for (int i = 0; i < carElements.Length; i++)
        {
            carElements[i].sortingLayerName = layerName;
        }
    }

    public void DumpInfo()
    {
        Debug.LogFormat("[Car] Name: {0} Tires: {1} Lights: {2} Park Time: {3} Paid Time {4}", info.name, info.tires, info.lights, info.parkTime, info.paidTime);
        Debug.LogFormat("[Car] FrontL: {0} FrontR: {1} RearL: {2} RearR: {3}", info.lightSet.frontL, info.lightSet.frontR, info.lightSet.rearL, info.lightSet.rearR);
    }

    /// <summary>
    /// Transform of the marker spawned from the "Markers" pool; null while no icon is shown.
    /// </summary>
    private Transform _iconHandle;

    /// <summary>
    /// Guards the one-time setup in OnSpawned, because a pooled car is spawned many times.
    /// </summary>
    private bool shadowsAdded = false;

    private GameObject frontWheelObj;
    private GameObject rearWheelObj;
    private CarWheels[] wheels;
    /// <summary>
    /// Needs CarWheels children named exactly "rwheel" and "fwheel"; First throws
    /// InvalidOperationException if either is absent.
    /// </summary>
    private void AddWheelShadows()
    {
        wheels = gameObject.transform.GetComponentsInChildren<CarWheels>();
        rearWheelObj = wheels.First(w => w.gameObject.name == "rwheel").gameObject;
        frontWheelObj = wheels.First(w => w.gameObject.name == "fwheel").gameObject;
        CreateWheelShadow(frontWheelObj);
        CreateWheelShadow(rearWheelObj);
    }

    private void CreateWheelShadow(GameObject wheel)
    {
        var wheelShadow = PoolManager.Pools["Shadows"].Spawn("wheel_shadow");
        var bounds = wheel.GetComponent<SpriteRenderer>().sprite.bounds;
        wheelShadow.SetParent(wheel.transform);
        // Puts the shadow at the wheel sprite's lower edge, raised 2 units: a sprite with
        // extents.y 10 gives local y = -8.
        wheelShadow.localPosition = new Vector3(0, -bounds.extents.y + 2, 0);
    }

    public bool IsOutlined()
	{
        // False when no outline is assigned, and also when the outline or a parent is inactive.
        return outline && outline.activeInHierarchy;
	}

    /// <summary>
    /// Does nothing without an outline, and calls SetActive only when the requested state differs
    /// from activeInHierarchy.
    /// </summary>
    public void SetOutline(bool value)
    {
        if (!outline)
        {
            return;
        }
        if (value)
        {
            if (!outline.activeInHierarchy)
            {
                outline.SetActive(true);
            }
        }
        else
        {
            if (outline.activeInHierarchy)
            {
                outline.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True if the car is already marked for tow or ticket. Also true if the player chose this car
    /// (matched by instance ID) and is still moving to it in order to fill out a ticket or open the
    /// slot menu.
    /// </summary>
    public bool IsBlockedByPoliceman()
    {
        Player player = Game.Instance.PC;
		if (isReadyForTow || isReadyForTicket) {
			return true;
		}
		if (player.chosenCar != null &&
			player.chosenCar.GetInstanceID() == GetInstanceID()) {
			if (player.CurrentState == PlayerState.Move &&
				player.stateWhenReached == PlayerState.FillOutTicket) {
				return true;
			}
			if (player.CurrentState == PlayerState.Move &&
				player.stateWhenReached == PlayerState.ShowSlotMenu) {
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Coroutine, so it must be run with StartCoroutine. It waits delay seconds, then enables the
    /// sparks object and plays its "car_sparks" state.
    /// </summary>
    public IEnumerator ShowSparks(float delay)
    {
        yield return new WaitForSeconds(delay);
        sparks.gameObject.SetActive(true);
        sparks.Play("car_sparks");
    }

    public void HideSparks()
    {
        sparks.gameObject.SetActive(false);
    }

	/// <summary>
	/// True only while the sibling TrafficCar is in the WaitForDriver state.
	/// </summary>
	public bool IsWaitingforDriver() {
		if (GetComponent<TrafficCar> ().CurrentState == TrafficCarState.WaitForDriver)
			return true;
		return false;
	}

	/// <summary>
	/// The car is interactable only if it has a TrafficCar with a slot, no tow car is coming to
	/// that slot, it is parked, and no driver is inside. Any failed test returns false.
	/// </summary>
	public bool IsCarInteractable() {
        var c = GetComponent<TrafficCar>();

		if (c == null) {
            return false;
        }
        if (c.slot == null) {
            return false;
        }
        if (c.slot.isTowCarComing) {
            return false;
        }
        if (!c.isParked) {
            return false;
        }
        if (c.slot.isDriverInside) {
            return false;
        }
        return true;
	}

	/// <summary>
	/// Reporting currently needs nothing beyond IsCarInteractable.
	/// </summary>
	public bool CanBeReported() {
        if (!IsCarInteractable()) {
            return false;
        }
        return true;
	}

	/// <summary>
	/// Towing additionally needs the car to have been ticketed already.
	/// </summary>
	public bool CanBeTowed() {
        if (!IsCarInteractable()) {
            return false;
        }
        var c = GetComponent<TrafficCar>();
        if (c == null) {
            return false;
        }
		if (!info.ticketed) {
            return false;
        }
        return true;
	}

	/// <summary>
	/// Ticketing needs an unticketed car whose slot has forceTicketsActivation set. The slot is
	/// known to exist here because IsCarInteractable checked it.
	/// </summary>
	public bool CanBeTicketed() {
        if (!IsCarInteractable()) {
            return false;
        }
        var c = GetComponent<TrafficCar>();
        if (c == null) {
            return false;
        }
        if (info.ticketed) {
            return false;
        }
		if (c.slot.forceTicketsActivation == false) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// These names are hashed into animator state names in Awake, so renaming a member means
    /// renaming the matching animator state.
    /// </summary>
    public enum Animations { Idle, Stop, Start, Open, Towed, Lights ,
        Towing, StartTowing, Go }

    /// <summary>
    /// Restarts Open from its first frame and plays the door-open sound. A nonzero delay schedules
    /// CloseAnimation through Invoke; with 0 the animator stays in Open.
    /// </summary>
    public void OpenCloseAnimation(float delay = 0)
    {
        animator.Play(animations[Animations.Open], -1, 0.0f);  // force to first frame of animation
        Sounds.PostEvent("Play_Car_Door_Open", gameObject);
        if (delay != 0f)
        {
            Invoke("CloseAnimation", delay);
        }
    }

    void CloseAnimation()
    {
        animator.Play(animations[Animations.Idle]);
        Sounds.PostEvent("Play_Car_Door_Close", gameObject);
    }

    public void SetSignals(bool value)
    {
        if (signals != null)
        {
            signals.SetValue(value);
        }
    }

    /// <summary>
    /// Restarts the state from normalized time 0. A nonzero animResetDelay schedules ResetAnimation
    /// through Invoke, and resets scheduled by earlier calls are not cancelled here.
    /// </summary>
    public void SetAnimation(Animations anim, float animResetDelay = 0f)
    {
        if (!animator)
        {
            return;
        }

        animator.Play(animations[anim], -1, 0.0f);  // force to first frame of animation

        if (animResetDelay != 0f)
        {
            Invoke("ResetAnimation", animResetDelay);
        }
    }

    /// <summary>
    /// Same effect as SetAnimation, but the start delay and the reset delay both run inside this
    /// coroutine instead of using Invoke.
    /// </summary>
    public IEnumerator SetAnimationWithStartDelay(Animations anim, float startDelay, float animResetDelay = 0f)
    {
        if (!animator)
        {
            yield break;
        }

        yield return new WaitForSeconds(startDelay);

        animator.Play(animations[anim], -1, 0.0f);  // force to first frame of animation

        if (animResetDelay != 0f)
        {
            yield return new WaitForSeconds(animResetDelay);
            ResetAnimation();
        }
    }

    /// <summary>
    /// Passes a zero delay, so returning to Idle schedules no further reset.
    /// </summary>
    public void ResetAnimation()
    {
       SetAnimation(Animations.Idle, 0f);
    }

    /// <summary>
    /// Runs when the pool spawns the car: one-time setup first, then the resets needed on every
    /// reuse.
    /// </summary>
    private void OnSpawned()
    {
        if (!shadowsAdded)
        {
            AddWheelShadows();

            // Reuses a CarAutosort already on the prefab, or adds one.
            autosort = gameObject.GetComponent<CarAutosort>();
            if (autosort == null)
            {
                autosort = gameObject.AddComponent<CarAutosort>();
            }

            if (carElementsContainer)
            {
                carElements = carElementsContainer.GetComponentsInChildren<SpriteRenderer>(true);
            }

            shadowsAdded = true;
        }

        if (ticket != null)
        {
            ticket.SetActive(false);
        }
        if (outline != null)
        {
            outline.SetActive(false);
        }

        SetAnimation(Animations.Idle, 0.0f);

        // Registers the active sprites tagged "CarBody" with the game camera as shadow occluders;
        // OnDespawned removes them the same way.
        var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; ++i)
        {
            var sprite = sprites[i];
            if (sprite.tag == "CarBody")
            {
                Game.Instance.gameCamera.AddShadowOccluder(sprite.gameObject);
            }
        }
    }

    /// <summary>
    /// Clears the per-visit flags so a reused car starts fresh. isReported is settled separately
    /// below.
    /// </summary>
    private void OnDespawned()
    {
        isSearched = false;
        isChecked = false;
        isThiefTarget = false;
        isTowed = false;
        isReadyForTicket = false;
        isReadyForTow = false;

        var exhaust = GetComponentInChildren<Exhaust>();
        if (exhaust != null)
        {
            exhaust.isTowed = false;
        }

        // A report is resolved only at despawn. A wanted car grants reportRewards and sets the
        // success daily flag; any other car applies reportPenalties and the fail flag. The flag is
        // then cleared so a respawn does not pay out again.
        if (isReported)
        {
            if (info.wanted)
            {
                Globals.Rewards(info.reportRewards);
                Globals.SetDailyFlag("m_report_car_success");
            }
            else
            {
                Globals.Rewards(info.reportPenalties);
                Globals.SetDailyFlag("m_report_car_fail");
            }
            isReported = false;
        }

        var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; ++i)
        {
            var sprite = sprites[i];
            if (sprite.tag == "CarBody")
            {
                Game.Instance.gameCamera.RemoveShadowOccluder(sprite.gameObject);
            }
        }

        if (_iconHandle != null)
        {
            ClearIcon();
        }
    }

    public enum Icon
    {
        None,
        Ticket,
        Radio,
        Tow,
    }

    /// <summary>
    /// Clears any current marker first, so a car shows at most one. Icon.None shows nothing. The
    /// marker is placed 20 units above the car's position at that moment and is not parented to it.
    /// </summary>
    public void SetIcon(Icon icon)
    {
        ClearIcon();

        string iconName;
        switch (icon)
        {
            case Icon.Ticket:
                iconName = "marker_ticket";
                break;
            case Icon.Radio:
                iconName = "marker_radio";
                break;
            case Icon.Tow:
                iconName = "marker_tow";
                break;
            default:
                return;
        }

        _iconHandle = PoolManager.Pools["Markers"].Spawn(iconName);
        _iconHandle.position = transform.position + new Vector3(0f, 20f);
    }

    /// <summary>
    /// Returns the marker to the "Markers" pool and drops the handle; it does nothing when no
    /// marker is shown.
    /// </summary>
    private void ClearIcon()
    {
        if (_iconHandle != null)
        {
            PoolManager.Pools["Markers"].Despawn(_iconHandle);
            _iconHandle = null;
        }
    }
}
