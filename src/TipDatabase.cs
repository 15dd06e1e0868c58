/*
 * Holds named tips in a ScriptableObject loaded once from Resources, offering lookup by name and
 * uniform random selection.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class TipData {
    [GdocFieldAttribute("Name", true)]
    public string tipName = "Tip Name";
    [LongStringAttribute("Tip Content")]
    [GdocFieldAttribute("Tip Content")]
    public string tipContent = "Tip Content";
}

public class TipDatabase : ScriptableObject {

    private static TipDatabase _asset;
    public static readonly String path = "Config/" + typeof(TipDatabase);

  public static TipDatabase Asset{
        get
        {
            if (_asset == null)
            {
                _asset = Resources.Load(path) as TipDatabase;
            }
            return _asset;
        }
    }
    
    public int versionID;

    public TipData[] tips = new TipData[0];
    
  /// <summary>
  /// Looks up by tipName; the first exact match wins, and a miss logs a warning and returns null.
  /// </summary>
  public TipData GetCutsceneData(string tipName) {
        for(int  i = 0; i < tips.Length; ++i) {
            if (tipName == tips[i].tipName) {
                return tips[i];
            }
        }

    Logger.LogWarning("No tip data found for " + tipName);

    return null;
    }

    public TipData GetRandomTip()
    {
        // Needed because Random.Range(0, 0) returns 0, and indexing an empty array at 0 would
        // throw. Otherwise every tip is equally likely.
        if (tips.Length > 0)
        {
            return tips[UnityEngine.Random.Range(0, tips.Length)];
        }

        return null;
    }
}
