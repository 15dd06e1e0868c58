using RAIN.Core;
using RAIN.Action;
using RAIN.Memory;
using System.Collections;
using UnityEngine;

/// <summary>
/// Thrown blade that flies out, swings back past the start, then homes on the player and returns
/// one Glaive round.
/// </summary>
public class GlaiveProjectile : MonoBehaviour
{
    public bool DEBUG_autoInitiate = false;

    private Weapon source;
    
    private bool crit;
    private float prevX;
    private bool returningToPlayer = false;

    public float flightTime = 2f;
    public float returnSpeed = 5f;

    private int damage = 2;
    private PixelUnit range = new PixelUnit(1000);
    private Actor.AimType aim = Actor.AimType.TORSO;
    private Vector3 returnOffset = new Vector3(0f, 0.5f, 0f);
    
    /// <summary>
    /// The path goes out range along player facing, then to range on the opposite side, all in
    /// flightTime seconds.
    /// </summary>
    public void Init(int damage, PixelUnit range, Weapon source, bool crit, Actor.AimType aim, Vector3 returnOffset)
    {
        this.damage = damage;
        this.range = range;
        this.source = source;
        this.crit = crit;
        this.aim = aim;
        this.returnOffset = returnOffset;

        Vector3[] path = new Vector3[]
        {
            transform.position,
            transform.position + new Vector3(GameManager.SceneInstance.playerController.FacingDirection.x * range.Value, 0f, 0f),
	        transform.position + new Vector3(-1 * GameManager.SceneInstance.playerController.FacingDirection.x * range.Value, 0f, 0f),
	    };

        Hashtable hashtable = new Hashtable();
        hashtable.Add("name", "GlaiveProjectile");
        hashtable.Add("path", path);
        hashtable.Add("time", this.flightTime);
        hashtable.Add("orienttopath", false);
        hashtable.Add("looktime", 0f);
        hashtable.Add("movetopath", false);
        hashtable.Add("oncompletetarget", this.gameObject);
        // After the path ends, Update takes over and homes the glaive to the player.
        hashtable.Add("oncomplete", "ReturnToPlayer");
        hashtable.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(this.gameObject, hashtable);
    }
    
    public void ReturnToPlayer()
    {
        this.returningToPlayer = true;
    }
    
    void Start()
    {
        // prevX seeds the first frame's sweep; starting at 0 would sweep a huge span on that
        // frame.
        this.prevX = this.transform.position.x;
        
        if(this.DEBUG_autoInitiate)
            this.Init(this.damage, this.range, this.source, this.crit, this.aim, this.returnOffset);
    }

    void Update()
    {
        if(this.returningToPlayer)
        {
            // Moves a share of the remaining gap each frame, so it slows as it nears and never
            // overshoots. The gap is in world space, so it is applied in world space: a glaive thrown
            // to the left is turned 180 degrees and would otherwise fly away.
            transform.Translate((GameManager.SceneInstance.playerController.transform.position + this.returnOffset - transform.position) * Time.deltaTime * this.returnSpeed, Space.World);
            // Within 0.1 units the round is returned and the glaive destroyed; it is never
            // returned otherwise.
            if(Vector3.Distance(GameManager.SceneInstance.playerController.transform.position + this.returnOffset, transform.position) < 0.1f)
            {
                GameManager.SceneInstance.playerController.AddAmmo("Glaive", 1);
                Destroy(this.gameObject);
            }
        }
        
        // Sweeps the x span covered since last frame, so fast movement does not skip zombies.
        float midX = (this.transform.position.x + this.prevX) * 0.5f;
        float widthX = Mathf.Abs(this.transform.position.x - this.prevX);
        this.prevX = this.transform.position.x;
        
        GameObject[] hits = CameraManager.CheckOverlap(new Bounds(new Vector3(midX, this.transform.position.y, this.transform.position.z), new Vector3(widthX, 100, 1000)), CameraManager.OverlapType.X, ZombieManager.SceneInstance.ActiveZombies);
        
        foreach (GameObject go in hits)
        {
            Zombie zombie = go.GetComponent<Zombie>();
            
            if(zombie != null)
            {
                // No hit record is kept: a zombie in the sweep is hit every frame it overlaps,
                // and its immunity after a hit drops the repeats.
                zombie.DealDamage(this.damage, this.source, this.crit, this.aim);
            }
        }
    }
}
