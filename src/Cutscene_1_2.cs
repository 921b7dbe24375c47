/*
 * Second cutscene state machine: entering Setup moves this object to the "cutscene_mike" spawn
 * point at z 0 and starts the "e_01_mike_death" conversation for the player character.
 */
using UnityEngine;
using Prime31.StateKitLite;

public class Cutscene_1_2 : StateKitLite<Cutscene_1_2_States>
{
    protected override void Awake()
    {
        base.Awake();
        
        initialState = Cutscene_1_2_States.Initialized;
    }

    public void ChangeState(Cutscene_1_2_States state)
    {
        currentState = state;
    }

    private void Setup_Enter()
    {
        var mikeSpawn = SpawnPointsPool.GetSpawn("cutscene_mike");
        transform.position = new Vector3(mikeSpawn.position.x, mikeSpawn.position.y, 0);

        Game.Instance.conversations.Talk(Game.Instance.PC.AvatarTransform.gameObject, null, "e_01_mike_death");
    }
}
