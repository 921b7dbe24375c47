/*
 * Once Init gives it a target, the bullet moves along its own local right axis at BULLET_SPEED
 * units per second. It destroys itself within 60 units of the target point and never turns toward
 * it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public const float BULLET_SPEED = 500f; // скорость пули

	public GameObject bulletSprite;

	private bool isInitialized = false;

	private Vector2 targetPos;

	public void Init (Vector2 targetPos)
	{
		isInitialized = true;
		this.targetPos = targetPos;
	}

    void Update()
    {
		if (!isInitialized)
			return;

		transform.Translate(Vector2.right * Time.deltaTime * BULLET_SPEED);
		if (Vector2.Distance(targetPos, transform.position) < 60)
			Destroy(gameObject);
    }
}
