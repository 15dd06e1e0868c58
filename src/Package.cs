/*
 * A base component whose Initialize keeps its GameObject across scene loads.
 */
using UnityEngine;

public class Package : MonoBehaviour
{

    #region Functions
    public virtual void Initialize()
    {
        DontDestroyOnLoad(gameObject);
    }
    #endregion
}
