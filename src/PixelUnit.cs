/*
 * Converts between integer pixel units and world units using a fixed 480-pixel reference height,
 * where one world unit spans half of it (240 pixel units). Root finds the UIRoot on the object
 * tagged UIRootMain once and caches it in the static _root, for conversions tied to the live UI
 * root.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PixelUnit
{
    [SerializeField]
    private static int _referenceHeight = 480;
    public static UIRoot Root
    {
        get
        {
            if (_root == null)
            {
                _root = GameObject.FindGameObjectWithTag("UIRootMain").GetComponent<UIRoot>();
            }

            if (_root == null)
            {
                Logger.LogError("No UIRoot present in scene!");
            }

            return _root;
        }
    }

    [SerializeField]
    private int _count;
    public int Count
    {
        get
        {
            return _count;
        }

        set
        {
            _count = value;
        }
    }

    [SerializeField]
    private static UIRoot _root;

    public float Value
    {
        get
        {
            // _referenceHeight / 2 is integer division giving 240, so a count of 120 gives 0.5.
            return _count * (1f / (_referenceHeight / 2));
        }
    }

    public PixelUnit(int count)
    {
        _count = count;
    }

    public static float ConvertToWorldUnit(int pixelUnit, bool relativeToRealRoot = false)
    {
        if (relativeToRealRoot)
        {
            // This mode ignores the reference height and scales by the root's x scale instead.
            return pixelUnit * Root.transform.localScale.x;
        }
        else
        {
            return pixelUnit * (1f / (_referenceHeight / 2f));
        }
    }

    public static int ConvertToPixelUnit(float worldUnit)
    {
        // This is the inverse of the reference conversion and truncates toward zero: 0.5 gives
        // 120, while 0.004 gives 0.96 and becomes 0.
        return (int)(worldUnit / (1f / (_referenceHeight / 2f)));
    }

    public static int ConvertToPixels(float worldUnit)
    {
        // Uses the root's active height instead of the reference height; an activeHeight of 768
        // maps one world unit to 384 pixels.
        return (int)(worldUnit * (Root.activeHeight / 2));
    }
}
