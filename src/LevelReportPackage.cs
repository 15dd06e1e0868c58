/*
 * A Package that carries per-level statistics and a LevelReport as public fields, adding no
 * behavior beyond the inherited Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelReportPackage : Package
{
    public LevelReport levelReport = new LevelReport();
    public float health_remaining;
    public int shots_fired;
    public int coinsDropped;
    public int keysDropped;
    public int consumablesDropped;
    public int ubersDropped;
    public int revivesUsed;
    public int combosUsed;
    public int consumable1UsedTime;
    public int consumable2UsedTime;
    public int consumable3UsedTime;
    public List<string> weaponsDropped = new List<string>();
    public List<string> weaponsPickedup = new List<string>();
}
