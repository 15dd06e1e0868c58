/*
 * Serializable data holders that the inspector can fill: a spawn description for an effect, a
 * deferred SendMessage call, a string wrapper, and several types that pair an enabler string with
 * game objects, renderers, messages or effects. Only StringMessage and CreateInstance carry
 * behaviour; the rest are plain fields, most starting as empty arrays or empty strings.
 */
using UnityEngine;
using System;

/***
 * For calling methods to create certain noninstance classes
 ***/
[Serializable]
public class CustomizableEffect {
	public GameObject prefab;
	public GameObject anchor; //spawn 
	public GameObject parent; //spawn parent
	public Actor actor;
	public float customDelay;
	public bool NGUIAnim = false;
	public bool reverseScale = false;
	public bool childToSource = false;
	public bool childToTarget = false;
	public bool childToAnchor = false;
	public bool persistent = false;
	public bool persistentStream = false;
	public bool bypassTransformOnPersistent = false;
	public bool rotate180 = false;
	public bool rotateParticle180 = false;
	public bool useGivenAnchor = false;
	public ParticleSystem activeSystem = null;
}

[Serializable]
public class StringMessage {
	public GameObject target;

	public string method;
	public string param;

	/// <summary>
	/// Starts with empty strings so that Call on a default instance returns false instead of
	/// sending.
	/// </summary>
	public StringMessage()
	{
		target = null;
		method = string.Empty;
		param = string.Empty;
	}
	public StringMessage(GameObject target, string method, string param)
	{
		this.target = target;
		this.method = method;
		this.param = param;
	}

	/// <summary>
	/// Sends method, with param as its single argument, to every MonoBehaviour on target;
	/// DontRequireReceiver keeps Unity from logging an error when none of them defines it. Returns
	/// false without sending when target is missing or method is null or empty.
	/// </summary>
	public bool Call()
	{
		if (target != null && !string.IsNullOrEmpty(method)) {
			target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
			return true;
		}
		return false;
	}


}

[Serializable]
public class RendererList {
	public Renderer[] renderers = new Renderer[0];
	public string enabler = string.Empty;
}

[Serializable]
public class GameObjectList {
	public string enabler = string.Empty;
	public GameObject[] gameObjects = new GameObject[0];
}

[Serializable]
public class CreateInstance {

	/// <summary>
	/// Only the DataCortex value produces output, a log line naming it; any other value returns
	/// without effect.
	/// </summary>
	public static void InstanceCreatation(ObjectInstance instanceType, string method, string param)
	{
		if (instanceType == ObjectInstance.DataCortex) {
			Logger.Log("Created Instance: "+instanceType.ToString());
		}
	}

}

[Serializable]
public class ConditionalGameObject {
	public GameObject gameObject;
	public string enabler = string.Empty;
}

[Serializable]
public class ConditionalString {
	public string enabler = string.Empty;
	public string message = string.Empty;
}


[Serializable]
public class ConditionalRenderer {
	public MeshRenderer[] enabledRenderers;
	public MeshRenderer[] disabledRenderers;
	public string enabler = string.Empty;
}

[Serializable]
public class ConditionalCustomizableEffect {
	public string enabler = string.Empty;
	public CustomizableEffect[] customizeableEffects = new CustomizableEffect[0];
}

[Serializable]
public class StringContainer {

	public string text = string.Empty;

	public StringContainer()
	{
		text = string.Empty;
	}

	public StringContainer(string text)
	{
		this.text = text;
	}
}
