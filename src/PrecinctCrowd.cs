using UnityEngine;
using System.Linq;

public class PrecinctCrowd : CrowdGenerator
{
	public Transform[] PasserbySpawns;
    public Transform[] PoliceSpawns;
    private Transform[] _allSpawns;

	void Start()
	{
		Game.Instance.people = FindObjectOfType<People> ();
		// Passer-by and police points form a single pool of candidates.
		this._allSpawns = PasserbySpawns.Concat (PoliceSpawns).ToArray ();
	}

    protected override Transform GetRandomSpawn(Transform relativeTo)
    {
        // Redraws until a spawn lies more than 50 units from relativeTo; with a null relativeTo,
        // or where no spawn lies that far, the first draw is used.
        while (true)
        {
            var chosenSpawn = Globals.RandomElement(this._allSpawns);
                
            if (relativeTo == null || Vector3.Distance(chosenSpawn.transform.position, relativeTo.position) > 50.0f
                || this._allSpawns.All(s => Vector3.Distance(s.position, relativeTo.position) <= 50.0f))
                return chosenSpawn;
        }
    }

	protected override void GenerateSpectator (Transform destination)
	{
	}
}
