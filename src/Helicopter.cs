/*
 * Kill-combo that loads the helicopter prefab by name and spawns it under the game manager's actor
 * container.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Helicopter : KillCombo
{
    [XmlIgnore]
    public int xOffset = 800;

    public override string Name
    {
        get
        {
            return "Helicopter";
        }
    }



    public override void Activate()
    {
        base.Activate();

        GameObject Helicopter = (GameObject)Resources.Load(path + Name);
        GameObject instantiatedHelicopter = (GameObject)Object.Instantiate(Helicopter, Vector3.zero, Quaternion.identity);
        instantiatedHelicopter.transform.parent = GameManager.SceneInstance.etcActorContainer.transform;
        instantiatedHelicopter.transform.localScale = Vector3.one;
        // Resetting the local position after parenting puts the helicopter at the container's
        // origin, so the world zero passed to Instantiate does not decide where it appears.
        instantiatedHelicopter.transform.localPosition = Vector3.zero;
        instantiatedHelicopter.transform.rotation = Helicopter.transform.rotation;
    }
}
