/*
 * Tests check the AnimalManager's ledges and the pigeons and droppings it places on them. OnLedge
 * asks for the nearest ledge with both flags true and checks that the position lies inside that
 * ledge's bounds, in x and y only. Pigeons and droppings come from the "Animals" pool, so finished
 * objects are deactivated and returned to it instead of being destroyed.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class PigeonTests
{
    static bool OnLedge(PrecinctScene scene, Vector3 position)
    {
        var bounds = scene.Animals.GetNearestLedge(position, true, true).Bounds;
        return position.x >= bounds.min.x && position.x <= bounds.max.x && position.y >= bounds.min.y && position.y <= bounds.max.y;
    }

    [Fact]
    public void PigeonsSitOnLedgesFlyFromThePointerAndLandAgain()
    {
        var scene = Harness.Load();
        Harness.Run(0.1f);

        var pigeons = Object.FindObjectsOfType<Pigeon>();
        // Twenty pigeons exist 0.1 s after loading, and every one sits inside its nearest ledge's
        // bounds.
        Assert.Equal(20, pigeons.Length);
        Assert.All(pigeons, p => Assert.True(OnLedge(scene, p.transform.position)));

        var pigeon = pigeons.First(p => p.IsGrounded);
        // A pointer over a grounded pigeon startles it within 3 s, and it draws on the "Aerial"
        // layer while flying. Once the pointer moves far off, it lands on a ledge within 60 s and
        // returns to "Buildings balconies".
        Input.mousePosition = pigeon.transform.position;
        Assert.True(Harness.RunUntil(() => !pigeon.IsGrounded, 3));
        Assert.Equal("Aerial", pigeon.GetComponent<SpriteRenderer>().sortingLayerName);

        Input.mousePosition = new Vector3(0, -500);
        Assert.True(Harness.RunUntil(() => pigeon.IsGrounded, 60));
        Harness.Run(0.1f);
        Assert.True(OnLedge(scene, pigeon.transform.position));
        Assert.Equal("Buildings balconies", pigeon.GetComponent<SpriteRenderer>().sortingLayerName);
    }

    [Fact]
    public void AFlyingPigeonsDroppingSplashesBelowAndFadesBackToThePool()
    {
        Harness.Load();
        Transform poop = null;
        // A falling dropping is told apart by a y scale of 2, and it starts on "Sidewalk Decors".
        // Once x scale is also 2, it has splashed between y -55 and -5 and moved to "Actors". Its
        // sortingOrder is then the negated whole y, so lower splashes draw in front.
        Assert.True(Harness.RunUntil(() => (poop = Object.FindObjectsOfType<PigeonPoop>().Select(p => p.transform).FirstOrDefault(p => p.localScale.y == 2)) != null, 120));
        var appeared = Time.time;
        var sprite = poop.GetComponent<SpriteRenderer>();
        Assert.Equal("Sidewalk Decors", sprite.sortingLayerName);

        Assert.True(Harness.RunUntil(() => poop.localScale.x == 2, 10));
        Assert.InRange(poop.position.y, -55, -5);
        Assert.Equal("Actors", sprite.sortingLayerName);
        Harness.Run(0.1f);
        Assert.Equal(-(int)poop.position.y, sprite.sortingOrder);
        var splash = poop.position;
        var alpha = sprite.color.a;
        Harness.Run(10);
        Assert.Equal(splash, poop.position);
        // The splash stays in place while alpha falls by 0.3 over 10 s, and the object leaves the
        // pool about 34 s after it first appeared.
        Assert.Equal(alpha - 0.3f, sprite.color.a, 2);

        Assert.True(Harness.RunUntil(() => !poop.gameObject.activeSelf, 30));
        Assert.InRange(Time.time - appeared, 33.5f, 34.5f);
        Assert.False(PoolManager.Pools["Animals"].IsSpawned(poop));
    }

    [Fact]
    public void NearestLedgeSkipsCatsDeadPigeonsAndClosedLedges()
    {
        var scene = Harness.Load();
        Harness.Run(0.1f);
        var animals = scene.Animals;

        // The second flag lets a ledge with a cat be returned; with false, a cat's ledge is
        // skipped in favour of another ledge.
        var catLedge = Object.FindObjectsOfType<Cat>().Select(c => animals.GetNearestLedge(c.transform.position, true, true)).First(l => l.Cat != null);
        var near = catLedge.Bounds.center;
        Assert.Same(catLedge, animals.GetNearestLedge(near, true, false));
        Assert.NotSame(catLedge, animals.GetNearestLedge(near, false, false));

        var ledge = animals.ledges621[0];
        var pigeon = PoolManager.Pools["Animals"].Spawn("pigeon").GetComponent<Pigeon>();
        pigeon.SetHomeLedge(ledge);
        pigeon.ChangeState(PigeonState.Dead);
        // The third flag lets a ledge whose home pigeon is dead be returned.
        Assert.Same(ledge, animals.GetNearestLedge(ledge.Bounds.center, false, true));
        Assert.NotSame(ledge, animals.GetNearestLedge(ledge.Bounds.center, false, false));

        // Turning off group b611's colliders hides those ledges from both the nearest and the
        // random search until all groups are enabled again.
        animals.DisableLedgeGroupColliders(AnimalManager.LedgeGroup.b611);
        Assert.DoesNotContain(animals.GetNearestLedge(animals.ledges611[0].Bounds.center, true, true), animals.ledges611);
        Assert.All(Enumerable.Range(0, 50), i => Assert.DoesNotContain(animals.GetRandomActiveLedge(), animals.ledges611));
        animals.EnableAllLedgeGroupColliders();
        Assert.Same(animals.ledges611[0], animals.GetNearestLedge(animals.ledges611[0].Bounds.center, true, true));

        // With every BoxCollider2D under the manager off, no ledge is found and null comes back,
        // so ledges are found through their colliders.
        foreach (var box in animals.GetComponentsInChildren<BoxCollider2D>()) box.enabled = false;
        Assert.Null(animals.GetNearestLedge(Vector2.zero, true, true));
    }
}
