/*
 * Describes one achievement requirement as a stat, a scope, a target count and a comparator, and
 * is marked Serializable. The string constructor turns a stat name into an e_Stat by finding its
 * position in a shared name list. The name property joins scope and stat into a key such as
 * game_kills.
 */
using UnityEngine;
using System;

[Serializable]
public class AchievementReq {
	
	 public AchievementReq.e_Stat stat = AchievementReq.e_Stat.Zombie_Generic;
	 public AchievementReq.e_Scope currentScope = AchievementReq.e_Scope.game;
    public float countToReach; 
    public bool reqMet; 
    public AchievementReq.character current;
    public AchievementReq.e_Comparator compare;
	
	
	public AchievementReq() {
		
	}
	
    /// <summary>
    /// Matching is exact and case-sensitive, and an unknown name leaves stat at Zombie_Generic.
    /// </summary>
    public AchievementReq( string name, float countToReach) {
      
        this.currentScope = AchievementReq.e_Scope.game;
        // The list is static, so it is built once and shared by every instance.
        if ( allStats == null) {
            allStats = Enum.GetNames( typeof( AchievementReq.e_Stat));
        }
        int i = -1;
        for( int j = 0; j < allStats.Length; j++) {
            if ( name == allStats[j]) {
                i = j;
            }
        }
        if ( i != -1) {
            // The index cast works because the enum values run 0, 1, 2 in declaration order, so
            // "time" gives 1.
            this.stat = ( AchievementReq.e_Stat) i;
        }
        this.countToReach = countToReach;
    }
	
	public string name {
        get {
                // For example, scope @global with stat Pistol gives global_Pistol, because @ only
                // escapes the identifier.
                return ( this.currentScope.ToString()+"_"+this.stat.ToString());
        }
    }
    public static string[] allStats = null;
	
	public enum character {
        Talvebex,
        Rae
    }

    public enum e_Comparator {
        GREATER,
        LESS,
		EQUAL
    }

    public enum e_Scope {
        @global,
        game
    }

	 /// <summary>
	 /// The values are positional, so inserting a member shifts every later value.
	 /// </summary>
	 public enum e_Stat {
        kills,
        time,
        games,
        killstreak,
        levelsUnlocked,
        weaponsUnlocked,
        combosUnlocked,
        skillsUnlocked,
        playerLevel,
        Zombie_Farmer,
        Zombie_Farmer_Pitchfork,
        Zombie_FTUE,
        Zombie_Generic,
        Zombie_Gorilla,
        Zombie_Inmate,
        Zombie_Insane,
        Zombie_PrisonGuard,
        Zombie_PrisonRiotGuard,
        Zombie_RiotGuard,
        Zombie_Special,
        Zombie_ZooGoer,
        Zombie_ZooGoer2,
        Zombie_ZooKeeper,
        Zombie_HospitalSpecial,
        Zombie_HospitalFarmer,
        Zombie_Patient,
        Zombie_HospitalBoss,
        Zombie_Nurse,
        // add a new weapon? add it appropriately to this list of weapons
        AssaultRifle,
        Bow,
        DualPistol,
        DualSMG,
        Glaive,
        Katana,
        Machete,
        Minigun,
        Pistol,
        Shotgun,
        Shuriken,
        SMG,
        SniperRifle,
        playerHealth
    }
}
