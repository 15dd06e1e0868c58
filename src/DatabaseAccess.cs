/*
 * Fetches tuning tables from a remote server and writes their values into the in-memory databases
 * for weapons, zombies, perks, consumables, kill combos, characters and levels. A lazily created
 * singleton survives scene loads. AccessData starts one coroutine per table; each waits for its
 * HTTP reply, stores the raw text and calls its parser. Each reply is a colon-separated run of key
 * and value tokens, with "next" closing each record. SplitReply adds an "end" sentinel, and the
 * parser fills a scratch record. At each "next", a Set method copies the record's fields onto the
 * database entry found by its name.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DatabaseAccess : MonoBehaviour
{
	/// <summary>
	/// The private constructor stops other code from writing new DatabaseAccess(); the instance
	/// comes from AddComponent inside AccessInstance.
	/// </summary>
	private DatabaseAccess(){ }
	
	/// <summary>
	/// Holds the single instance, and only AccessInstance assigns it. A DatabaseAccess component
	/// added to a scene some other way is not stored here and never runs Initialize.
	/// </summary>
	private static DatabaseAccess _instance = null;
	public static DatabaseAccess AccessInstance {
		get {
			// The first access builds the host object, and later accesses return the same
			// component. Unity's overloaded == also reports a destroyed component as null, so a
			// destroyed instance is rebuilt on the next access.
			if ( _instance == null ) 
			{
				GameObject o = new GameObject();
				// DontDestroyOnLoad keeps the object alive across scene loads, together with its
				// running coroutines and parsed state.
				DontDestroyOnLoad(o);
				
				o.name = "_DatabaseAccessor";
				_instance = o.AddComponent<DatabaseAccess>();
				// Initialize runs right after creation, so the level-loading handler is subscribed
				// once per created instance.
				_instance.Initialize();	
			}
			return _instance;
		}
	}
	
	public WeaponData[] t_datas;
	
	// Data URLS
	private string m_WeaponDataURL 			= "http://tuning-server.example/Tuning/WeaponGet.php";
	private string m_ZombieDataURL 			= "http://tuning-server.example/Tuning/ZombieGet.php";
	private string m_PerkDataURL 			= "http://tuning-server.example/Tuning/PerkGet.php";
	private string m_ConsumableDataURL 		= "http://tuning-server.example/Tuning/ConsumableGet.php";
	private string m_KillComboDataURL 		= "http://tuning-server.example/Tuning/KillComboGet.php";
	private string m_CharactersDataURL 		= "http://tuning-server.example/Tuning/CharactersGet.php";
	private string m_LevelsDataURL			= "http://tuning-server.example/Tuning/LevelsGet.php";
	
	// Return Strings
	private string m_weaponString 			= string.Empty;
	public string m_currWeapon 				= string.Empty;
	/// <summary>
	/// The private m_*String fields hold each table's last raw reply; a new fetch overwrites the
	/// reply before parsing it.
	/// </summary>
	private string m_zombieString 			= string.Empty;
	private string m_perkString 			= string.Empty;
	public string m_currPerk 				= string.Empty;
	private string m_consumableString		= string.Empty;
	public string m_currConsumable 			= string.Empty;
	private string m_killComboString		= string.Empty;
	public string m_currKillCombo 			= string.Empty;
	private string m_charactersString		= string.Empty;
	public string m_currCharacter 			= string.Empty;
	private string m_levelsString 			= string.Empty;
	public string m_currLevel 				= string.Empty;
	
	/// <summary>
	/// Called only from AccessInstance, right after the component is added.
	/// </summary>
	private void Initialize()
	{
		LoadingManager.onLevelLoading += OnLevelLoading;
	}
	
	#region ESSENTIAL_FUNCTIONS
	///////////////////////////////////////////////////////////////
	//
	//	Access Data
	//	Access all data in the database...
	//	simple accesor method...
	//
	///////////////////////////////////////////////////////////////
	public void AccessData()
	{
		Debug.LogError("DATA ACCESSED !!!!");
		// The seven requests start back to back and run at the same time, so replies may be parsed
		// in any order. The order has no effect because each parser writes its own fields and its
		// own database.
		GetWeaponData			();
		GetZombieData			();
		GetPerkData				();
		GetConsumableData		();
		GetKillComboData		();
		GetCharacterData		();
		GetLevelData			();
		
	}
	
	#endregion // ESSENTIAL_FUNCTIONS
	
	private void OnLevelLoading(string name)
	{
	}
	
	#region WWW_CREATION_METHODS
	///////////////////////////////////////////////////////////////
	//
	//	Get Weapon Data
	//	Uses the WeaponGet data file on the SQL server.
	//
	///////////////////////////////////////////////////////////////
	
	private void GetWeaponData()
	{
		// StartCoroutine with a string finds the method by name on this component at run time.
		// Renaming the coroutine without updating this string fails only when the call runs. Each
		// Get method follows this same pattern.
		StartCoroutine("AccessWeaponData");
	}
	
	private void GetZombieData()
	{
		StartCoroutine("AccessZombieData");
	}
	
	private void GetPerkData()
	{
		StartCoroutine("AccessPerkData");
	}
	
	private void GetConsumableData()
	{
		StartCoroutine("AccessConsumableData");
	}
	
	private void GetKillComboData()
	{
		StartCoroutine("AccessKillComboData");
	}
	
	private void GetCharacterData()
	{
		StartCoroutine("AccessCharacterData");
	}
	
	private void GetLevelData()
	{
		StartCoroutine("AccessLevelData");
	}
	
	#endregion // WWW_CREATION_METHODS

	#region COROUTINES
	///////////////////////////////////////////////////////////////
	//
	//	Weapon Coroutine
	//
	///////////////////////////////////////////////////////////////
	private IEnumerator AccessWeaponData()
	{
		WWWForm t_form = new WWWForm();
		// Only the weapon request carries form fields, so WWW sends it as a POST with an empty
		// weapon name and rank 0.
		t_form.AddField("WeaponName", string.Empty);
		t_form.AddField("Rank", 0);
		
		WWW t_www = new WWW(m_WeaponDataURL, t_form);	
		// Yielding the WWW suspends this coroutine until the download finishes, while other frames
		// keep running.
		yield return t_www;
		
		// Whatever text arrived is stored and parsed at once. An empty reply splits into just the
		// end marker, so no record is applied.
		m_weaponString = t_www.text;
		ParseWeaponString();
	}
	
	///////////////////////////////////////////////////////////////
	//
	//	Zombie Coroutine
	//
	///////////////////////////////////////////////////////////////
	private IEnumerator AccessZombieData()
	{
		// No form is given here, so WWW sends a plain GET to the endpoint; the remaining tables
		// are fetched the same way.
		WWW t_www = new WWW(m_ZombieDataURL);	
		yield return t_www;
		
		m_zombieString = t_www.text;
		ParseZombieString();
	}
	
	///////////////////////////////////////////////////////////////
	//
	//	Perk Coroutine
	//
	///////////////////////////////////////////////////////////////
	private IEnumerator AccessPerkData()
	{
		WWW t_www = new WWW(m_PerkDataURL);	
		yield return t_www;
		
		m_perkString = t_www.text;
		ParsePerkString();
	}
	
	///////////////////////////////////////////////////////////////
	//
	//	Item Coroutine
	//
	///////////////////////////////////////////////////////////////
	private IEnumerator AccessConsumableData()
	{
		WWW t_www = new WWW(m_ConsumableDataURL);	
		yield return t_www;
		
		m_consumableString = t_www.text;
		ParseConsumableString();
	}
	
	///////////////////////////////////////////////////////////////
	//
	//	Kill Combo Coroutine
	//
	///////////////////////////////////////////////////////////////
	private IEnumerator AccessKillComboData()
	{
		WWW t_www = new WWW(m_KillComboDataURL);	
		yield return t_www;
		
		m_killComboString = t_www.text;
		ParseKillComboString();
	}
	
	///////////////////////////////////////////////////////////////
	//
	//	Character Coroutine
	//
	///////////////////////////////////////////////////////////////
	private IEnumerator AccessCharacterData()
	{
		WWW t_www = new WWW(m_CharactersDataURL);	
		yield return t_www;
		
		m_charactersString = t_www.text;
		ParseCharacterString();
	}
	
	
	///////////////////////////////////////////////////////////////
	//
	//	Level Coroutine
	//
	///////////////////////////////////////////////////////////////
	private IEnumerator AccessLevelData()
	{
		WWW t_www = new WWW(m_LevelsDataURL);	
		yield return t_www;
		
		m_levelsString = t_www.text;
		ParseLevelString();
	}

	
	#endregion // COROUTINES
	
	#region PARSING_METHODS
	string StripWhiteSpace(string i_string)
	{
		// Removes only space characters; tabs and line breaks stay. For example, "Dual Pistols"
		// becomes "DualPistols", which is the form passed to the database lookups.
		return Regex.Replace(i_string, " ", string.Empty);
	}
	
	private string[] SplitReply(string i_reply)
	{
		// A null reply is treated as empty. For example, "Name:Grunt:MaxHealth:50:next" gives
		// Name, Grunt, MaxHealth, 50, next, and then end is added. A colon inside a value splits
		// that value into extra tokens.
		List<string> t_vals = new List<string>((i_reply ?? string.Empty).Split(':'));
		// The end sentinel stops every parse loop. The loop body runs only for tokens before it,
		// so t_vals[i + 1] is always in range. A key that is the last real token reads "end" as
		// its value, which fails to parse. A token that is literally end also stops parsing at
		// that point.
		t_vals.Add("end");
		return t_vals.ToArray();
	}
	
	private static bool HasIndex<T>(IList<T> i_list, int i_index)
	{
		// A null list or an index outside 0 to Count-1 gives false, so a rank left at -1 by a
		// failed parse is rejected before any indexing.
		return i_list != null && i_index >= 0 && i_index < i_list.Count;
	}
	
	/// <summary>
	/// Applies one parsed weapon rank to the matching weapon in WeaponDatabase.Asset; it is called
	/// at each next token with the current weapon name.
	/// </summary>
	void SetWeaponData(WeaponRank i_rank, string i_name)
	{
		// The weapon is fetched again by name for every access. The three checks require the name
		// to exist and the rank key to be present with a non-null entry; otherwise the record is
		// dropped. A rank of -1 passes only if the dictionary holds that key.
		if(WeaponDatabase.Asset.GetWeaponData(i_name) != null && 
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks.ContainsKey(i_rank.rank) &&
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank] != null)
		{
			// Values are copied field by field onto the existing rank entry, so members not listed
			// here keep their values.
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].rank 	= i_rank.rank;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].goldCost = i_rank.goldCost;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].minDamage = i_rank.minDamage;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].maxDamage = i_rank.maxDamage;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].range 	= i_rank.range;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].speed 	= i_rank.speed;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].ammo 	= i_rank.ammo;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].knockback = i_rank.knockback;
			
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].armoryBulletValues.ammo = i_rank.armoryBulletValues.ammo;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].armoryBulletValues.damage = i_rank.armoryBulletValues.damage;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].armoryBulletValues.rateOfFire = i_rank.armoryBulletValues.rateOfFire;
			WeaponDatabase.Asset.GetWeaponData(i_name).WeaponRanks[i_rank.rank].armoryBulletValues.range = i_rank.armoryBulletValues.range;
			
		}
			
	}
	
	private void ParseWeaponString()
	{
		Logger.Log(m_weaponString);
		
		string[] t_vals = SplitReply(m_weaponString);
		
		WeaponRank t_rankData = new WeaponRank();
		// The name is cleared once per parse, not between records, so a record without WeaponName
		// reuses the previous name. For example, WeaponName:Rifle:Rank:1:next:Rank:2:next applies
		// ranks 1 and 2 to Rifle.
		m_currWeapon = string.Empty;
		
		int i = 0;
		int currInt = -1;
		while(t_vals[i] != "end")
		{
			if(t_vals[i].CompareTo("next") == 0)
			{
				// Spaces are stripped from the weapon name only when the record is applied, not
				// when the name is read.
				m_currWeapon = StripWhiteSpace(m_currWeapon);
				SetWeaponData(t_rankData, m_currWeapon);
				// A fresh scratch object per record lets each record start from default values
				// instead of the previous record's values.
				t_rankData = new WeaponRank();
			}
			
			// Every token is tested against every key, value tokens included, so a value that
			// equals a key name is also read as that key. Keys may come in any order, and a
			// missing key leaves its default.
			if (t_vals[i].CompareTo("WeaponName") == 0)
			{
				m_currWeapon = t_vals[i + 1];
			}
			if (t_vals[i].CompareTo("Rank") == 0)
			{
				currInt = -1;
				// A value that fails to parse, such as "abc" or an empty token, stores -1 in place
				// of a number.
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.rank = currInt;
				}
				else
					t_rankData.rank = -1;
			}
			if (t_vals[i].CompareTo ("Cost") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.goldCost = currInt;
				}
				else
					t_rankData.goldCost = -1;
			}
			if (t_vals[i].CompareTo("MinDamage") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.minDamage = currInt;
				}
				else
					t_rankData.minDamage = -1;
			}
			if (t_vals[i].CompareTo("MaxDamage") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.maxDamage = currInt;
				}
				else
					t_rankData.maxDamage = -1;
			}
			if (t_vals[i].CompareTo("WeaponRange") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.range = currInt;
				}
				else
					t_rankData.range = -1;
			}
			if (t_vals[i].CompareTo("Speed") == 0)
			{
				currInt = -1;
				float currFloat = -1f;
				// Floats use the invariant culture, so "1.5" reads as 1.5 even on a device whose
				// locale writes decimals with a comma. A failure stores -1.
				if (float.TryParse (t_vals[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out currFloat))
				{
					t_rankData.speed = currFloat;
				}
				else
					t_rankData.speed = -1f;
			}
			if (t_vals[i].CompareTo("Ammo") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.ammo = currInt;
				}
				else
					t_rankData.ammo = -1;
			}
			if (t_vals[i].CompareTo("Knockback") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.knockback = currInt;
				}
				else
					t_rankData.knockback = -1;
			}
			if (t_vals[i].CompareTo("BulletDamage") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					// The Bullet keys fill the nested armoryBulletValues, which SetWeaponData
					// copies member by member.
					t_rankData.armoryBulletValues.damage = currInt;
				}
				else
					t_rankData.armoryBulletValues.damage = -1;
			}
			if (t_vals[i].CompareTo("BulletAmmo") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.armoryBulletValues.ammo = currInt;
				}
				else
					t_rankData.armoryBulletValues.ammo = -1;
			}
			if (t_vals[i].CompareTo("BulletRateOfFire") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.armoryBulletValues.rateOfFire = currInt;
				}
				else
					t_rankData.armoryBulletValues.rateOfFire = -1;
			}
			if (t_vals[i].CompareTo("BulletRange") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rankData.armoryBulletValues.range = currInt;
				}
				else
					t_rankData.armoryBulletValues.range = -1;
			}
			i++;
		}
	}
	
	
	/// <summary>
	/// Applies one parsed zombie record onto its entry in ZombieDatabase.Asset; null records and
	/// unknown names are ignored.
	/// </summary>
	void SetZombieData(ZombieData i_zombie)
	{
		if(i_zombie != null)
		{
			ZombieData currZombie = ZombieDatabase.Asset.GetZombieData(i_zombie.zombieName); 
			if(currZombie != null)
			{
				// Values are copied onto the existing database entry, so fields not listed here
				// stay as they were.
				currZombie.maxHealth 		= i_zombie.maxHealth;
				currZombie.maxShield 		= i_zombie.maxShield;
				currZombie.minWalkSpeed 	= i_zombie.minWalkSpeed;
				currZombie.maxWalkSpeed 	= i_zombie.maxWalkSpeed;
				currZombie.minRunSpeed 		= i_zombie.minRunSpeed;
				currZombie.maxRunSpeed 		= i_zombie.maxRunSpeed;
				currZombie.goldDropChance 	= i_zombie.goldDropChance;
				currZombie.minGold 			= i_zombie.minGold;
				currZombie.maxGold 			= i_zombie.maxGold;
				currZombie.weaponStats.knockback = i_zombie.weaponStats.knockback; 
				currZombie.weaponStats.minDamage = i_zombie.weaponStats.minDamage;
				currZombie.weaponStats.maxDamage = i_zombie.weaponStats.maxDamage;
				currZombie.weaponStats.speed		= i_zombie.weaponStats.speed;
				currZombie.weaponStats.range		= i_zombie.weaponStats.range;
			}
		}
	}
	
	private void ParseZombieString()
	{
		Debug.Log(m_zombieString);
		
		string[] t_vals = SplitReply(m_zombieString);
		
		ZombieData t_ZombieData = new ZombieData();
		
		int i = 0;
		int currInt = -1;
		while(t_vals[i] != "end")
		{
			if(t_vals[i].CompareTo("next") == 0)
			{
				SetZombieData(t_ZombieData);
				t_ZombieData = new ZombieData();
			}
			
			// The zombie name is kept raw with its spaces, because this parser does not call
			// StripWhiteSpace, so the lookup needs the exact sent form.
			if (t_vals[i].CompareTo("Name") == 0)
			{
				t_ZombieData.zombieName = t_vals[i + 1];
			}
			
			if (t_vals[i].CompareTo("MaxHealth") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.maxHealth = currInt;
				}
				else
					t_ZombieData.maxHealth = -1;
			}
			if (t_vals[i].CompareTo ("MaxShield") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.maxShield = currInt;
				}
				else
					t_ZombieData.maxShield = -1;
			}
			// Walk and run speeds are parsed as integers, so a decimal such as "1.5" fails and
			// stores -1.
			if (t_vals[i].CompareTo("MinWalkSpeed") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.minWalkSpeed = currInt;
				}
				else
					t_ZombieData.minWalkSpeed = -1;
			}
			if (t_vals[i].CompareTo("MaxWalkSpeed") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.maxWalkSpeed = currInt;
				}
				else
					t_ZombieData.maxWalkSpeed = -1;
			}
			if (t_vals[i].CompareTo("MinRunSpeed") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.minRunSpeed = currInt;
				}
				else
					t_ZombieData.minRunSpeed = -1;
			}
			if (t_vals[i].CompareTo("MaxRunSpeed") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.maxRunSpeed = currInt;
				}
				else
					t_ZombieData.maxRunSpeed = -1;
			}
			if (t_vals[i].CompareTo("MinDamage") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.weaponStats.minDamage = currInt;
				}
				else
					t_ZombieData.weaponStats.minDamage = -1;
			}
			if (t_vals[i].CompareTo("MaxDamage") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.weaponStats.maxDamage = currInt;
				}
				else
					t_ZombieData.weaponStats.maxDamage = -1;
			}
			if (t_vals[i].CompareTo("ZombieRange") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.weaponStats.range = currInt;
				}
				else
					t_ZombieData.weaponStats.range = -1;
			}
			// A failed parse stores 0f here, not -1 as in the weapon parser. For example,
			// Speed:fast gives the zombie weapon a speed of 0.
			if (t_vals[i].CompareTo("Speed") == 0)
			{
				currInt = -1;
				float currFloat = -1f;
				if (float.TryParse (t_vals[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out currFloat))
				{
					t_ZombieData.weaponStats.speed = currFloat;
				}
				else
					t_ZombieData.weaponStats.speed = 0f;
			}
			if (t_vals[i].CompareTo("Knockback") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.weaponStats.knockback = currInt;
				}
				else
					t_ZombieData.weaponStats.knockback = -1;
			}
			// Gold drop chance is parsed as an invariant-culture float and stores -1 on failure.
			if (t_vals[i].CompareTo("GoldDropChance") == 0)
			{
				float currFloat = -1f;
				if (float.TryParse (t_vals[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out currFloat))
				{
					t_ZombieData.goldDropChance = currFloat;
				}
				else
					t_ZombieData.goldDropChance = -1f;
			}
			if (t_vals[i].CompareTo("MinGold") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.minGold = currInt;
				}
				else
					t_ZombieData.minGold = -1;
			}
			if (t_vals[i].CompareTo("MaxGold") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ZombieData.maxGold = currInt;
				}
				else
					t_ZombieData.maxGold = -1;
			}
			
			i++;
		}
	}
	
	/// <summary>
	/// Applies one parsed perk rank, found through the perk name, to SkillDatabase.Asset.
	/// </summary>
	void SetPerkData(SkillRank i_perk, string i_name)
	{
		SkillType t_perk 	= FindPerkType(i_name);
		// An unknown perk name is skipped.
		if(SkillDatabase.Asset.GetSkillData(t_perk) == null)
			return;
		// The rank must be a valid index into the perkRanks list and also a key in the PerkRanks
		// dictionary; otherwise nothing is written.
		if(!HasIndex(SkillDatabase.Asset.GetSkillData(t_perk).perkRanks, i_perk.rank) ||
			!SkillDatabase.Asset.GetSkillData(t_perk).PerkRanks.ContainsKey(i_perk.rank))
			return;
		// The list slot receives the parsed object itself, while the dictionary entry for the same
		// rank gets only goldCost and modifier copied in.
		SkillDatabase.Asset.GetSkillData(t_perk).perkRanks[i_perk.rank]		= i_perk;
		SkillDatabase.Asset.GetSkillData(t_perk).PerkRanks[i_perk.rank].goldCost	= i_perk.goldCost;
		SkillDatabase.Asset.GetSkillData(t_perk).PerkRanks[i_perk.rank].modifier	= i_perk.modifier;
	}
	
	/// <summary>
	/// Matches the enum names exactly and case-sensitively; unknown names map to SkillType.NONE, so
	/// their data goes to the NONE entry, if the database has one.
	/// </summary>
	SkillType FindPerkType(string i_name)
	{
		// An enum's ToString gives its member name, so names must arrive in that exact form. For
		// example, "Speed Freak" is stripped to "SpeedFreak", which matches nothing and falls
		// through to NONE.
		if(SkillType.BULLY.ToString().CompareTo(i_name) == 0)
			return SkillType.BULLY;
		if(SkillType.CARETAKER.ToString().CompareTo(i_name) == 0)
			return SkillType.CARETAKER;	
		if(SkillType.COMMANDO.ToString().CompareTo(i_name) == 0)
			return SkillType.COMMANDO;		
		if(SkillType.DESTROYER.ToString().CompareTo(i_name) == 0)
			return SkillType.DESTROYER;			
		if(SkillType.DUALPISTOLS.ToString().CompareTo(i_name) == 0)
			return SkillType.DUALPISTOLS;		
		if(SkillType.FOCUS.ToString().CompareTo(i_name) == 0)
			return SkillType.FOCUS;				
		if(SkillType.FORESIGHT.ToString().CompareTo(i_name) == 0)
			return SkillType.FORESIGHT;			
		if(SkillType.KNOCKOUT.ToString().CompareTo(i_name) == 0)
			return SkillType.KNOCKOUT;			
		if(SkillType.NONE.ToString().CompareTo(i_name) == 0)
			return SkillType.NONE;				
		if(SkillType.SPECIALIST.ToString().CompareTo(i_name) == 0)
			return SkillType.SPECIALIST;		
		if(SkillType.SPEED_FREAK.ToString().CompareTo(i_name) == 0)
			return SkillType.SPEED_FREAK;		
		if(SkillType.STRONGMAN.ToString().CompareTo(i_name) == 0)
			return SkillType.STRONGMAN;			
		if(SkillType.SWORDMASTER.ToString().CompareTo(i_name) == 0)
			return SkillType.SWORDMASTER;			
		if(SkillType.TACTICIAN.ToString().CompareTo(i_name) == 0)
			return SkillType.TACTICIAN;			
		if(SkillType.VANISH.ToString().CompareTo(i_name) == 0)
			return SkillType.VANISH;			
		if(SkillType.VETERAN.ToString().CompareTo(i_name) == 0)
			return SkillType.VETERAN;			
		else
			return SkillType.NONE;
	}
	
	private void ParsePerkString()
	{
		string[] t_vals = SplitReply(m_perkString);
		
		SkillRank t_rank = new SkillRank();
		// The first record starts at rank 0 and cost 0; records made at each next start from
		// SkillRank's own defaults.
		t_rank.goldCost = 0;
		t_rank.rank = 0;
		
		int i = 0;
		int currInt = -1;
		while(t_vals[i] != "end")
		{
			if(t_vals[i].CompareTo("next") == 0)
			{
				// m_currPerk is not reset between records, so consecutive rank rows for one perk
				// can leave out Name. Before any Name arrives, it holds whatever the last parse
				// left, which is empty at first.
				SetPerkData(t_rank, m_currPerk);
				t_rank = new SkillRank();
			}
			
			if (t_vals[i].CompareTo("Name") == 0)
			{
				m_currPerk = t_vals[i + 1];
				// Spaces are stripped before FindPerkType matches the name against the enum names.
				m_currPerk = StripWhiteSpace(m_currPerk);
			}
			if (t_vals[i].CompareTo("Rank") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rank.rank = currInt;
				}
				else
					t_rank.rank = -1;
			}
			if (t_vals[i].CompareTo ("Cost") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_rank.goldCost = currInt;
				}
				else
					t_rank.goldCost = -1;
			}
			// The key is matched exactly as spelled here, Modifer, and its value is parsed as an
			// invariant-culture float.
			if (t_vals[i].CompareTo("Modifer") == 0)
			{
				currInt = -1;
				float currFloat = -1f;
				if (float.TryParse (t_vals[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out currFloat))
				{
					t_rank.modifier = currFloat;
				}
				else
					t_rank.modifier = -1f;
			}
			
			
			i++;
		}
	}
	
	/// <summary>
	/// Copies cost and kill requirement from one parsed item onto its entry in ItemDatabase.Asset.
	/// </summary>
	void SetItemData(ItemData i_item)
	{
		// An item name the database does not know is skipped.
		var t_item = ItemDatabase.Asset.GetItemData(i_item.itemName);
		if(t_item == null)
			return;
		// Only these two values are copied, and other item fields keep their database values.
		t_item.goldCost = i_item.goldCost;
		t_item.progressionData.killsNeeded = i_item.progressionData.killsNeeded;
	}
	
	private void ParseConsumableString()
	{
		string[] t_vals = SplitReply(m_consumableString);
		
		ItemData t_ItemData = new ItemData();
		
		int i = 0;
		int currInt = -1;
		while(t_vals[i] != "end")
		{
			if(t_vals[i].CompareTo("next") == 0)
			{
				SetItemData(t_ItemData);
				t_ItemData = new ItemData();
			}
			
			if (t_vals[i].CompareTo("Name") == 0)
			{
				m_currConsumable = t_vals[i + 1];
				// The stripped name serves both as the lookup key and as the value kept in
				// m_currConsumable.
				t_ItemData.itemName = StripWhiteSpace(m_currConsumable);
				m_currConsumable = StripWhiteSpace(m_currConsumable);
			}
			if (t_vals[i].CompareTo ("Cost") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ItemData.goldCost = currInt;
				}
				else
					t_ItemData.goldCost = -1;
			}
			
			if (t_vals[i].CompareTo("KillsNeeded") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_ItemData.progressionData.killsNeeded = currInt;
				}
				else
					t_ItemData.progressionData.killsNeeded = -1;
			}
			i++;
		}
	}
	/// <summary>
	/// Copies level, cost and description from one parsed combo onto its entry in
	/// KillComboDatabase.Asset.
	/// </summary>
	void SetKillComboData(KillComboData i_killCombo)
	{
		
		// An unknown combo name is skipped.
		var t_combo = KillComboDatabase.Asset.GetKillComboData(i_killCombo.killComboName);
		if(t_combo == null)
			return;
		t_combo.comboLevel = i_killCombo.comboLevel;
		t_combo.goldCost = i_killCombo.goldCost;
		t_combo.description = i_killCombo.description;
	}
	
	private void ParseKillComboString()
	{
		string[] t_vals = SplitReply(m_killComboString);
		
		KillComboData t_KillComboData = new KillComboData();
		KillComboData i_killCombo = KillComboDatabase.Asset.GetKillComboData("name");
		
		int i = 0;
		int currInt = -1;
		while(t_vals[i] != "end")
		{
			if(t_vals[i].CompareTo("next") == 0)
			{
				SetKillComboData(t_KillComboData);
				t_KillComboData = new KillComboData();
			}
			
			if (t_vals[i].CompareTo("Name") == 0)
			{
				m_currKillCombo = t_vals[i + 1];
				// The combo name is stripped of spaces before the lookup, so "Double Kill" is
				// looked up as "DoubleKill".
				t_KillComboData.killComboName = StripWhiteSpace(m_currKillCombo);
				m_currKillCombo = StripWhiteSpace(m_currKillCombo);
			}
			if (t_vals[i].CompareTo("Level") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_KillComboData.comboLevel = currInt;
				}
				else
					t_KillComboData.comboLevel = -1;
			}
			if (t_vals[i].CompareTo("Cost") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_KillComboData.goldCost = currInt;
				}
				else
					t_KillComboData.goldCost = -1;
			}
			if (t_vals[i].CompareTo("Description") == 0)
			{
				// The description keeps its spaces. A description containing a colon arrives
				// split, so only the part before the first colon is stored.
				t_KillComboData.description = t_vals[i + 1];
			}
			
			i++;
		}
	}
	
	/// <summary>
	/// Copies speeds and description from one parsed record onto its entry in
	/// CharacterDatabase.Asset.
	/// </summary>
	void SetCharacterData(CharacterData i_char)
	{
		// The lookup uses the name set by a Name field; a record without one searches for the
		// default name each record starts with.
		var t_char = CharacterDatabase.Asset.GetCharacterData(i_char.name);
		if(t_char == null)
			return;
		t_char.walkSpeedPx = i_char.walkSpeedPx;
		t_char.runSpeedPx = i_char.runSpeedPx;
		t_char.description = i_char.description;
	}
	
	private void ParseCharacterString()
	{
		string[] t_vals = SplitReply(m_charactersString);
		
		// Each record starts with the name "Talvebex", which a Name field then overwrites.
		CharacterData t_CharData = new CharacterData("Talvebex");
		
		int i = 0;
		int currInt = -1;
		while(t_vals[i] != "end")
		{
			if(t_vals[i].CompareTo("next") == 0)
			{
				SetCharacterData(t_CharData);
				t_CharData = new CharacterData("Talvebex");
			}
			
			if (t_vals[i].CompareTo("Name") == 0)
			{
				m_currCharacter = t_vals[i + 1];
				t_CharData.name = StripWhiteSpace(m_currCharacter);
				m_currCharacter = StripWhiteSpace(m_currCharacter);
			}
			if (t_vals[i].CompareTo("Cost") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					
				}
			}
			if (t_vals[i].CompareTo("WalkSpeed") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					// Walk and run speeds are whole numbers, so a value such as "2.5" stores -1.
					t_CharData.walkSpeedPx = currInt;
				}
				else
					t_CharData.walkSpeedPx = -1;
			}
			if (t_vals[i].CompareTo("RunSpeed") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_CharData.runSpeedPx = currInt;
				}
				else
					t_CharData.runSpeedPx = -1;
			}
			if (t_vals[i].CompareTo("Description") == 0)
			{
				t_CharData.description = t_vals[i + 1];
			}
			
			i++;
		}
	}
	private void ParseLevelString()
	{
		Debug.Log (m_levelsString);
		
		string[] t_vals = SplitReply(m_levelsString);
		
		LevelData t_levelData = new LevelData();
		
		int i = 0;
		int currInt = -1;
		while(t_vals[i] != "end")
		{
			if(t_vals[i].CompareTo("next") == 0)
			{
				// Each next applies the current record by level name and then starts an empty one.
				SetLevelData(t_levelData);
				t_levelData = new LevelData();
			}
			
			if (t_vals[i].CompareTo("Name") == 0)
			{
				m_currLevel = t_vals[i + 1];
				t_levelData.levelName = StripWhiteSpace(m_currLevel);
				m_currLevel = StripWhiteSpace(m_currLevel);
			}
			// KillsNeeded fills unlockKillCount, the only level value the reply sets.
			if (t_vals[i].CompareTo("KillsNeeded") == 0)
			{
				currInt = -1;
				if (Int32.TryParse (t_vals[i + 1], out currInt))
				{
					t_levelData.unlockKillCount = currInt;
				}
				else
					t_levelData.unlockKillCount = -1;
			}
			
			i++;
		}
	}
	
	/// <summary>
	/// Copies the unlock kill count onto the level found by name in LevelDatabase.Asset.
	/// </summary>
	void SetLevelData(LevelData i_level)
	{
		// An unknown level name is skipped.
		var t_level = LevelDatabase.Asset.GetLevelData(i_level.levelName);
		if(t_level == null)
			return;
		t_level.unlockKillCount = i_level.unlockKillCount;
	}
	
	#endregion // PARSING_METHODS
}
