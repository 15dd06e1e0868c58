/*
 * Shows floating text at world positions using a pool of FloatingTextControl instances made from a
 * prefab and parented under this object, and drives a single main message label. Start fills the
 * pool. PlayFloatingTextEffect reuses the first entry that is not playing, grows the pool when
 * none is free, colors and layers that entry by type, and then plays it. The scene instance is
 * found once by tag and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingTextManager : MonoBehaviour
{
	#region variables (private, static)
	private static FloatingTextManager _sceneInstance;
	#endregion
	
	#region Variables (public)
	public FloatingTextControl mainMessageObj;
	public GameObject floatingTextPrefab;
	
	#endregion
	
	#region Variables (protected)
	private int _depth;
	
	public int initialPoolSize = 10;
	#endregion
	
	#region Variables (private)
	private List<FloatingTextControl> _floatingTextObjPool = new List<FloatingTextControl>();
	#endregion
	
	#region Enums
	public enum FloatingTextTypes
	{
		NONE = 0,	
		DAMAGE, 
		SHIELD,
		POISON,
		FIRE,
		HEALING,
		CRITICAL,
		LVLUP,
	};
	#endregion

	#region Properties (Static)
	// singleton accessors
	public static FloatingTextManager SceneInstance
	{
		get
		{
			if(_sceneInstance==null)
            {
				GameObject newObj = GameObject.FindGameObjectWithTag("FloatingTextManager");
				if(newObj!=null) _sceneInstance = newObj.GetComponent<FloatingTextManager>();
						
				if(_sceneInstance==null)
					Logger.LogWarning("Unable to find FloatingTextManager on object tagged 'FloatingTextManager' in the scene!");
			}
			return _sceneInstance;
		}
	}
	#endregion
	
	#region Methods (public)
	// public method -- fills the pool with floating text objects
	public void Start()
	{
		// The list is replaced here, so entries added before Start are dropped from the pool,
		// although their objects stay as children.
		_floatingTextObjPool = new List<FloatingTextControl>();
		
		for(int i = 0; i < initialPoolSize; i++)
		{
			GameObject newObj = (GameObject)Instantiate(floatingTextPrefab);
			// Parenting happens before local position and scale are reset, so each pooled entry
			// sits at the manager's origin at unit scale.
			newObj.transform.parent = transform;
			
			newObj.transform.localScale = Vector3.one;
			newObj.transform.localPosition = Vector3.zero;
			
			FloatingTextControl temp = newObj.GetComponent<FloatingTextControl>();
			// An instance whose prefab lacks FloatingTextControl is logged and left out of the
			// pool, but it stays in the scene as a child.
			if(temp!=null)
			{
				_floatingTextObjPool.Add(temp);
			}
			else
			{
				Logger.LogError("Something went wrong in floating text creation: text == null");
			}
		}
	}
	
	public void PlayFloatingTextEffect(FloatingTextTypes textType, string text, Vector3 position)
	{
		// Only CRITICAL and LVLUP go past this point; every other type returns without touching
		// the pool. For CRITICAL, the caller's text is always replaced with CRIT.
		if(textType != FloatingTextTypes.CRITICAL && textType != FloatingTextTypes.LVLUP)
			return;
		
		if(textType == FloatingTextTypes.CRITICAL) text = "CRIT";
	
		FloatingTextControl t = null;
		// find one that is not active in the pool, set that one may they rest in peace
		for(int i = 0; i < _floatingTextObjPool.Count; i++)
		{
			// The scan is linear and takes the lowest-index idle entry, so early entries are
			// reused first.
			if(!_floatingTextObjPool[i].Playing)
			{
				t = _floatingTextObjPool[i];
				break;
			}
		}
		
		// if we found None, then go ahead and make a new one
		if(t == null)
		{
			GameObject newObj = (GameObject)Instantiate(floatingTextPrefab);
			newObj.transform.parent = transform;
			
			newObj.transform.localScale = Vector3.one;
			newObj.transform.localPosition = Vector3.zero;
			
			t = newObj.GetComponent<FloatingTextControl>();
			if(t!=null) _floatingTextObjPool.Add(t);
			else Logger.LogError("Something went wrong in floating text creation: text == null");
		}
		
		// The world position is applied first. The local z is then forced to 0, so the text lies
		// on the manager's plane while keeping the converted x and y.
		t.transform.position = position;
		t.transform.localPosition = 
			new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0f);
		
		// CRITICAL gets the highest depth, 5, while LVLUP uses the same color as DAMAGE with depth
		// 3.
		switch(textType)
		{
			case FloatingTextTypes.NONE: 	
				t.SetColor(Color.white); 
				t.SetDepth(1);
				break;
			case FloatingTextTypes.DAMAGE: 
				t.SetColor(new Color(1f, 1f, 0.328125f)); 
				t.SetDepth(3);
				break;
			case FloatingTextTypes.SHIELD: 	
				t.SetColor(Color.cyan); 
				t.SetDepth(4);
				break;
			case FloatingTextTypes.POISON: 	
				t.SetColor(Color.magenta); 
				t.SetDepth(2); 
				break;
			case FloatingTextTypes.FIRE: 		
				t.SetColor(new Color(0.8046875f, 0f, 0f)); 
				t.SetDepth(2); 
				break;
			case FloatingTextTypes.HEALING: 
				t.SetColor(Color.green); 
				t.SetDepth(3); 
				break;
			case FloatingTextTypes.CRITICAL: 	
				t.SetColor(new Color(0.8546875f, 0f, 0.35f)); 
				t.SetDepth(5); 
				break;
			case FloatingTextTypes.LVLUP:
				t.SetColor(new Color(1f, 1f, 0.328125f));
				t.SetDepth(3);
				break;
			default: break;
		}
		
		t.label.text = text;
		t.Play(0f);
	}
	
	/// <summary>
	/// The text goes to whichever of the two label kinds is set, possibly both. The message plays
	/// with 3 passed to Play, whereas pooled effects pass 0.
	/// </summary>
	public void PlayMainMessage(string text)
	{
		if(mainMessageObj.label != null)
			mainMessageObj.label.text = text;
		if(mainMessageObj.uGUIlabel != null)
			mainMessageObj.uGUIlabel.text = text;
		mainMessageObj.Play(3f);
	}
	#endregion
}
