/*
 * Applies a configured status effect, and optionally a damage-over-time, to each MovableActor in
 * the layer mask that enters this trigger, and removes the effect when it leaves. Enter and exit
 * build the same key from the effect type and this object's instance ID, so the two calls pair up
 * and two areas of one type stay separate on one actor. GenerateCollider sizes the box from
 * aoeSize.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AoeStatusEffect : MonoBehaviour {

	public MovableActor.ActorStatusEffectType statusEffect;
	public float duration;
	public float magnitude;
	public bool applyDot = false;
	public float dotDps = 5.0f;
	public LayerMask layerMask;
	public PixelUnit aoeSize = new PixelUnit(100);
    public bool shiftCenterX = false;
    public bool shiftCenterY = false;
    public bool shiftCenterZ = false;
	private void OnTriggerEnter(Collider other){
		MovableActor actor = other.gameObject.GetComponent<MovableActor>();
		if (actor!=null && Tools.IsInLayerMask(other.gameObject, layerMask)){
			// With an effect named X on an object whose instance ID is 42, the key is "X_42"; exit
			// removes only this keyed effect, not the DOT.
			actor.ApplyStatusEffect(statusEffect.ToString() + "_" + gameObject.GetInstanceID(), statusEffect, duration, magnitude);
			if (applyDot == true){
				actor.ApplyDOT(duration, dotDps);
			}
		}
	}

	private void OnTriggerExit(Collider other){
		MovableActor actor = other.gameObject.GetComponent<MovableActor>();
		if (actor!=null && Tools.IsInLayerMask(other.gameObject, layerMask)){
            actor.RemoveStatusEffect(statusEffect.ToString() + "_" + gameObject.GetInstanceID());
		}
	}
	
    public void GenerateCollider()
    {
        BoxCollider boxCollider;
        if (gameObject.GetComponent<BoxCollider>() == null)
        {
            boxCollider = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
        }
        else
        {
            boxCollider = gameObject.GetComponent<BoxCollider>();
        }
        // Only the X extent follows aoeSize; Y and Z are fixed at 500.
        boxCollider.size = new Vector3(PixelUnit.ConvertToPixels(aoeSize.Value), 500, 500);
        Vector3 newCenter = new Vector3(0,0,0);
        if (shiftCenterX)
        {
            // Shifting by half the size moves the box edge to the origin: a size of 200 gives
            // center 100 and a span of 0 to 200 instead of -100 to 100.
            newCenter.x = boxCollider.size.x * 0.5f;
        }
        if (shiftCenterY)
        {
            newCenter.y = boxCollider.size.y * 0.5f;
        }
        if (shiftCenterZ)
        {
            newCenter.z = boxCollider.size.z * 0.5f;
        }
        boxCollider.center = newCenter;
    }
}
