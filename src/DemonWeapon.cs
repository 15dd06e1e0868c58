/*
 * A SentryWeapon subclass that builds or reuses a trigger BoxCollider from _range: the X size is
 * the negated range in pixels, and the center depends on the offset from the actor.
 */
using UnityEngine;

public class DemonWeapon : SentryWeapon {

    public override void GenerateCollider()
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
        boxCollider.isTrigger = true;
        boxCollider.size = new Vector3(-1 * PixelUnit.ConvertToPixels(_range.Value), 800, 10000);
        // If the range is 400 pixels and the offset 100, the center is |-100 + 200| = 100.
        boxCollider.center = new Vector3(Mathf.Abs(-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x) + PixelUnit.ConvertToPixels(_range.Value) / 2) * 1, 0, 0);
    }

    void SwitchColliderCenter()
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
        // Same formula without Abs, so an offset of 300 gives -100 here where GenerateCollider
        // gives 100.
        boxCollider.center = new Vector3(-PixelUnit.ConvertToPixels(transform.position.x - actor.transform.position.x) + PixelUnit.ConvertToPixels(_range.Value) / 2, 0, 0);
    }
}
