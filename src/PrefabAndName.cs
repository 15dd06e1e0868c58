/*
 * Serializable pair of an enabler string and a prefab reference.
 */
using UnityEngine;

[System.Serializable]
public class PrefabAndName
{
    public string enabler;
    public GameObject prefab;
}
