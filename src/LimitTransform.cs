/*
 * Clamps the object's world position on chosen axes each frame while the game is playing. An axis
 * is limited only when its component in limitsToUse is exactly 1, and it is then kept between
 * minLimits and maxLimits. Because of ExecuteInEditMode, Update also runs in the editor, but there
 * it only draws the optional guide lines.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class LimitTransform : MonoBehaviour 
{
    public bool enableEditorLines = false;

    /// <summary>
    /// These are per-axis switches: (1,0,0) clamps only x, and values such as 0.5 count as off.
    /// </summary>
    public Vector3 limitsToUse = Vector3.zero;

    public Vector3 maxLimits = Vector3.zero;
    public Vector3 minLimits = Vector3.zero;

	// Update is called once per frame
    void Update()
    {
        if (enableEditorLines)
        {
            // Draws horizontal guides at the max and min y from x = -500 to 500 at z = 0; the x
            // and z limits are not drawn.
            Debug.DrawLine(new Vector3(-500, maxLimits.y, 0), new Vector3(500, maxLimits.y, 0));
            Debug.DrawLine(new Vector3(-500, minLimits.y, 0), new Vector3(500, minLimits.y, 0));
        }

        // Skipping the clamping outside play mode means edit-mode updates never move objects in
        // the scene.
        if (Application.isPlaying)
        {
            if (limitsToUse.x == 1f)
            {
                if (transform.position.x > maxLimits.x)
                {
                    transform.position = new Vector3(maxLimits.x, transform.position.y, transform.position.z);
                }
            }
            if (limitsToUse.y == 1f)
            {
                if (transform.position.y > maxLimits.y)
                {
                    transform.position = new Vector3(transform.position.x, maxLimits.y, transform.position.z);
                }
            }
            if (limitsToUse.z == 1f)
            {
                if (transform.position.z > maxLimits.z)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, maxLimits.z);
                }
            }

            // All max clamps run before the min clamps, so min wins when the limits cross: with
            // max.x 2, min.x 5 and x 3, x goes to 2 and then to 5.
            if (limitsToUse.x == 1f)
            {
                if (transform.position.x < minLimits.x)
                {
                    transform.position = new Vector3(minLimits.x, transform.position.y, transform.position.z);
                }
            }
            if (limitsToUse.y == 1f)
            {
                if (transform.position.y < minLimits.y)
                {
                    transform.position = new Vector3(transform.position.x, minLimits.y, transform.position.z);
                }
            }
            if (limitsToUse.z == 1f)
            {
                if (transform.position.z < minLimits.z)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, minLimits.z);
                }
            }
        }
    }
}
