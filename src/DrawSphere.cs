/*
 * Draws an editor wire sphere whose radius is given in pixel units and converted to world units.
 */
using UnityEngine;

public class DrawSphere : MonoBehaviour {
    public int radius = 200;
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, PixelUnit.ConvertToWorldUnit(radius, false));    
    }

}
