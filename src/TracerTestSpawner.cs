/*
 * Turret-style tracer spawner. Each frame it looks for active zombies within targetingRange
 * horizontally and turns toward them. While a target exists, it spawns a Tracer at a jittered
 * point every fireRate seconds, parented to the effect container. Fire audio starts with shooting
 * and stops when targets are gone or the object is destroyed.
 */
using UnityEngine;

public class TracerTestSpawner : MonoBehaviour {

    public GameObject Tracer;
    public GameObject rotationObject;
    
    public PixelUnit targetingRange = new PixelUnit(1000);
    public float spread = 1f;
    public float fireRate = 0.2f;
    
    private float timer;
    private bool isFiring = false;
    
    void OnDestroy()
    {
        AudioController.Stop("GunTurretFire");
    }

	void Update () {

        if(rotationObject == null)
        {
            // Falls back to this object, so tracers take this object's rotation.
            rotationObject = this.gameObject;
        }

        if (Tracer != null)
        {
            bool hasTarget = false;
            foreach(GameObject zombie in ZombieManager.SceneInstance.ActiveZombies)
            {
                if(Mathf.Abs(zombie.transform.position.x - transform.position.x) <= targetingRange.Value)
                {
                    // Every zombie in range overwrites the facing, so the last one in the list
                    // wins. The look point keeps this object's z, so the target lies level with it
                    // on z.
                    transform.LookAt(new Vector3(zombie.transform.position.x, zombie.transform.position.y, transform.position.z));
                    hasTarget = true;
                }    
            }

            // The timer keeps counting without a target, so the first shot after acquiring one can
            // fire at once.
            timer += Time.deltaTime;

            if (hasTarget)
            {
                if (timer >= fireRate)
                {
                    // Random jitter up to spread on x and y; with spread 1, the spawn lands inside
                    // a 2-by-2 square around this object.
                    Vector3 spawnPoint = this.transform.position + new Vector3(UnityEngine.Random.Range(-spread, spread), UnityEngine.Random.Range(-spread, spread), 0);

                    GameObject bulletInstance = (GameObject)Instantiate(Tracer, spawnPoint, rotationObject.transform.rotation);

                    bulletInstance.transform.parent = GameManager.SceneInstance.effectContainer.transform;
                    // Scale is reset after parenting, because assigning parent changes the local
                    // scale to keep the world scale.
                    bulletInstance.transform.localScale = Vector3.one;
                    timer = 0;

                    // Also restarts the sound if it stopped on its own while still firing.
                    if(isFiring==false || 
                        AudioController.IsPlaying("GunTurretFire")==false){
                        AudioController.Play("GunTurretFire");
                        isFiring = true;
                    }
                }
            }
			else if(isFiring){
				// isFiring makes Stop run once when targets disappear, not on every frame.
				AudioController.Stop("GunTurretFire");
				isFiring = false;
			}

        }
	}
}
