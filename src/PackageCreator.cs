/*
 * Pressing Space creates a TestPackage under the key "_TestPackage", fills its two test fields and
 * sends it. PackageGetter requests the package by that same key.
 */
using UnityEngine;

public class PackageCreator : MonoBehaviour {
	
	void Update () {
	    if(Input.GetKeyDown(KeyCode.Space))
        {
            TestPackage testPackage = PackageManager.Instance.CreatePackage<TestPackage>("_TestPackage");
            testPackage.testFloat = 5.6789f;
            testPackage.testString = "gilgamesh";
            PackageManager.Instance.SendPackage(testPackage);
        }
	}
}
