/*
 * On every enable, sets the Animator's speed to a random float between minSpeed and maxSpeed.
 */
using UnityEngine;

public class CarLightSparks : MonoBehaviour
{
	public float minSpeed = 0.5f;
	public float maxSpeed = 2f;

    private Animator anim;

    private void OnEnable()
    {
        RandomizeSpeed();
    }

    public void RandomizeSpeed()
    {
        anim = GetComponent<Animator>();
        anim.speed = Random.Range(minSpeed, maxSpeed);
    }
}
