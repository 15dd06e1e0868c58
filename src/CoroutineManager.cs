using UnityEngine;

// helper class to automate the MonoBehaviour/Coroutine issue
// now you can run coroutines as a static manner as opposed to being
// stuck in components.  typical usage (general):
//
// CoroutineManager.Instance.StartCoroutine(methodName())
//
// this will allow you to step out of the scope of a monobehaviour (and the
// difficulty therein).

// static instance of this class so that it only instantiates one instance in application

public class CoroutineManager : MonoBehaviour
{
	#region Variables (private,static)
	// singleton
	private static CoroutineManager _instance;
	#endregion

	/// <summary>
	/// The private constructor only discourages new from code. Unity still builds the component
	/// through AddComponent.
	/// </summary>
	private CoroutineManager()
	{
	}

	#region Properties (Static)
	// singleton accessors
	public static CoroutineManager Instance
	{
		get
		{
			if(_instance == null)
			{
				// The object is created lazily and is not kept across scene loads, so a scene
				// change destroys it and any coroutines running on it.
				GameObject newObj = new GameObject();
				newObj.name = "_CoroutineManager";
				_instance = newObj.AddComponent<CoroutineManager>();
			}
			return _instance;
		}
	}
	#endregion
}
