/*
 * Static events for click, shoot and level-background effects; each raise method calls its
 * subscribers only when at least one is registered, so raising an event with none does nothing.
 */
using UnityEngine;

public class AudioEvents : MonoBehaviour {

    public delegate void ButtonEffect();
    /// <summary>
    /// Because the event is static, a subscription lasts until it is removed, across objects and
    /// scenes.
    /// </summary>
    public static event ButtonEffect onClickEvent;

    public delegate void WeaponEffect();
    public static event WeaponEffect onShootEvent;

    public delegate void LevelEffect();
    public static event LevelEffect onlevelEffectAwake;

    public static void OnClick()
    {
        if(onClickEvent != null)
        {
            onClickEvent();
        }
    }

    public static void OnShoot()
    {
        if(onShootEvent != null)
        {
            onShootEvent();
        }
    }

    public static void BGLevelEffect()
    {
        if (onlevelEffectAwake != null)
        {
            onlevelEffectAwake();
        }
    }
}
