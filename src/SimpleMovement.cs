/*
 * Moves its object at moveSpeed units per second along moveDirection in local space, and stops for
 * good after movementTime seconds unless movementTime is -1.
 */
using UnityEngine;

public class SimpleMovement : MonoBehaviour
{
    public float moveSpeed = 1;
    public Vector3 moveDirection = new Vector3(1, 0, 0);
    public float movementTime = -1f;
    public bool moving = true;

    private float timer;

    private void Start()
    {
        moving = true;
        if (movementTime != -1)
        {
            timer = movementTime;
        }
    }

    private void Update()
    {
        // The timer always counts down but is only checked when a limit is set.
        timer -= Time.deltaTime;
        if (movementTime != -1)
        {
            if (timer <= 0)
            {
                moving = false;
            }
        }
        if (moving)
        {
            transform.Translate(moveDirection * Time.deltaTime*moveSpeed);
        }
    }
}
