using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands named Package objects from one scene to the next. A package is made in the scene
/// (CreatePackage), kept across loads once sent (SendPackage), found by name (RequestPackage) and
/// destroyed when its receiver is done with it (NotifyRecieved). Each sender addresses the next
/// scene, so a package sent under the name of one held replaces it.
/// </summary>
public class PackageManager : MonoBehaviour {
	private static PackageManager _instance;

	public static PackageManager Instance {
		get {
			if (_instance == null) {
				GameObject newObj = new GameObject("_PackageManager");
				DontDestroyOnLoad(newObj);
				_instance = newObj.AddComponent<PackageManager>();
			}
			return _instance;
		}
	}

	private Dictionary<string, Package> _packages = new Dictionary<string, Package>();

	public T CreatePackage<T>(string packageName) where T : Package {
		GameObject newObj = new GameObject(packageName);
		return newObj.AddComponent<T>();
	}

	public void SendPackage<T>(T package) where T : Package {
		Package held;
		if (_packages.TryGetValue(package.name, out held) && held != null && held != package) Release(held);
		package.Initialize();
		_packages[package.name] = package;
	}

	/// <summary>
	/// Returns null when no package of that name and type is held.
	/// </summary>
	public T RequestPackage<T>(string packageName) where T : Package {
		Package held;
		if (_packages.TryGetValue(packageName, out held) && held != null) {
			return held as T;
		}
		return null;
	}

	public void NotifyRecieved(Package package) {
		Release(package);
	}

	private void Release(Package package) {
		_packages.Remove(package.name);
		Destroy(package.gameObject);
	}
}
