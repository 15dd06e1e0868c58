/*
 * Package subtype with two sample fields, created by PackageCreator and read by PackageGetter.
 */
using UnityEngine;

public class TestPackage : Package {

    public float testFloat = 1.2345f;
    public string testString = "dammitbobby";

	
}
