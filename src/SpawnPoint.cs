/*
 * Pins the spawn point's local height to zero during play and in the editor, names its GameObject
 * after spawnPointName, and draws a horizontal gizmo line showing the variance range.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public string spawnPointName = "Spawn Point";
    public PixelUnit variance = new PixelUnit(100);

    private void Update()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
    }

    private void OnDrawGizmos()
    {
        // The line is centred on the point and extends half of variance.Value to each side.
        Gizmos.DrawLine((transform.position - new Vector3(variance.Value * 0.5f, 0, 0)), transform.position + new Vector3(variance.Value * 0.5f, 0, 0));
        gameObject.name = spawnPointName;
        transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
    }
}
