/*
 * Awake indexes each direct child by its name as a light set holding four named objects. Find
 * returns null for a missing one, making .gameObject throw, and duplicate child names make Add
 * throw.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class CarLights : MonoBehaviour
{
    public Dictionary<string, LightRef> lightSets = new Dictionary<string, LightRef>();

    private void Awake()
    {
        Transform child;
        LightRef lightRef;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            lightRef = new LightRef();
            lightRef.frontGood = child.Find("FrontGood").gameObject;
            lightRef.frontBad = child.Find("FrontBad").gameObject;
            lightRef.rearGood = child.Find("RearGood").gameObject;
            lightRef.rearBad = child.Find("RearBad").gameObject;
            lightSets.Add(child.gameObject.name, lightRef);
        }
    }

    /// <summary>
    /// Which of the four lights work; all default to true.
    /// </summary>
    public class LightSet
    {
        public bool frontR = true;
        public bool frontL = true;
        public bool rearR = true;
        public bool rearL = true;

        public LightSet ShallowCopy() {
            return (LightSet) MemberwiseClone();
        }
    }

    /// <summary>
    /// The good and bad variants of the front and rear lights for one named set.
    /// </summary>
    public class LightRef
    {
        public GameObject frontGood;
        public GameObject frontBad;
        public GameObject rearGood;
        public GameObject rearBad;
    }
}
