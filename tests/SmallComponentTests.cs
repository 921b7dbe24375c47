/*
 * Tests for small standalone components, each put on its own new GameObject by Make. Make can
 * leave the object inactive, so its Awake and OnEnable wait until it is activated. Harness.Start
 * resets the simulated engine without loading a scene, and Engine.Frame advances exactly one frame
 * of the given length.
 */
using UnityEngine;
using Xunit;

public class SmallComponentTests
{
    static T Make<T>(bool active = true) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    [Fact]
    public void SpecialQueueIsFirstInFirstOutAndRemovesTheFirstMatch()
    {
        var queue = new SpecialQueue<string>();
        foreach (var s in new[] { "a", "b", "a", "c" }) queue.Enqueue(s);
        // Remove takes out only the first "a", leaving b, a, c in queue order. Removing a missing
        // item returns false and leaves the count unchanged.
        Assert.True(queue.Remove("a"));
        Assert.False(queue.Remove("x"));
        Assert.Equal(3, queue.Count);
        Assert.Equal("b", queue.Peek());
        Assert.Equal("b", queue.Dequeue());
        Assert.Equal("a", queue.Dequeue());
        Assert.Equal("c", queue.Dequeue());
        Assert.Equal(0, queue.Count);
    }

    [Fact]
    public void MoveVectorGivesTheDirectionAndSpeedOfEachFrame()
    {
        Harness.Start();
        var mover = Make<MoveVector>();
        mover.transform.position = new Vector3(10, 10);
        // The first frame has no earlier position, so it reads zero. A move of (3,4) in 0.1 s
        // gives the unit direction (0.6,0.8) and a speed of 5/0.1 = 50, and a frame without
        // movement gives zero for both.
        Engine.Frame(0.1f);
        Assert.Equal(Vector3.zero, mover.GetMoveVector);
        mover.transform.position = new Vector3(13, 14);
        Engine.Frame(0.1f);
        Assert.Equal(new Vector3(0.6f, 0.8f), mover.GetMoveVector);
        Assert.Equal(50, mover.GetSpeed, 3);
        Engine.Frame(0.1f);
        Assert.Equal(Vector3.zero, mover.GetMoveVector);
        Assert.Equal(0, mover.GetSpeed);
    }

    [Fact]
    public void ABulletFliesRightOnlyAfterInitAndGoesNearItsTarget()
    {
        Harness.Start();
        var bullet = Make<Bullet>();
        // Before Init, the bullet stays at the origin. After Init toward (600,0), it is near x 250
        // after 0.5 s, a pace of 500 units per second, and it is destroyed within the next 0.6 s.
        Harness.Run(0.5f);
        Assert.Equal(Vector3.zero, bullet.transform.position);
        bullet.Init(new Vector2(600, 0));
        Harness.Run(0.5f);
        Assert.Equal(250, bullet.transform.position.x, 1);
        Assert.True(bullet != null);
        Harness.Run(0.6f);
        Assert.True(bullet == null);
    }

    [Fact]
    public void TheSteamBannerStaysOnlyInExpoMode()
    {
        Harness.Load();
        Engine.Frame(1.0f / 60);
        Assert.Null(GameObject.Find("AvailableOnSteam"));

        // Expo mode counts when the scene loads. It is switched off right after the load so it
        // does not carry into other tests, and the banner stays.
        GameSettings.ExpoMode = true;
        Harness.Load();
        Harness.Run(0.1f);
        GameSettings.ExpoMode = false;
        Assert.NotNull(GameObject.Find("AvailableOnSteam"));
    }

    [Fact]
    public void AutoRemoveGoesAsItWakesAndDestroyItselfOnItsFirstUpdate()
    {
        Harness.Start();
        // One frame removes both: AutoRemove's object as it wakes on activation, and DestroyItself
        // on its first Update once enabled.
        var removed = Make<AutoRemove>(false);
        var destroyed = Make<DestroyItself>();
        destroyed.enabled = false;
        Engine.Frame(1.0f / 60);
        Assert.True(removed != null && destroyed != null);

        removed.gameObject.SetActive(true);
        destroyed.enabled = true;
        Engine.Frame(1.0f / 60);
        Assert.True(removed == null && destroyed == null);
    }

    [Fact]
    public void ActivityTestLogsEachCallbackOnce()
    {
        Harness.Start();
        var activity = Make<ActivityTest>();
        Harness.Run(0.1f);
        activity.gameObject.SetActive(false);
        // Each callback is logged exactly once, in engine order: although 0.1 s spans several
        // frames, Update is logged only once.
        Assert.Equal("[Activity Test] Awake()\n[Activity Test] OnEnable()\n[Activity Test] Start()\n[Activity Test] Update()\n[Activity Test] OnDisable()\n",
            Harness.Log.ToString().Replace("\r", ""));
    }
}
