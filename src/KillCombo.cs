using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Base for every kill combo; subclasses override Name, which also names the prefab under path.
/// </summary>
[System.Serializable]
public class KillCombo : ScriptableObject
{
    /// <summary>
    /// The level required to unlock this kill combo.
    /// </summary>
    public int comboLevel;

    /// <summary>
    /// The asset path to the combo's prefab:
    /// </summary>
    [XmlIgnore]
    public readonly string path = "Kill Combo Assets/";

    [XmlIgnore]
    public virtual string Name
    {
        get
        {
            return "KillCombo";
        }
    }

    /// <summary>
    /// Empty by default, so subclasses calling base.Activate run no shared logic here.
    /// </summary>
    public virtual void Activate()
    {
        
    }
}
