/*
 * After a three-second delay, requests the "_TestPackage" package, logs its float and string
 * fields, and then tells the package manager it was received.
 */
using UnityEngine;
using System.Collections;
using System;

public class PackageGetter : MonoBehaviour {


    IEnumerator Start()
    {
        yield return new WaitForSeconds(3.0f);

        TestPackage package = PackageManager.Instance.RequestPackage<TestPackage>("_TestPackage");

        Logger.Log("Float: " + package.testFloat.ToString());
        Logger.Log("String: " + package.testString);

        PackageManager.Instance.NotifyRecieved(package);
    }
}
