/*
 * Pairs a HUD consumable effect color with an effect type in one object, both set through the
 * constructor.
 */
using System;
using UnityEngine;

public class ConsumableFXWrapper : UnityEngine.Object
{
	public HUDControl.e_consumableFXColors FXColor;
	public HUDControl.e_consumableFXTypes FXType;

	public ConsumableFXWrapper( HUDControl.e_consumableFXColors FXColor,  HUDControl.e_consumableFXTypes FXType)
	{
		this.FXColor = FXColor;
		this.FXType = FXType;
	}
}
