/*
 * A stationary electric barricade that drains its own health over time and, on a repeating timer,
 * damages every active zombie whose horizontal distance to it is under range. The zap loop is a
 * self-restarting coroutine on the shared CoroutineManager, so it checks IsDead and destruction
 * itself. Death plays its sounds and effects once and removes the object after half a second.
 */
using UnityEngine;
using System.Collections;

public class BarricadeActor : Actor {

    public float zapInterval = 1f;
    public int zapDamage = 50;
    public PixelUnit range = new PixelUnit(1500);

    public CustomizableEffect onZapFX, stagingFX;
    public ParticleSystem ZapFXL, ZapFXR;

    bool hasPlayedFX = false;

    protected override void Start() {
        base.Start();

        AudioController.Play("ElectricField");
        CoroutineManager.Instance.StartCoroutine(Zap());
    }

	protected override void Update(){

		// _health loses 3 per second; once it is at zero or below, each frame subtracts 1 through
		// the overridden Health setter below.
		_health -= Time.deltaTime*3;
		if(_health <= 0){
			Health -= 1;
		}

		base.Update();
	}

    IEnumerator Zap() {


        if(IsDead)
            yield break;

        AudioController.Play("Zap");


        if(ZapFXL != null) ZapFXL.Play();
        if(ZapFXR != null) ZapFXR.Play();


        GameObject[] zombieObjs = ZombieManager.SceneInstance.ActiveZombies;

        foreach(GameObject zombieObj in zombieObjs) {

            if(IsDead)
                yield break;

            // Only the x distance is compared, so a zombie at any height within range.Value is
            // hit.
            if(Mathf.Abs(zombieObj.transform.position.x - this.transform.position.x) < range.Value) {

                Zombie zombie = zombieObj.GetComponent<Zombie>();


                if(zombie != null) {

                    zombie.DealDamage(zapDamage, null);

                    if(this.onZapFX.prefab != null)
                        GameManager.SceneInstance.PlayEffect(ref this.onZapFX, zombie);

                }
        	}
        }

		yield return new WaitForSeconds(zapInterval);

        // The coroutine runs on CoroutineManager rather than on this object, so it is not stopped
        // when the barricade is destroyed; a destroyed Unity object compares equal to null, which
        // ends the loop.
        if(this == null || IsDead)
            yield break;
		
		CoroutineManager.Instance.StartCoroutine(Zap());
	}

    public override float Health
	{
		get { return(base.Health); }
		set
		{
			float previousHealth = base.Health;
			base.Health = value;
			if(Health < previousHealth)
			{
                AudioController.Play("MetalStructureDamage");
                Debug.Log("BarricadeAudioCall");
			}
		}
	}

    protected override void DoKill() {

        // hasPlayedFX keeps repeated DoKill calls from replaying the sounds and effects.
        if(!hasPlayedFX) {


            hasPlayedFX = true;


 			AudioController.Stop("ElectricField");
			AudioController.Play("BarricadeDestroy");


            for(int i = 0; i < this.onDeathEffects.Length; i++)
                if(this.onDeathEffects[i] != null)
                    GameManager.SceneInstance.PlayEffect(ref this.onDeathEffects[i]);

            DestructionManager.Instance.MarkForDestruction(this.gameObject, 0.5f);
        }
	}
	
}
