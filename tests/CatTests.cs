/*
 * Tests load scenes with cats, tell ledge cats from ground cats by the sign of their y position,
 * and advance Harness time to watch hunting, walking and shadow registration. LedgeCat pairs a
 * ledge cat with its nearest ledge, and PigeonOn spawns a pooled pigeon on that ledge and gives it
 * that ledge as home. Harness.RunUntil runs frames until a condition holds or the time limit
 * passes and reports which happened.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class CatTests
{
    static readonly string[] IdleAnimations = { "cat_idle", "cat_stand_L", "cat_stand_R" };

    static Cat LedgeCat(PrecinctScene scene, out Ledge ledge)
    {
        // Cats above y = 0 sit on ledges; the ledge found this way must report the same cat.
        var cat = Object.FindObjectsOfType<Cat>().First(c => c.transform.position.y > 0);
        ledge = scene.Animals.GetNearestLedge(cat.transform.position, true, true);
        return cat;
    }

    static Pigeon PigeonOn(Ledge ledge, float x)
    {
        var pigeon = PoolManager.Pools["Animals"].Spawn("pigeon").GetComponent<Pigeon>();
        // The pigeon is placed at the ledge's centre height at the given x, and its home ledge is
        // set before any hunt begins.
        pigeon.transform.position = new Vector3(x, ledge.Bounds.center.y);
        pigeon.SetHomeLedge(ledge);
        return pigeon;
    }

    [Fact]
    public void ALedgeCatKillsAPigeonOnItsLedgeAndThePigeonComesBack()
    {
        var scene = Harness.Load(3);
        Harness.Run(0.1f);
        var cat = LedgeCat(scene, out var ledge);
        Assert.Same(cat, ledge.Cat);

        var pigeon = PigeonOn(ledge, ledge.Bounds.min.x);
        Assert.True(Harness.RunUntil(() => pigeon.IsDead, 4));
        // The kill must happen within 4 s with the cat no more than 0.5 units from the pigeon.
        Assert.True(Vector2.Distance(cat.transform.position, pigeon.transform.position) <= 0.5f);
        Harness.Run(0.5f);
        Assert.Equal("pigeon_dead", pigeon.GetComponent<Animator>().CurrentStateName);
        Assert.Contains(cat.GetComponent<Animator>().CurrentStateName, IdleAnimations);

        // About 15 s after death the pigeon is back alive, airborne, at a height between 150 and
        // 250.
        Harness.Run(15.2f);
        Assert.False(pigeon.IsDead);
        Assert.False(pigeon.IsGrounded);
        Assert.InRange(pigeon.transform.position.y, 150, 250);
    }

    [Fact]
    public void AGroundCatWalksToAnotherSpawnAndIdlesThere()
    {
        var scene = Harness.Load(2);
        Harness.Run(0.1f);
        var cat = Object.FindObjectsOfType<Cat>().First(c => c.transform.position.y < 0);
        // Skip(1) drops the CatSpawns root itself, which GetComponentsInChildren includes first.
        var spawns = scene.Animals.CatSpawns.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.position).ToList();
        var start = cat.transform.position;
        Assert.Contains(start, spawns);
        Assert.Equal("Actors", cat.GetComponent<SpriteRenderer>().sortingLayerName);
        // A ground cat sorts on Actors and is a shadow caster until it is deactivated.
        Assert.Contains(cat.GetComponent<SpriteRenderer>(), scene.Game.shadows.casters);

        var animator = cat.GetComponent<Animator>();
        Assert.True(Harness.RunUntil(() => animator.CurrentStateName.Contains("_walk_") || animator.CurrentStateName.Contains("_run_"), 30));
        Assert.True(Harness.RunUntil(() => IdleAnimations.Contains(animator.CurrentStateName), 30));
        Harness.Run(0.1f);
        Assert.Contains(cat.transform.position, spawns);
        // The cat must idle on a different spawn more than 5 units from where it started.
        Assert.True(Vector2.Distance(start, cat.transform.position) > 5);

        cat.gameObject.SetActive(false);
        Assert.DoesNotContain(cat.GetComponent<SpriteRenderer>(), scene.Game.shadows.casters);
    }

    [Fact]
    public void LedgeCatsTakeOneGroupEachAndCastNoShadow()
    {
        var scene = Harness.Load(4);
        Harness.Run(0.1f);
        // Three ledge cats each take a different ledge group, none of them a group containing 611,
        // 621 or 631, and the ledges611 colliders stay enabled.
        var groups = Object.FindObjectsOfType<Cat>().Where(c => c.transform.position.y > 0)
            .Select(c => scene.Animals.GetNearestLedge(c.transform.position, true, true).Group).ToList();
        Assert.Equal(3, groups.Count);
        Assert.Equal(3, groups.Distinct().Count());
        Assert.DoesNotContain(groups, g => g.Contains("611") || g.Contains("621") || g.Contains("631"));
        Assert.Equal(3, scene.Game.shadows.casters.Count);
        Assert.True(scene.Animals.ledges611.All(l => l.Collider.enabled));
    }

    [Fact]
    public void AChaseEndsWhenThePigeonTakesOff()
    {
        var scene = Harness.Load(3);
        Harness.Run(0.1f);
        var cat = LedgeCat(scene, out var ledge);
        var animator = cat.GetComponent<Animator>();
        var pigeon = PigeonOn(ledge, ledge.Bounds.max.x);
        // Cat at the ledge's left end and pigeon at its right end, so the hunt starts running
        // right.
        cat.transform.position = new Vector3(ledge.Bounds.min.x, ledge.Bounds.center.y);
        Engine.Frame(1.0f / 60);

        cat.Hunt(pigeon);
        Assert.Equal("cat_run_R", animator.CurrentStateName);
        // A pigeon taking off ends the chase within 0.05 s, leaves it alive, and the cat can start
        // a new hunt.
        pigeon.ChangeState(PigeonState.Flying);
        Harness.Run(0.05f);
        Assert.Contains(animator.CurrentStateName, IdleAnimations);
        Assert.False(pigeon.IsDead);

        var next = PigeonOn(ledge, ledge.Bounds.center.x);
        cat.Hunt(next);
        Assert.StartsWith("cat_run_", animator.CurrentStateName);
    }

    [Fact]
    public void AWalkingCatPlaysTheAnimationOfItsHeading()
    {
        Harness.Load(2);
        Harness.Run(0.1f);
        var cat = Object.FindObjectsOfType<Cat>().First(c => c.transform.position.y < 0);
        var animator = cat.GetComponent<Animator>();
        var agent = cat.GetComponent<PolyNavAgent>();
        Assert.True(Harness.RunUntil(() => animator.CurrentStateName.StartsWith("cat_walk_"), 60));

        // One frame after each new destination: mostly downward plays front, upward back,
        // rightward R even with a small y part, leftward L.
        foreach (var (offset, animation) in new[] { (new Vector2(0, -100), "cat_walk_front"), (new Vector2(100, 2), "cat_walk_R"), (new Vector2(0, 100), "cat_walk_back"), (new Vector2(-100, 0), "cat_walk_L") })
        {
            agent.SetDestination((Vector2)cat.transform.position + offset, null);
            Engine.Frame(1.0f / 60);
            Assert.Equal(animation, animator.CurrentStateName);
        }
    }
}
