/*
 * A Package carrying only a list of strings, empty by default.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringsPackage : Package
{

    public List<string> strings = new List<string>();
}
