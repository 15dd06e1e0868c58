/*
 * Keeps the torch's fire particles and sprite animation running only on frames when attack input
 * is held. OnEnable turns both off, so a newly enabled torch starts unlit. Either one may be
 * unassigned; each is null-checked.
 */
using UnityEngine;

public class BlowTorch : PlayerWeapon
{
    public ParticleSystem fireEffect;
    public GameObject spriteAnimation;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        if(this.fireEffect != null)
            this.fireEffect.enableEmission = false;
        if(this.spriteAnimation != null)
            this.spriteAnimation.SetActive(false);
    }
    
    protected override void Update()
    {
        base.Update();

        if ( InputManager.SceneInstance.IsAttacking )
        {
            // The sound is requested on every frame the attack is held, keyed by this object's
            // name.
            AudioController.Play(this.name);
            if(this.fireEffect != null)
                this.fireEffect.enableEmission = true;
            if(this.spriteAnimation != null)
                this.spriteAnimation.SetActive(true);
        }
        else
        {
            if(this.fireEffect != null)
                this.fireEffect.enableEmission = false;
            if(this.spriteAnimation != null)
                this.spriteAnimation.SetActive(false);
        }
    }
}
