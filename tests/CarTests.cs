/*
 * Tests check the pooled car of a loaded scene and, on their own, the CarInfo, CarLights,
 * CarAutosort and CarLightSparks components. Despawning a car into the "Cars" pool settles its
 * report outcome in the shared Globals counters and flags and resets its state;
 * PrecinctScene.SpawnCar can hand back the same pooled transform, so respawn setup must not stack
 * children or components. Other tests trace the interaction checks through the TrafficCar, its
 * slot, the ticket record and the player's target state, and trace icon, animation and spark
 * timing by advancing Harness time.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class CarTests
{
    static Car Load(out PrecinctScene scene)
    {
        scene = Harness.Load();
        // Advancing 0.1 s lets the car's startup run before tests read its parts.
        Harness.Run(0.1f);
        return scene.Car.GetComponent<Car>();
    }

    static int Shadows(Car car, string wheel)
    {
        var t = car.carElementsContainer.Find(wheel);
        // Counts only direct children named wheel_shadow, so a duplicate added on respawn shows as
        // a count above one.
        return Enumerable.Range(0, t.childCount).Count(i => t.GetChild(i).name == "wheel_shadow");
    }

    [Fact]
    public void AReportedWantedCarPaysOutOnceWhenItLeavesAndComesBackWithItsParts()
    {
        var car = Load(out var scene);
        Assert.Equal(1, Shadows(car, "fwheel"));
        Assert.Equal(new Vector3(0, -8), car.carElementsContainer.Find("rwheel/wheel_shadow").localPosition);
        Assert.NotNull(car.GetComponent<CarAutosort>());
        Assert.False(car.ticket.activeSelf || car.IsOutlined());
        Assert.Equal("Idle", car.animator.CurrentStateName);
        Assert.Equal(2, scene.Camera.shadowOccluders.Count);

        // Globals carry across tests, so the values are captured first and the assertions check
        // differences.
        int police = Globals.Police, money = Globals.Money;
        car.info.wanted = true;
        car.isReported = true;
        car.isSearched = car.isChecked = car.isThiefTarget = car.isTowed = car.isReadyForTicket = car.isReadyForTow = true;
        car.GetComponentInChildren<Exhaust>().isTowed = true;
        // A wanted and reported car pays +5 police and +20 money on despawn, clears its flags and
        // its exhaust's towed flag, empties the camera's shadow occluders and sets
        // m_report_car_success.
        PoolManager.Pools["Cars"].Despawn(car.transform);
        Assert.Equal(police + 5, Globals.Police);
        Assert.Equal(money + 20, Globals.Money);
        Assert.False(car.isReported || car.isSearched || car.isChecked || car.isThiefTarget || car.isTowed);
        Assert.False(car.GetComponentsInChildren<Exhaust>(true)[0].isTowed);
        Assert.Empty(scene.Camera.shadowOccluders);
        Globals.DumpFlags();
        Assert.Matches(@"Flags: .*m_report_car_success", Harness.Log.ToString());

        // The pool returns the same transform, and a second despawn without a report leaves police
        // at +5, so the payout happens once.
        Assert.Same(car.transform, PrecinctScene.SpawnCar());
        Assert.False(car.IsBlockedByPoliceman());
        PoolManager.Pools["Cars"].Despawn(car.transform);
        Assert.Equal(police + 5, Globals.Police);
        PrecinctScene.SpawnCar();
        // After two spawns each wheel still has one shadow and the car one CarAutosort.
        Assert.Equal(1, Shadows(car, "fwheel"));
        Assert.Equal(1, Shadows(car, "rwheel"));
        Assert.Single(car.GetComponentsInChildren<CarAutosort>());
    }

    [Fact]
    public void EachCarFromThePoolHasItsOwnRecordSlotAndLights()
    {
        var first = Load(out _);
        first.info.ticketed = true;
        // The first car is ticketed and its slot has a driver, yet the second car can still be
        // ticketed, so neither the record nor the slot is shared between pooled cars.
        first.GetComponent<TrafficCar>().slot.isDriverInside = true;
        var second = PrecinctScene.SpawnCar().GetComponent<Car>();
        Assert.NotSame(first, second);
        Assert.True(second.CanBeTicketed());
        foreach (var car in new[] { first, second })
        {
            // Each car's light set, looked up by its lightsSetName, must resolve to that car's own
            // "lights/Set1/RearBad" child.
            Assert.Same(car.transform.Find("lights/Set1/RearBad").gameObject, car.GetComponentInChildren<CarLights>().lightSets[car.lightsSetName].rearBad);
        }
        Assert.DoesNotContain("Error", Harness.Log.ToString());
    }

    [Fact]
    public void ChecksFollowTheTrafficCarItsSlotTicketsAndThePoliceman()
    {
        var car = Load(out var scene);
        var traffic = car.GetComponent<TrafficCar>();
        var slot = traffic.slot;
        // Baseline: a parked car with a free slot can be used, reported and ticketed but not
        // towed.
        Assert.True(car.IsCarInteractable() && car.CanBeReported() && car.CanBeTicketed());
        Assert.False(car.CanBeTowed() || car.IsBlockedByPoliceman() || car.IsWaitingforDriver());

        // A tow car on the way blocks all three checks; a driver inside, an unparked car or a
        // missing slot each block interaction.
        slot.isTowCarComing = true;
        Assert.False(car.IsCarInteractable() || car.CanBeReported() || car.CanBeTicketed());
        slot.isTowCarComing = false;
        slot.isDriverInside = true;
        Assert.False(car.IsCarInteractable());
        slot.isDriverInside = false;
        traffic.isParked = false;
        Assert.False(car.IsCarInteractable());
        traffic.isParked = true;
        traffic.slot = null;
        Assert.False(car.IsCarInteractable() || car.CanBeTicketed());
        traffic.slot = slot;

        // A ticketed car becomes towable and stops being ticketable.
        car.info.ticketed = true;
        Assert.True(car.CanBeTowed());
        Assert.False(car.CanBeTicketed());
        car.info.ticketed = false;
        // With forceTicketsActivation off an unticketed car cannot be ticketed, so the baseline
        // ticket check depends on that slot flag.
        slot.forceTicketsActivation = false;
        Assert.False(car.CanBeTicketed());

        traffic.CurrentState = TrafficCarState.WaitForDriver;
        Assert.True(car.IsWaitingforDriver());

        // isReadyForTow alone marks the car as blocked by the policeman.
        car.isReadyForTow = true;
        Assert.True(car.IsBlockedByPoliceman());
        car.isReadyForTow = false;
        var player = scene.Game.PC;
        player.chosenCar = car;
        player.CurrentState = PlayerState.Move;
        // While the player moves to this car, targets FillOutTicket and ShowSlotMenu block it and
        // Talk does not; once the player is Idle nothing blocks.
        foreach (var (reached, blocked) in new[] { (PlayerState.FillOutTicket, true), (PlayerState.ShowSlotMenu, true), (PlayerState.Talk, false) })
        {
            player.stateWhenReached = reached;
            Assert.Equal(blocked, car.IsBlockedByPoliceman());
        }
        player.stateWhenReached = PlayerState.FillOutTicket;
        player.CurrentState = PlayerState.Idle;
        Assert.False(car.IsBlockedByPoliceman());

        Object.Destroy(traffic);
        // Object.Destroy takes effect at the end of the frame, so a frame runs before the checks.
        Engine.Frame(1.0f / 60);
        Assert.False(car.IsCarInteractable() || car.CanBeReported());
    }

    [Fact]
    public void AnInnocentReportedCarCostsThePenaltiesAndAFailFlag()
    {
        var car = Load(out _);
        // An unreported outcome is not tested here: a reported car that is not wanted costs 5
        // police and 2 people and sets m_report_car_fail.
        int police = Globals.Police, people = Globals.People;
        car.isReported = true;
        PoolManager.Pools["Cars"].Despawn(car.transform);
        Assert.Equal(police - 5, Globals.Police);
        Assert.Equal(people - 2, Globals.People);
        Globals.DumpFlags();
        Assert.Matches(@"Flags: .*m_report_car_fail", Harness.Log.ToString());
    }

    [Fact]
    public void IconsStandAboveTheCarOneAtATime()
    {
        var car = Load(out _);
        car.SetIcon(Car.Icon.Ticket);
        var ticket = GameObject.Find("marker_ticket");
        // An icon marker is placed 20 units above the car's position.
        Assert.Equal(car.transform.position + new Vector3(0, 20), ticket.transform.position);

        car.SetIcon(Car.Icon.Radio);
        // Setting a new icon deactivates the previous marker, and Icon.None leaves no active radio
        // marker.
        Assert.False(ticket.activeSelf);
        Assert.Equal(car.transform.position + new Vector3(0, 20), GameObject.Find("marker_radio").transform.position);
        car.SetIcon(Car.Icon.None);
        Assert.Null(GameObject.Find("marker_radio"));

        car.SetIcon(Car.Icon.Tow);
        // Despawning the car also removes its tow marker.
        PoolManager.Pools["Cars"].Despawn(car.transform);
        Assert.Null(GameObject.Find("marker_tow"));
    }

    [Fact]
    public void TheDoorAndAnimationsResetAfterTheirDelays()
    {
        var car = Load(out _);
        // With a delay of 1 the door opens with the open sound and closes with the close sound by
        // 1.1 s; with no argument it is still open after 3 s.
        car.OpenCloseAnimation(1);
        Assert.Equal("Open", car.animator.CurrentStateName);
        Assert.Contains("[Sounds] Play_Car_Door_Open from car", Harness.Log.ToString());
        Harness.Run(1.1f);
        Assert.Equal("Idle", car.animator.CurrentStateName);
        Assert.Contains("[Sounds] Play_Car_Door_Close from car", Harness.Log.ToString());

        car.OpenCloseAnimation();
        Harness.Run(3);
        Assert.Equal("Open", car.animator.CurrentStateName);

        // A 0.5 s animation is back at Idle by 0.6 s.
        car.SetAnimation(Car.Animations.Lights, 0.5f);
        Assert.Equal("Lights", car.animator.CurrentStateName);
        Harness.Run(0.6f);
        Assert.Equal("Idle", car.animator.CurrentStateName);

        // Traced timeline: Idle at 0.9 s, Towed at 1.1 s and 1.4 s, Idle again at 1.6 s, so Towed
        // plays from about 1 s for about 0.5 s.
        car.StartCoroutine(car.SetAnimationWithStartDelay(Car.Animations.Towed, 1, 0.5f));
        Harness.Run(0.9f);
        Assert.Equal("Idle", car.animator.CurrentStateName);
        Harness.Run(0.2f);
        Assert.Equal("Towed", car.animator.CurrentStateName);
        Harness.Run(0.3f);
        Assert.Equal("Towed", car.animator.CurrentStateName);
        Harness.Run(0.2f);
        Assert.Equal("Idle", car.animator.CurrentStateName);
    }

    [Fact]
    public void OutlineLayersSignalsSparksAndInfo()
    {
        var car = Load(out _);
        car.SetOutline(true);
        Assert.True(car.IsOutlined());
        car.SetOutline(false);
        Assert.False(car.IsOutlined());

        car.ChangeLayer("Towed cars");
        // ChangeLayer moves every sprite under carElementsContainer to the named sorting layer.
        Assert.All(car.carElementsContainer.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal("Towed cars", r.sortingLayerName));

        car.SetSignals(true);
        Assert.True(car.signals.gameObject.activeSelf);
        car.SetSignals(false);
        Assert.False(car.signals.gameObject.activeSelf);

        // ShowSparks(0.5f) keeps the sparks hidden at 0.4 s and plays car_sparks by 0.6 s;
        // HideSparks deactivates them at once.
        car.StartCoroutine(car.ShowSparks(0.5f));
        Harness.Run(0.4f);
        Assert.False(car.sparks.gameObject.activeSelf);
        Harness.Run(0.2f);
        Assert.Equal("car_sparks", car.sparks.CurrentStateName);
        car.HideSparks();
        Assert.False(car.sparks.gameObject.activeSelf);

        car.DumpInfo();
        // The park and paid times come from the scene's car record.
        Assert.Contains("[Car] Name: car_01 Tires: good Lights: good Park Time: 930 Paid Time 1030", Harness.Log.ToString());
        Assert.Contains("[Car] FrontL: True FrontR: True RearL: True RearR: True", Harness.Log.ToString());
    }

    [Fact]
    public void CarInfoCopiesShareListsButNotLights()
    {
        var info = new CarInfo { name = "a", passengers = new List<string> { "p" } };
        // The copy gets its own name and light set but shares the passengers list, so the original
        // ends with two passengers and its front-left light still on.
        var copy = info.DeepCopy();
        copy.name = "b";
        copy.passengers.Add("q");
        copy.lightSet.frontL = false;
        Assert.Equal("a", info.name);
        Assert.Equal(2, info.passengers.Count);
        Assert.True(info.lightSet.frontL);
    }

    [Fact]
    public void CarLightsKeyEachSetByItsName()
    {
        Harness.Start();
        var lights = new GameObject("lights");
        // Children are built while the object is inactive, so they exist before CarLights collects
        // them on activation; sets are keyed by child name in child order.
        lights.SetActive(false);
        var component = lights.AddComponent<CarLights>();
        foreach (var set in new[] { "Set1", "Set2" })
        {
            var child = new GameObject(set);
            child.transform.SetParent(lights.transform);
            foreach (var light in new[] { "FrontGood", "FrontBad", "RearGood", "RearBad" }) new GameObject(light).transform.SetParent(child.transform);
        }
        lights.SetActive(true);

        Assert.Equal(new[] { "Set1", "Set2" }, component.lightSets.Keys);
        Assert.Same(lights.transform.Find("Set2/RearBad").gameObject, component.lightSets["Set2"].rearBad);
        Assert.Same(lights.transform.Find("Set1/FrontGood").gameObject, component.lightSets["Set1"].frontGood);
    }

    [Fact]
    public void CarAutosortHoldsTheOrdersRecordedAtStart()
    {
        Harness.Start();
        var car = new GameObject("car", typeof(SpriteRenderer));
        var sprite = car.GetComponent<SpriteRenderer>();
        sprite.sortingOrder = 5;
        var autosort = car.AddComponent<CarAutosort>();
        // Trace: the first frame after adding records order 5, and an outside change to 9 then
        // survives frames; calling SetValue(true) again restores 5 on the next frame,
        // SetValue(false) restores 5 at once, and a later change to 7 is left alone.
        autosort.SetValue(true);
        Engine.Frame(1.0f / 60);
        sprite.sortingOrder = 9;
        Engine.Frame(1.0f / 60);
        Assert.Equal(9, sprite.sortingOrder);

        autosort.SetValue(true);
        Engine.Frame(1.0f / 60);
        Assert.Equal(5, sprite.sortingOrder);
        sprite.sortingOrder = 9;
        autosort.SetValue(false);
        Assert.Equal(5, sprite.sortingOrder);
        sprite.sortingOrder = 7;
        Engine.Frame(1.0f / 60);
        Assert.Equal(7, sprite.sortingOrder);
    }

    [Fact]
    public void SparksPickASpeedOnEachEnable()
    {
        // The seed makes the random speeds repeatable; each of five activations must pick a speed
        // within minSpeed..maxSpeed, and at least two picks must differ.
        Harness.Start(11);
        var sparks = new GameObject("sparks", typeof(Animator));
        sparks.SetActive(false);
        var component = sparks.AddComponent<CarLightSparks>();
        var speeds = new List<float>();
        for (var i = 0; i < 5; i++)
        {
            sparks.SetActive(true);
            speeds.Add(sparks.GetComponent<Animator>().speed);
            sparks.SetActive(false);
        }
        Assert.All(speeds, s => Assert.InRange(s, component.minSpeed, component.maxSpeed));
        Assert.True(speeds.Distinct().Count() > 1);
    }
}
