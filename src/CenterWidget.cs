/*
 * Shifts the direct children so that the combined bounds of the widgets under this object center
 * on its own origin, on one or both axes. The parent moves to the bounds center, the children get
 * their old world positions back, and the parent goes back to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CenterWidget : MonoBehaviour
{

    public bool centerOnStart;
    public bool centerOnUpdate;
    public bool centerX = true;
    public bool centerY = true;

    void OnEnable()
    {
        if (centerOnStart) Center();
    }

    void LateUpdate()
    {
        if (centerOnUpdate) Center();
    }

    public void Center()
    {

        UIWidget[] widgets = this.GetComponentsInChildren<UIWidget>();

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);

        List<Transform> kids = new List<Transform>();
        List<Vector3> kidPos = new List<Vector3>();

        // World positions are saved because writing them back after the parent moves keeps each
        // child still in the world, which turns the parent's move into an opposite change in each
        // child's local position.
        foreach (Transform kiddo in transform)
        {
            kids.Add(kiddo);
            kidPos.Add(kiddo.position);
        }
        if (centerX && centerY)
        {
            // Example with unit scale, no rotation and the parent at the origin: a bounds center
            // of (10, 4, 0) moves the parent there, restoring the children lowers each local
            // position by (10, 4, 0), and the reset leaves the content centered. With both flags
            // false, nothing moves.
            transform.localPosition = bounds.center;
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].position = kidPos[i];
            }
            transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (centerX && !centerY)
        {
            transform.localPosition = new Vector3(bounds.center.x, transform.localPosition.y, transform.localPosition.z);
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].position = new Vector3(kidPos[i].x, kids[i].position.y, kids[i].position.z);
            }
            transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
        }
        else if (centerY && !centerX)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, bounds.center.y, transform.localPosition.z);
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].position = new Vector3(kids[i].position.x, kidPos[i].y, kids[i].position.z);
            }
            transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
        }


    }

}
