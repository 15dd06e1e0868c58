/*
 * Moves an object between random points around its parent, easing toward each point and flipping
 * to face it, and retargets whenever it strays beyond swarmRange of the player.
 */
using UnityEngine;

public class SwarmBot : MonoBehaviour
{
	public PixelUnit swarmRange = new PixelUnit(200);
	public PixelUnit distanceThreshold = new PixelUnit(10);

	public Vector3 currentTarget = new Vector3(0, 0, 0);

	public float moveSpeed = 5f;

	public bool leftFacing = true;

	private void Start()
	{
		// The offset falls within ±swarmRange on each axis, e.g. Random.value 0.75 with a Value of
		// 200 gives 100; unlike FindTarget, it is not added to the parent position.
		currentTarget = new Vector3(Random.value * (swarmRange.Value * 2), Random.value * (swarmRange.Value * 2), Random.value * (swarmRange.Value * 2));
		
		currentTarget -= new Vector3(swarmRange.Value, swarmRange.Value, swarmRange.Value);
	}

	private void Update()
	{
		if(Vector2.Distance(transform.position, GameManager.SceneInstance.playerController.transform.position) > swarmRange.Value)
		{
			FindTarget();
		}
		if(transform.position.x < currentTarget.x)
		{
			leftFacing = true;
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		else
		{
			leftFacing = true;
			transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
		}

		// Lerp covers moveSpeed * deltaTime of the remaining gap each frame, so the object slows
		// near the point; the threshold below picks a new one before it stalls.
		transform.position = Vector3.Lerp(transform.position, currentTarget, moveSpeed * Time.deltaTime);

		if(Vector2.Distance(transform.position, currentTarget) < distanceThreshold.Value)
		{
			FindTarget();
		}
	}

	private void FindTarget()
	{
		currentTarget = new Vector3(Random.value * (swarmRange.Value * 2), Random.value * (swarmRange.Value * 2), Random.value * (swarmRange.Value * 2));

		currentTarget -= new Vector3(swarmRange.Value, swarmRange.Value, swarmRange.Value);

		currentTarget += transform.parent.position;
	}
}
