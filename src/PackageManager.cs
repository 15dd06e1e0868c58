using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands named Package objects from one scene to the next. A package is made in the scene
/// (CreatePackage), kept across loads once sent (SendPackage), found by name (RequestPackage) and
/// destroyed when its receiver is done with it (NotifyRecieved). A sent package waits for its
/// receiver: another one sent under the same name before the first was requested is dropped, so
/// a later, emptier send in the same scene (such as UIController's routing package at level
/// load) does not replace it.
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
	private HashSet<Package> _requested = new HashSet<Package>();

	public T CreatePackage<T>(string packageName) where T : Package {
		GameObject newObj = new GameObject(packageName);
		return newObj.AddComponent<T>();
	}

	public void SendPackage<T>(T package) where T : Package {
		Package held;
		if (_packages.TryGetValue(package.name, out held) && held != null && held != package) {
			if (!_requested.Contains(held)) {
				Destroy(package.gameObject);
				return;
			}
			Release(held);
		}
		package.Initialize();
		_packages[package.name] = package;
	}

	/// <summary>
	/// Returns null when no package of that name and type is held.
	/// </summary>
	public T RequestPackage<T>(string packageName) where T : Package {
		Package held;
		if (_packages.TryGetValue(packageName, out held) && held != null) {
			_requested.Add(held);
			return held as T;
		}
		return null;
	}

	public void NotifyRecieved(Package package) {
		Release(package);
	}

	private void Release(Package package) {
		_packages.Remove(package.name);
		_requested.Remove(package);
		Destroy(package.gameObject);
	}
}
