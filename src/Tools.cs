/*
 * Static helpers for Unity and NGUI objects: layer-mask tests, finding the UI camera for a layer,
 * fitting a sprite inside a container, append and remove extension methods for arrays, and
 * building an object's hierarchy path.
 */
using UnityEngine;

public static class Tools
{
    // Determines if the specified game object is in layer mask
    public static bool IsInLayerMask(GameObject obj, LayerMask mask)
    {
        // Layer 8 gives bit 256, so a mask of 257 (layers 0 and 8) returns true.
        return ((mask.value & (1 << obj.layer)) > 0);
    }

    public static UICamera FindUICamera(int layer)
    {
        int mask = 1 << layer;
        // Returns the first active camera whose event mask contains the layer, or null if none
        // does.
        UICamera[] cams = NGUITools.FindActive<UICamera>();
        for (int i = 0, imax = cams.Length; i < imax; ++i)
        {
            UICamera cam = cams[i];
            if ((cam.eventReceiverMask.value & mask) != 0) return cam;
        }
        return null;
    }

    /// <summary>
    /// Fits a sprite inside a container, minus borderBuffer on each side, keeping the aspect ratio
    /// of the atlas sprite including its padding. Example: a 200x100 sprite (ratio 2) in a 100x100
    /// container with buffer 5 gets width 100 - 10 = 90 and height 45.
    /// </summary>
    public static void ResizeSprite(ref UISprite sprite, UISprite container, int borderBuffer, bool allowRotation = false)
    {
        if (sprite != null)
        {
            UISpriteData atlasSprite = sprite.GetAtlasSprite();
            sprite.MakePixelPerfect();

            if (atlasSprite != null)
            {
                float spriteWidth = atlasSprite.width + atlasSprite.paddingLeft + atlasSprite.paddingRight;
                float spriteHeight = atlasSprite.height + atlasSprite.paddingBottom + atlasSprite.paddingTop;

                float aspectRatio = spriteWidth / spriteHeight;
                float containerRatio = (float)container.width / container.height;

                bool isRotated = false;

                // A portrait sprite, when rotation is allowed, is turned 90 degrees and fitted as
                // if landscape: 50x100 becomes ratio 2.
                if (allowRotation && aspectRatio < 1f)
                {
                    sprite.gameObject.transform.Rotate(new Vector3(0, 0, 90f));
                    aspectRatio = 1f / aspectRatio;
                    isRotated = true;
                }

                // The two conditions exclude each other, so exactly one fitting branch runs;
                // spriteWidth cancels out, leaving container.width minus the buffer.
                if (aspectRatio >= containerRatio)
                {
                    // Fit in container horizontally
                    sprite.width = (int)(spriteWidth * ((float)container.width / spriteWidth) - borderBuffer * 2);
                    sprite.height = (int)(sprite.width / aspectRatio);
                }

                if (aspectRatio < containerRatio)
                {
                    // Fit in container vertically
                    sprite.height = (int)(spriteHeight * ((float)container.height / spriteHeight) - borderBuffer * 2);
                    sprite.width = (int)(sprite.height * aspectRatio);
                }

                // The fitted size was worked out in the rotated frame, so width and height are
                // swapped back to match the sprite's own axes.
                if (isRotated)
                {
                    int prevWidth = sprite.width;
                    sprite.width = sprite.height;
                    sprite.height = prevWidth;
                }
            }
        }
    }

    public static T[] Add<T>(this T[] array, T element)
    {
        // Array.Resize allocates a new array, so callers must use the returned array; the variable
        // they passed keeps its old length.
        System.Array.Resize<T>(ref array, array.Length + 1);
        array[array.Length - 1] = element;
        return array;
    }

    /// <summary>
    /// Shifts the later elements left in the passed array itself and then returns a copy one
    /// shorter: [a,b,c] with index 1 gives [a,c].
    /// </summary>
    public static T[] Remove<T>(this T[] array, int index)
    {
        for (int i = index; i < array.Length - 1; i++)
        {
            array[i] = array[i + 1];
        }

        System.Array.Resize<T>(ref array, array.Length - 1);
        return array;
    }

    public static string GetGameObjectPath(GameObject obj)
    {
        // Builds the path from the object up to the root: child B under root A gives "/A/B".
        string path = "/" + obj.name;

        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }

        return path;
    }
}
