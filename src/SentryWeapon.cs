/*
 * A weapon that equips itself to its actor at Start and covers its range with a trigger box. While
 * a collider on a layer in layerMask enters or stays in the box, it launches a projectile whose
 * Fireball component gets the damage, knockback, actor and facing. The timer grows each frame, and
 * throwDelay limits throws to one per 0.3 s by default. iTween moves each projectile linearly over
 * 0.5 s and calls OnCannisterLand when its path ends.
 */
using System.Collections;
using UnityEngine;

public class SentryWeapon : Weapon
{
    public GameObject shurikenPrefab;
    // Timer
    private float timer;
    public float throwDelay = 0.3f;

	public override int Ammo
	{
		get
		{
			return base.Ammo;
		}
		set
		{
			base.Ammo = value;
		}
	}

    protected virtual void Update()
	{
		base.Update();
        
        this.timer += Time.deltaTime;
	}
    
    private void Start()
    {
        // Equips to the actor with rank 0, so the actor must already be set when Start runs.
        this.Equip(this.actor, 0);
    }
    
    public override void GenerateCollider()
    {
        // React with a box collider
        BoxCollider collider;
        if (this.gameObject.GetComponent<BoxCollider>() == null)
        {
            collider = (BoxCollider)this.gameObject.AddComponent(typeof(BoxCollider));
        }
        else
        {
            collider = this.gameObject.GetComponent<BoxCollider>();
        }
        collider.isTrigger = true;

        // The width is the range converted to pixels; the height and depth are fixed large values.
        collider.size = new Vector3(-1 * PixelUnit.ConvertToPixels(this._range.Value), 800f, 10000f);
        // The centre is half the range past the sentry's offset from the actor, signed by facing.
        // With a 0 offset and a 400 px range, it sits 200 px ahead.
        collider.center = new Vector3(Mathf.Abs(- PixelUnit.ConvertToPixels(this.transform.position.x - this.actor.transform.position.x) + (PixelUnit.ConvertToPixels(this._range.Value) / 2)) * this.actor.FacingDirection.x, 0f, 0f);
    }
    
    private void SwitchColliderCenter()
    {
        // React with a box collider
        BoxCollider collider;
        if (this.gameObject.GetComponent<BoxCollider>() == null)
        {
            collider = (BoxCollider)this.gameObject.AddComponent(typeof(BoxCollider));
        }
        else
        {
            collider = this.gameObject.GetComponent<BoxCollider>();
        }
        // Same centre as GenerateCollider but without Abs or the facing sign, so it always lies on
        // the positive side of the offset.
        collider.center = new Vector3(- PixelUnit.ConvertToPixels(this.transform.position.x - this.actor.transform.position.x) + (PixelUnit.ConvertToPixels(this._range.Value) / 2), 0f, 0f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Bit test: the collider's layer must be set in layerMask.
        if ((this.layerMask.value & 1 << other.gameObject.layer) == 0)
        {
            return;
        }
        this.ThrowStar();
    }

    private void OnTriggerStay(Collider other)
    {
        if ((this.layerMask.value & 1 << other.gameObject.layer) == 0)
        {
            return;
        }
        this.ThrowStar();
    }
    
    private void ThrowStar()
    {
        // Triggers that come sooner than throwDelay after the last throw are ignored, and the
        // timer resets only on an actual throw.
        if(this.timer < this.throwDelay) return;
        
        this.timer = 0f;
        
        Vector3 targetPos = this.actor.transform.position;
        // The end point is measured from the actor's position, not the anchor, while the start
        // point is the anchor.
        targetPos.x += this._range.Value * actor.FacingDirection.x;
        float distance = Mathf.Abs(targetPos.x - this.effectAnchor.transform.position.x);
        Vector3[] path = new Vector3[] { this.effectAnchor.transform.position, targetPos };

        GameObject shuriken = (GameObject)Instantiate(shurikenPrefab, this.effectAnchor.transform.position, shurikenPrefab.transform.rotation);
        shuriken.transform.parent = this.actor.transform.parent;
        shuriken.transform.localScale = Vector3.one;

        Fireball cannisterScript = shuriken.GetComponent<Fireball>();
        cannisterScript.init(this.Damage, this._knockBack, this.actor, this.actor.FacingDirection);

        Hashtable hashtable = new Hashtable();
        hashtable.Add("name", "ASentry_Bullet");
        hashtable.Add("path", path);
        hashtable.Add("time", 0.5f);
        hashtable.Add("orienttopath", true);
        hashtable.Add("looktime", 0f);
        hashtable.Add("movetopath", false);
        hashtable.Add("oncompletetarget", shuriken);
        hashtable.Add("oncomplete", "OnCannisterLand");
        hashtable.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(shuriken, hashtable);
    }
}
