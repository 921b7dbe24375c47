using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the story's cutscenes when their rewards are given.
/// </summary>
public class StoryManager : MonoBehaviour
{
    public GameObject cutscene1_1Prefab;
    public GameObject cutscene1_2Prefab;

    public List<GameObject> activeArrestableList = new List<GameObject>();

    void Awake()
    {
        Globals.RewardsHandlers += HandleStoryRewards;
    }

    private void OnDestroy()
    {
        Globals.RewardsHandlers -= HandleStoryRewards;
    }

    void HandleStoryRewards(List<string> arguments)
    {
        foreach (var argument in arguments)
        {
            switch (argument)
            {
                case "cutscene:1_1":
                    var cutscene = Instantiate(cutscene1_1Prefab);
                    // The suspect car gets its own record, as a car spawned from the pool does.
                    cutscene.transform.GetComponentInChildren<Car>().info = new CarInfo();
                    cutscene.GetComponent<Cutscene_1_1>().ChangeState(Cutscene_1_1_States.Setup);
                    break;
                case "cutscene:1_2":
                    Instantiate(cutscene1_2Prefab).GetComponent<Cutscene_1_2>().ChangeState(Cutscene_1_2_States.Setup);
                    break;
            }
        }
    }
}
