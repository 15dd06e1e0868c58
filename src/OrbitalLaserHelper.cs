/*
 * Moves a laser from a start marker to an end marker over travelTime seconds. Each frame it
 * damages active zombies whose x lies in a band around the hit marker.
 */
using UnityEngine;

public class OrbitalLaserHelper : MonoBehaviour
{
    public int damage = 15;
    public GameObject laserObj;
    public GameObject laserHitPos;
    public GameObject laserStartPos;
    public GameObject laserEndPos;
    public PixelUnit laserHitRadius = new PixelUnit(400);
    public float travelTime = 10f;
    private bool animationStarted;

    private float timer;

    void Update()
    {
        timer += Time.deltaTime;
        // Lerp clamps its fraction: with travelTime 10 the laser is halfway at 5 s and stays on
        // the end marker from 10 s on.
        laserObj.transform.position = Vector3.Lerp(laserStartPos.transform.position, laserEndPos.transform.position, timer / travelTime);

        Bounds b = new Bounds(laserHitPos.transform.position, new Vector3(laserHitRadius.Value, 1f, 1f));
        GameObject[] candidates = ZombieManager.SceneInstance.ActiveZombies;
        GameObject[] hits = CameraManager.CheckOverlap(b, CameraManager.OverlapType.X, candidates);
        for (int i = 0; i < hits.Length; i++)
        {
            MovableActor a = hits[i].GetComponent<Collider>().gameObject.GetComponent<MovableActor>();
            if (a != null && a.gameObject.activeSelf && LayerMask.NameToLayer("Zombies") == a.gameObject.layer)
            {
              
                // Damage lands once per frame of overlap, so total damage grows with the frame
                // rate.
                a.DealDamage(damage, null, false);
               
            }
        }
    }
}
