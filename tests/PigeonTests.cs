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
        Assert.Equal(20, pigeons.Length);
        Assert.All(pigeons, p => Assert.True(OnLedge(scene, p.transform.position)));

        var pigeon = pigeons.First(p => p.IsGrounded);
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
    public void AFlyingDroppingSplashesBelowAndFadesBackToThePool()
    {
        Harness.Load();
        var poop = PoolManager.Pools["Animals"].Spawn("pigeonpoop");
        poop.position = new Vector3(0, 150);
        poop.GetComponent<PigeonPoop>().SendFlying(new Vector2(20, 0), -20);
        var sprite = poop.GetComponent<SpriteRenderer>();

        Harness.Run(3);
        Assert.InRange(poop.position.y, -25, -20);
        Assert.Equal(new Vector3(2, 1, 1), poop.localScale);
        Assert.Equal("Actors", sprite.sortingLayerName);
        Assert.Equal(-(int)poop.position.y, sprite.sortingOrder);

        Harness.Run(7.1f);
        Assert.Equal(0.7f, sprite.color.a, 3);
        Assert.True(poop.gameObject.activeSelf);
        Harness.Run(24);
        Assert.False(poop.gameObject.activeSelf);
        Assert.False(PoolManager.Pools["Animals"].IsSpawned(poop));
    }

    [Fact]
    public void NearestLedgeSkipsCatsDeadPigeonsAndClosedLedges()
    {
        var scene = Harness.Load();
        Harness.Run(0.1f);
        var animals = scene.Animals;

        var catLedge = Object.FindObjectsOfType<Cat>().Select(c => animals.GetNearestLedge(c.transform.position, true, true)).First(l => l.Cat != null);
        var near = catLedge.Bounds.center;
        Assert.Same(catLedge, animals.GetNearestLedge(near, true, false));
        Assert.NotSame(catLedge, animals.GetNearestLedge(near, false, false));

        var ledge = animals.ledges621[0];
        var pigeon = PoolManager.Pools["Animals"].Spawn("pigeon").GetComponent<Pigeon>();
        pigeon.SetHomeLedge(ledge);
        pigeon.ChangeState(PigeonState.Dead);
        Assert.Same(ledge, animals.GetNearestLedge(ledge.Bounds.center, false, true));
        Assert.NotSame(ledge, animals.GetNearestLedge(ledge.Bounds.center, false, false));

        animals.DisableLedgeGroupColliders(AnimalManager.LedgeGroup.b611);
        Assert.DoesNotContain(animals.GetNearestLedge(animals.ledges611[0].Bounds.center, true, true), animals.ledges611);
        Assert.All(Enumerable.Range(0, 50), i => Assert.DoesNotContain(animals.GetRandomActiveLedge(), animals.ledges611));
        animals.EnableAllLedgeGroupColliders();
        Assert.Same(animals.ledges611[0], animals.GetNearestLedge(animals.ledges611[0].Bounds.center, true, true));

        foreach (var box in animals.GetComponentsInChildren<BoxCollider2D>()) box.enabled = false;
        Assert.Null(animals.GetNearestLedge(Vector2.zero, true, true));
    }
}
