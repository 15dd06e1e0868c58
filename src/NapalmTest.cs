/*
 * Pressing Tab triggers one air strike for testing. With usePrefab set, it instantiates the
 * gatling prefab and activates its strike component. Otherwise it constructs a hellfire strike or
 * a napalm strike directly, passing left to the napalm activation. usePrefab takes priority over
 * useHellfire.
 */
using UnityEngine;

public class NapalmTest : MonoBehaviour
{
    public bool useHellfire = false;

    public bool usePrefab = false;
    public GameObject gatlingPrefab;
    
    public bool left = true;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if(usePrefab)
            {
                // Spawned at this object's position with the prefab's own rotation; activation is
                // skipped if the instance has no HelicopterGatlingStrike.
                GameObject gatlingInstance = (GameObject)Instantiate(gatlingPrefab, transform.position, gatlingPrefab.transform.rotation);

                HelicopterGatlingStrike strike = gatlingInstance.GetComponent<HelicopterGatlingStrike>();

                if(strike !=null)
                {
                    strike.Activate();
                }
            }
            else if(useHellfire)
            {
                HellfireStrike hellfire = new HellfireStrike();
                hellfire.Activate();
            }
            else
            {
                NapalmStrike napalm = new NapalmStrike();
                napalm.Activate(left);
            }
        }
    }
}
