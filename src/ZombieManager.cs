/*
 * Spawns zombies into the scene and tracks every zombie it spawns, for a timed day mode driven by
 * spawn-profile segments and a night survival mode driven by weighted random picks and boss waves.
 * Each zombie type gets a depth band, a slice of the depthBandSize range split into left-facing
 * and right-facing sub-bands, and each spawned zombie is given a depth inside the band matching
 * its type and facing. Spawned zombies go into an active list, move to a dead list through
 * NotifyDead, and leave it through NotifyReleased or return through NotifyRevived. Start builds
 * bands from the level's survival zombie list before spawning begins. Segment counters feed
 * CheckSequenceTrigger, and SetNextSpawnSegment then rebuilds the timed spawn list and bands.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ZombieManager : MonoBehaviour
{
	/// <summary>
	/// Cached instance behind SceneInstance; filled lazily by a tag lookup.
	/// </summary>
	private static ZombieManager _sceneInstance;

	public static ZombieManager SceneInstance
	{
		get {
			// Unity's == null is also true for a destroyed component, so the lookup runs again
			// after the cached manager is destroyed. If no object carries the "ZombieManager" tag,
			// null is returned and the next access searches again.
			if(_sceneInstance == null)
			{
				GameObject zmObject = GameObject.FindGameObjectWithTag("ZombieManager");
				
				if(zmObject != null)
				{
					_sceneInstance = zmObject.GetComponent<ZombieManager>();
				}
			}
			return _sceneInstance;
		}
	}
	
	public GameObject				mobParent;
	public GameObject				spawnPointParent;
	/// <summary>
	/// Total depth range shared by all bands. For example, 1350 split over 3 bands gives each band
	/// 450.
	/// </summary>
	public int						depthBandSize					= 1350;
	/// <summary>
	/// Spawn entries store an index into this array, resolved from the spawn point name. An index
	/// of -1 means a point is picked at random for each zombie.
	/// </summary>
	public SpawnPoint[]				spawnPoints						= new SpawnPoint[0];
	
	[HideInInspector]
	public float					survivalMinSpawnRate			= 0.5f;
	[HideInInspector]
	public float					survivalMaxSpawnRate			= 1.0f;
	[HideInInspector]
	public float					spawnRateTimeMod				= 1.005f;
	
	/// <summary>
	/// Set through ChangeDifficulty and read by ActiveSpawnModifier to pick a multiplier.
	/// </summary>
	public enum TimedSpawnLevel
	{
		TIER1,
		TIER2,
		TIER3
	}
	private float					_tier2Modifier;
	private float					_tier3Modifier;
	private float					zombieDifficultyIncreaseOverTime= 0.01f;
	/// <summary>
	/// Caps only the survival spawn coroutine. Timed spawns and manual spawns do not check it.
	/// </summary>
	private int						maxZombieCount					= 25;
	private int						_spawnLevel2Threshold			= 25;
	private int						_spawnLevel3Threshold			= 50;
	private int						_survivalWaveFrequency			= 45;
	private List<ZombieSpawn>		_timedZombieSpawns				= new List<ZombieSpawn>();
	private List<SpawnSegment>		_survivalWaveSegments			= new List<SpawnSegment>();
	private List<List<ZombieSpawn>>	_survivalWaveSpawns				= new List<List<ZombieSpawn>>();
	private List<SurvivalZombieSpawn>_survivalZombieSpawns			= new List<SurvivalZombieSpawn>();
	private SpawnProfile			_timedSpawnProfile;
	private TimedSpawnLevel			_activeSpawnLevel;
	private List<ActiveZombie>		_activeZombies					= new List<ActiveZombie>();
	private List<ActiveZombie>		_deadZombies					= new List<ActiveZombie>();
	/// <summary>
	/// Index positions in this list are the zdIndex values passed around below. Sorting or
	/// rebuilding the list moves them, so each caller looks its index up again by zombie type name
	/// rather than storing it.
	/// </summary>
	private List<ZombieDepthBand>	_depthBands						= new List<ZombieDepthBand>();
	private List<int>				_nextOffsets					= new List<int>();
	public bool						reverseMovement					= false;
	public float					survivalDifficultyModifier		= 0;
	
	public GameObject[] ActiveZombies
	{
		// Builds a new array on every access, so callers inside loops allocate each time.
		get{ return _activeZombies.ConvertAll<GameObject>(ActiveZombie.ActiveZombieToGameObject).ToArray(); }
	}
	
	public GameObject[] DeadZombies
	{
		get{ return _deadZombies.ConvertAll<GameObject>(ActiveZombie.ActiveZombieToGameObject).ToArray(); }
	}
	
	/// <summary>
	/// Returns the tier multiplier, scaled down once more than 15 zombies are active. For example,
	/// TIER2 with a modifier of 1.5 and 20 active zombies gives 1.5 * (1 - 5/25) = 1.2. The factor
	/// reaches 0 at 40 active zombies and goes below 0 beyond that.
	/// </summary>
	public float ActiveSpawnModifier
	{
		get {
			float returnVal = 1;
			switch(_activeSpawnLevel)
			{
			case TimedSpawnLevel.TIER1:
				returnVal = 1;
				break;
			case TimedSpawnLevel.TIER2:
				returnVal = _tier2Modifier;
				break;
			case TimedSpawnLevel.TIER3:
				returnVal = _tier3Modifier;
				break;
			default:
				returnVal = 1;
				break;
			}
			
			if(_activeZombies.Count > 15)
			{
				returnVal *= 1 - (_activeZombies.Count - 15f) / 25f;
			}
			
			return returnVal;
		}
	}
	
	/// <summary>
	/// Checked once for each zombie inside the spawn loops. Turning it off in the middle of a
	/// coroutine stops the remaining instantiations, but the loop still runs and still waits.
	/// </summary>
	private bool					_spawningEnabled				= false;
	
	private int						_nextZombieSpawnIndex			= 0;
	private int						_nextZombieSpawnIndexSurvival	= 0;

	/// <summary>
	/// Set to the earliest spawn time by GenerateTimedSpawnList. CheckSequenceTrigger's SPAWN_LIMIT
	/// branch also advances when this is at least 999999 and the duration timer is at or below 0.
	/// </summary>
	private float					_nextZombieSpawnTime			= 0;
	private float					_nextZombieSpawnTimeSurvival	= 0;
	
	/// <summary>
	/// Holds the level time at which the latest boss wave began.
	/// </summary>
	private float					_levelTimeWaveOffset				= 0;
	
	public enum SurvivalSpawnMode
	{
		MAIN,
		BOSS_WAVE
	}
	private SurvivalSpawnMode		_activeSpawnMode				= SurvivalSpawnMode.MAIN;
	private int						_activeSurvivalWaveIndex		= 0;
	private float					_survivalWaveTimer				= 0f;
	
	private int						_farOffset						= 0;
	
	public	bool					SpawnsExhausted					{ get{return _spawnsExhausted;} }
	private bool					_spawnsExhausted				= false;
	
	/// <summary>
	/// Counts only zombies actually instantiated by the timed spawn coroutine. Culled zombies, and
	/// zombies skipped while spawning is off, are not counted.
	/// </summary>
	private int						_segmentSpawnCount				= 0;
	private int						_segmentKills					= 0;	//Segment kill counter
	private int						_segmentKillsLeftover			= 0;	//Number of zombies still alive when we switched segments (to correct spawn total for trigger)
	private List<string>			_segmentKilledZombies			= new List<string>();	//Type of zombies killed in this segment (Used for boss kill segment transition trigger)
	
	private float					_segmentTimer					= 0f;
	/// <summary>
	/// Raised by the timed spawn coroutine to the longest spawnDuration seen in the current
	/// segment.
	/// </summary>
	private float					_segmentDurationTimer			= 0f;
	
	/// <summary>
	/// Depth bands are built first, because every spawn path looks up a band by type name and skips
	/// the zombie when none matches. After that, spawning is enabled and the once-a-second screen
	/// check loop starts.
	/// </summary>
	void Start()
	{
		GenerateSimpleDepthBands();
		EnableSpawning();
		StartCoroutine(CheckZombiesOnScreen());
		ZombieSpawnMaster.SceneInstance.StartSpawning();
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// Decides whether the active segment's trigger has fired and, if so, advances to the next
	/// segment. SPAWN_LIMIT uses &gt;=, while the kill and time triggers need a strict &gt;. For
	/// example, KILL_X with a parameter of 10 advances on the 11th kill.
	/// </summary>
	public void CheckSequenceTrigger(LevelData lData)
	{
		float averageSpawnCount = lData.activeSpawnProfile.activeSegment.GetAverageSpawnCount();
		
		if(lData.activeSpawnProfile.activeSegment.triggerType == SpawnSegmentTrigger.SPAWN_LIMIT)
		{
			// For example, 30 spawns against an average of 40 gives 0.75, which advances at a
			// parameter of 0.75. An average of 0 gives +Infinity, which advances, unless nothing
			// has spawned either: 0/0 is NaN and the comparison is false.
			float spawnFraction = (float)_segmentSpawnCount / averageSpawnCount;
			
			if(spawnFraction >= lData.activeSpawnProfile.activeSegment.triggerParameterFloat
			|| (_segmentDurationTimer <= 0 && _nextZombieSpawnTime >= 999999))
			{
				SetNextSpawnSegment(lData);
			}
		}
        else if (lData.activeSpawnProfile.activeSegment.triggerType == SpawnSegmentTrigger.ELAPSE_TIME)
        {
            if (_segmentTimer > lData.activeSpawnProfile.activeSegment.triggerParameterFloat)
            {
                SetNextSpawnSegment(lData);
            }
        }
        else if (lData.activeSpawnProfile.activeSegment.triggerType == SpawnSegmentTrigger.KILL_FRACTION)
		{
			// Zombies still alive at the last switch count in the denominator, because their kills
			// land in this segment. For example, 10 kills with 12 spawned and 8 left over gives
			// 0.5. With nothing spawned or left over the result is NaN, and the segment does not
			// advance.
			float killFraction = (float)_segmentKills / (float)(_segmentSpawnCount + _segmentKillsLeftover);
		
			if(killFraction > lData.activeSpawnProfile.activeSegment.triggerParameterFloat)
			{
				SetNextSpawnSegment(lData);
			}
		}
        else if (lData.activeSpawnProfile.activeSegment.triggerType == SpawnSegmentTrigger.KILL_X)
        {
            if (_segmentKills > lData.activeSpawnProfile.activeSegment.triggerParameterFloat)
            {
                SetNextSpawnSegment(lData);
            }
        }
        else if (lData.activeSpawnProfile.activeSegment.triggerType == SpawnSegmentTrigger.KILL_ZOMBIE_TYPE)
		{
			// Fires as soon as any zombie whose name equals the string parameter has died in this
			// segment.
			if(_segmentKilledZombies.Contains(lData.activeSpawnProfile.activeSegment.triggerParameterString))
			{
				SetNextSpawnSegment(lData);
			}
		}
	}
	
	/// <summary>
	/// Resets the per-segment counters, activates the next queued segment, and then regenerates the
	/// timed spawn list and depth bands for it. When the queue is empty, a randomly chosen
	/// VERY_HARD segment of the level is queued first.
	/// </summary>
	public void SetNextSpawnSegment(LevelData lData)
	{
		_segmentSpawnCount = 0;
		_segmentKills = 0;
		_segmentKillsLeftover = 0;
		_segmentTimer = 0;
		_segmentDurationTimer = 0;
		_segmentKilledZombies.Clear();
		
		if(lData.activeSpawnProfile.segments.Count == 0)
		{
			//The profile must be empty.
			List<SpawnSegment> segmentList = new List<SpawnSegment>(lData.spawnSegments).FindAll(x => x.difficulty == SpawnSegmentDifficulty.VERY_HARD);
			
			if(segmentList.Count > 0)
			{
				//We'll choose a random very hard to recycle
				lData.activeSpawnProfile.segments.Enqueue(segmentList[UnityEngine.Random.Range(0, segmentList.Count)]);
			}
			else
			{
				Logger.LogWarning("No profiles of difficulty VERY_HARD found for this level.");
			}
		}
		
		lData.activeSpawnProfile.SetNextSegmentActive();
		
		// Set after the reset above, so zombies that outlive the old segment still count toward
		// KILL_FRACTION in the new one.
		_segmentKillsLeftover = ActiveZombies.Length;
		
		GenerateTimedSpawnList();
		// GenerateDepthBands keeps existing bands and adds any new types, so band ranges and
		// indices can shift here while zombies are alive.
		GenerateDepthBands();
	}
	
	public void EnableSpawning()
	{
		_spawningEnabled = true;
	}
	
	public void DisableSpawning()
	{
		_spawningEnabled = false;
	}
	
	public bool IsSpawningEnabled()
	{
		return _spawningEnabled;
	}
	
	public void ToggleSpawning()
	{
		_spawningEnabled = !_spawningEnabled;
	}
	
	/// <summary>
	/// Registers an existing object using its local z, truncated to an int, as its depth. No depth
	/// band is touched, so NotifyDead later skips band removal for it.
	/// </summary>
	public void AddToActive(GameObject zombieInstance)
	{
		_activeZombies.Add(new ActiveZombie((int)zombieInstance.transform.localPosition.z, zombieInstance));
	}
	
	public void ChangeDifficulty(TimedSpawnLevel difficultyLevel)
	{
		if (_activeSpawnLevel != difficultyLevel)
		{
			_activeSpawnLevel = difficultyLevel;
		}
	}
	
	/// <summary>
	/// Starts a boss wave: it clears the segment counters, rewinds the survival spawn index and
	/// time, and picks a random wave. The int Random.Range excludes its upper bound, so the index
	/// is in 0..Count-1; with no waves it is 0.
	/// </summary>
	public void SpawnSurvivalBossWave()
	{
		_segmentSpawnCount = 0;
		_segmentKills = 0;
		_segmentKillsLeftover = 0;
		_segmentTimer = 0;
		_segmentDurationTimer = 0;
		_segmentKilledZombies.Clear();
		
		_nextZombieSpawnIndexSurvival = 0;
		_nextZombieSpawnTimeSurvival = 0;
		
		_activeSurvivalWaveIndex = UnityEngine.Random.Range(0, _survivalWaveSegments.Count);
		
		_activeSpawnMode = SurvivalSpawnMode.BOSS_WAVE;
		
		_levelTimeWaveOffset = GameManager.SceneInstance.LevelTimeSecondsElapsed;
		
		Logger.Log("Spawning boss wave! Index: " + _activeSurvivalWaveIndex);
	}

	/// <summary>
	/// Flattens the active segment of the profile named by the level into one ZombieSpawn for each
	/// enabled spawn event, sorted by spawn time. It also resets the timed spawn index and time.
	/// </summary>
	private void GenerateTimedSpawnList()
	{
		_nextZombieSpawnIndex = 0;
		_nextZombieSpawnTime = 0.0f;
			
		_timedZombieSpawns = new List<ZombieSpawn>();
		
		LevelData currentLevelData = LevelDatabase.Asset.GetLevelData(Application.loadedLevelName);
		
		if(currentLevelData != null)
		{
			for(int i = 0; i < currentLevelData.spawnProfiles.Length; i++)
			{
				// If no profile name matches, _timedSpawnProfile keeps whatever it held before.
				if(currentLevelData.spawnProfiles[i].ProfileName == currentLevelData.activeSpawnProfileName)
				{
					_timedSpawnProfile = currentLevelData.spawnProfiles[i];
					break;
				}
			}
				
			_tier2Modifier = currentLevelData.timedTier2Modifier;
			_tier3Modifier = currentLevelData.timedTier3Modifier;
				
			for(int i = 0; i < _timedSpawnProfile.activeSegment.zombieSpawns.Length; i++)
			{
				for(int k = 0; k < _timedSpawnProfile.activeSegment.zombieSpawns[i].spawnEvents.Length; k++)
				{
					if(_timedSpawnProfile.activeSegment.zombieSpawns[i].spawnEvents[k].enabled)
					{
						ZombieSpawn newSpawn = new ZombieSpawn(ZombieDatabase.Asset.GetZombieData(_timedSpawnProfile.activeSegment.zombieSpawns[i].spawnName));
					
						if(newSpawn.zData != null)
						{
							newSpawn.spawnPoint = _timedSpawnProfile.activeSegment.zombieSpawns[i].spawnPoint;
							newSpawn.spawnEvent = _timedSpawnProfile.activeSegment.zombieSpawns[i].spawnEvents[k];
						
							// Stops at the first point with a matching name, or at the first pass
							// when the name is "Random". A name that matches nothing leaves
							// spawnPointIndex at its constructor value, and so does an empty
							// spawnPoints array.
							for(int j = 0; j < spawnPoints.Length; j++)
							{
								if(newSpawn.spawnPoint == spawnPoints[j].spawnPointName)
								{
									newSpawn.spawnPointIndex = j;
									break;
								}
								else if(newSpawn.spawnPoint == "Random")
								{
									newSpawn.spawnPointIndex = -1;
									break;
								}
							}
						
							_timedZombieSpawns.Add(newSpawn);
						}
						else
						{
							Logger.LogError("ZombieData not present in Database! " + _timedSpawnProfile.activeSegment.zombieSpawns[i].spawnName);
						}
					}
				}
			}
				
			// Ascending by spawn time, with null entries first. For example, events at 5, 2 and 9
			// sort to 2, 5, 9, and _nextZombieSpawnTime becomes 2.
			_timedZombieSpawns.Sort(delegate(ZombieSpawn x, ZombieSpawn y) {
				if (x == null && y == null) return 0;
				else if (x == null) return -1;
				else if (y == null) return 1;
				else return x.spawnEvent.spawnTime.CompareTo(y.spawnEvent.spawnTime);
			});
				
			if (0 < _timedZombieSpawns.Count)
			{
				_nextZombieSpawnTime = _timedZombieSpawns[0].spawnEvent.spawnTime;
			}
		}
		else
		{
			Logger.LogError("LevelData not present in Database! " + Application.loadedLevelName);
		}
	}
	
	/// <summary>
	/// Builds one sorted spawn list for each survival wave segment, at the same index as its
	/// segment. It also loads the survival spawn-rate settings and appends one SurvivalZombieSpawn
	/// per entry of the level's survival zombie list.
	/// </summary>
	private void GenerateSurvivalSpawnList()
	{
		LevelData currentLevelData = LevelDatabase.Asset.GetLevelData(Application.loadedLevelName);
		
		if(currentLevelData == null)
		{
			Logger.LogError("LEVEL NOT FOUND!" + Application.loadedLevelName);
			return;
		}
		
		_survivalWaveFrequency = currentLevelData.survivalWaveFrequency;
		
		_survivalWaveSegments.Clear();
		_survivalWaveSegments.AddRange(currentLevelData.survivalWaveSegments);
		
		_survivalWaveSpawns.Clear();
		
		// One empty list is added per segment first, so _survivalWaveSpawns[i] exists for every i
		// used by the loop below.
		for(int i = 0; i < _survivalWaveSegments.Count; i++)
		{
			_survivalWaveSpawns.Add(new List<ZombieSpawn>());
		}
		
		for(int i = 0; i < _survivalWaveSegments.Count; i++)
		{
			_survivalWaveSpawns[i].Clear();
			for(int k = 0; k < _survivalWaveSegments[i].zombieSpawns.Length; k++)
			{
				for(int j = 0; j < _survivalWaveSegments[i].zombieSpawns[k].spawnEvents.Length; j++)
				{
					if(_survivalWaveSegments[i].zombieSpawns[k].spawnEvents[j].enabled)
					{
						ZombieSpawn newSpawn = new ZombieSpawn(ZombieDatabase.Asset.GetZombieData(_survivalWaveSegments[i].zombieSpawns[k].spawnName));
					
						if(newSpawn.zData != null)
						{
							newSpawn.spawnPoint = _survivalWaveSegments[i].zombieSpawns[k].spawnPoint;
							newSpawn.spawnEvent = _survivalWaveSegments[i].zombieSpawns[k].spawnEvents[j];
						
							for(int l = 0; l < spawnPoints.Length; l++)
							{
								if(newSpawn.spawnPoint == spawnPoints[l].spawnPointName)
								{
									newSpawn.spawnPointIndex = l;
									break;
								}
								else if(newSpawn.spawnPoint == "Random")
								{
									newSpawn.spawnPointIndex = -1;
									break;
								}
							}
							
							_survivalWaveSpawns[i].Add(newSpawn);
						}
						else
						{
							Logger.LogError("ZombieData not present in Database! " + _survivalWaveSegments[i].zombieSpawns[k].spawnName);
						}
					}
				}
			}
		
			_survivalWaveSpawns[i].Sort(delegate(ZombieSpawn x, ZombieSpawn y) {
				if (x == null && y == null) return 0;
				else if (x == null) return -1;
				else if (y == null) return 1;
				else return x.spawnEvent.spawnTime.CompareTo(y.spawnEvent.spawnTime);
			});
		}
		
		survivalMinSpawnRate		= currentLevelData.baseSurvivalMinSpawnRate;
		survivalMaxSpawnRate		= currentLevelData.baseSurvivalMaxSpawnRate;
		spawnRateTimeMod			= currentLevelData.survivalSpawnRateTimeMod;
		
		// _survivalZombieSpawns is appended to, not cleared, in this method.
		foreach (SpawnData sub_sData in currentLevelData.survivalModeZombies)
		{
			ZombieData tmpZData = ZombieDatabase.Asset.GetZombieData(sub_sData.name);
			
			if(tmpZData == null)
				Logger.LogError("Zombie data not found for zombie: " + sub_sData.name);
			
			_survivalZombieSpawns.Add(new SurvivalZombieSpawn(tmpZData, sub_sData));
		}
	}
	
	/// <summary>
	/// Adds a band for each zombie type of the current game mode that has none yet, then re-sorts
	/// all bands and lays them out side by side. Existing bands, with their counts, are kept.
	/// </summary>
	private void GenerateDepthBands()
	{
		if(GameManager.SceneInstance.gameType == GameManager.GameType.DAY_TIMED)
		{
			for(int i = 0; i < _timedZombieSpawns.Count; i++)
			{
				ZombieDepthBand zdb = _depthBands.Find(x => x.zombieTypeName == _timedZombieSpawns[i].zData.zombieName);
				
				if(zdb == null)
				{
					zdb = new ZombieDepthBand(_timedZombieSpawns[i].zData.zombieName, 0, 0, (int)_timedZombieSpawns[i].zData.zombieSize.z, _timedZombieSpawns[i].zData.depthPriority);
										
					_depthBands.Add(zdb);
				}
			}
		}
		else if(GameManager.SceneInstance.gameType == GameManager.GameType.NIGHT_SURVIVAL)
		{
			for(int i = 0; i < _survivalZombieSpawns.Count; i++)
			{
				ZombieDepthBand zdb = _depthBands.Find(x => x.zombieTypeName == _survivalZombieSpawns[i].zData.zombieName);
				
				if(zdb == null)
				{
					zdb = new ZombieDepthBand(_survivalZombieSpawns[i].zData.zombieName, 0, 0, (int)_survivalZombieSpawns[i].zData.zombieSize.z, _survivalZombieSpawns[i].zData.depthPriority);
					
					_depthBands.Add(zdb);
				}
			}
			
			for(int j = 0; j < _survivalWaveSpawns.Count; j++)
			{
				for(int i = 0; i < _survivalWaveSpawns[j].Count; i++)
				{
					ZombieDepthBand zdb = _depthBands.Find(x => x.zombieTypeName == _survivalWaveSpawns[j][i].zData.zombieName);
				
					if(zdb == null)
					{
						zdb = new ZombieDepthBand(_survivalWaveSpawns[j][i].zData.zombieName, 0, 0, (int)_survivalWaveSpawns[j][i].zData.zombieSize.z, _survivalWaveSpawns[j][i].zData.depthPriority);
					
						_depthBands.Add(zdb);
					}
				}
			}
		}
		
		_depthBands.Sort(new ZombieDepthBand.ZombieDepthBandSorter());
		
		// Integer width per band, truncated. For example, 1350 over 4 bands gives 337. The bands
		// then span 0..337, 338..674, 675..1011 and 1012..1348, and the last 2 units go unused.
		int sectionWidth = (int)((float)depthBandSize / (float)_depthBands.Count);
		
		for(int i = 0; i < _depthBands.Count; i++)
		{
			// Only the outer edges are set here: the left sub-band's lower edge and the right
			// sub-band's upper edge. Each band after the first starts 1 above the previous band's
			// end, so no depth is shared.
			_depthBands[i].minDepthLeft = (sectionWidth * i) + (i == 0 ? i : 1);
			_depthBands[i].maxDepthRight = sectionWidth * (i+1);
		}
	}
	
	/// <summary>
	/// Rebuilds the bands from scratch using the level's survival zombie list, whatever the game
	/// type. Types whose zombie data cannot be found get no band, so spawns of those types are
	/// skipped.
	/// </summary>
	private void GenerateSimpleDepthBands()
	{
		_depthBands.Clear();
		
		LevelData currentLevelData = LevelDatabase.Asset.GetLevelData(Application.loadedLevelName);
		
		if(currentLevelData == null)
		{
			Logger.LogError("LEVEL NOT FOUND!" + Application.loadedLevelName);
			return;
		}
		
		for(int i = 0; i < currentLevelData.survivalModeZombies.Length; i++)
		{
			ZombieDepthBand zdb = _depthBands.Find(x => x.zombieTypeName == currentLevelData.survivalModeZombies[i].name);
			
			if(zdb == null)
			{
				ZombieData tmpZData = ZombieDatabase.Asset.GetZombieData(currentLevelData.survivalModeZombies[i].name);
				
				if(tmpZData != null)
				{
					zdb = new ZombieDepthBand(currentLevelData.survivalModeZombies[i].name, 0, 0, (int)tmpZData.zombieSize.z, tmpZData.depthPriority);
					
					_depthBands.Add(zdb);
				}
			}
		}
				
		_depthBands.Sort(new ZombieDepthBand.ZombieDepthBandSorter());
		
		int sectionWidth = (int)((float)depthBandSize / (float)_depthBands.Count);
		
		for(int i = 0; i < _depthBands.Count; i++)
		{
			_depthBands[i].minDepthLeft = (sectionWidth * i) + (i == 0 ? i : 1);
			_depthBands[i].maxDepthRight = sectionWidth * (i+1);
		}
	}
	
	/// <summary>
	/// Splits the chance not claimed by fixed-chance entries equally among the autoChance entries.
	/// For example, fixed chances of 0.3 and 0.2 with two auto entries give 0.25 each. If the auto
	/// total ends up above the remainder, every auto chance is divided down so the auto total
	/// equals it.
	/// </summary>
	private void CalculateSurvivalSpawnChances()
	{
		List<int> autoChanceIndex = new List<int>();
		float chanceSum = 0;
		
		for(int i = 0; i < _survivalZombieSpawns.Count; i++)
		{
			if(_survivalZombieSpawns[i].sData.autoChance)
			{
				autoChanceIndex.Add(i);
			}
			else
			{
				chanceSum += _survivalZombieSpawns[i].spawnChance;
			}
		}
		
		float autoChance = (1 - chanceSum) / autoChanceIndex.Count;
		float autoSum = 0;
		
		for(int i = 0; i < autoChanceIndex.Count; i++)
		{
			autoSum += autoChance;
			_survivalZombieSpawns[autoChanceIndex[i]].spawnChance = autoChance;
		}
		
		if(autoSum > 1 - chanceSum)
		{
			float divisionFactor = autoSum / (1 - chanceSum);
			
			for(int i = 0; i < autoChanceIndex.Count; i++)
			{
				_survivalZombieSpawns[autoChanceIndex[i]].spawnChance /= divisionFactor;
			}
		}
	}
	
	/// <summary>
	/// Spawns one zombie of the named type 700 pixel units from the camera: to the right for LEFT
	/// and to the left otherwise. It runs only if that type has a band, and it does not count
	/// toward _segmentSpawnCount.
	/// </summary>
	public void SpawnZombieManual(string name, Actor.FacingType spawnSide)
	{
		Vector3 spawnPos = new Vector3(PixelUnit.ConvertToPixelUnit(CameraManager.SceneInstance.mainCamera.transform.position.x) + (700 * (spawnSide == Actor.FacingType.LEFT ? 1 : -1)), spawnPoints[0].transform.position.y, spawnPoints[0].transform.position.z);
		
		ZombieData tmpZData = ZombieDatabase.Asset.GetZombieData(name);
		
		GameObject zombie;
		
		int zdIndex = _depthBands.FindIndex(x => x.zombieTypeName == tmpZData.zombieName);
		
		if(zdIndex != -1)
		{
			// Only the x of spawnPos is used. The object is placed at world y and z 0, then, once
			// parented, its local y is zeroed.
			zombie = (GameObject)Instantiate(tmpZData.RandomPrefab, new Vector3(PixelUnit.ConvertToWorldUnit((int)spawnPos.x, false), 0, 0), Quaternion.identity);
			zombie.transform.parent = mobParent.transform;
			zombie.transform.localScale = Vector3.one;
			zombie.transform.localPosition -= new Vector3(0, zombie.transform.localPosition.y, 0);
			
			Zombie zomb = zombie.GetComponentInChildren<Zombie>();
			// Facing is settled before the band is updated, because the band counts left and right
			// zombies separately and picks the depth by facing.
			zomb.DetermineFacing();
			
			int zombDepth = AddZombieToDepthBand(zomb, zdIndex);
			
			ActiveZombie az = new ActiveZombie(zombDepth, zombie);
			az.SetDepth(zombDepth);
			
			zomb.zombieDifficultyModifier = survivalDifficultyModifier;
			zomb.SetData(tmpZData);
			zomb.Initialize();
			
			_activeZombies.Add(az);
			
			// Adding a zombie can change the band's sub-band edges, so zombies already in the band
			// are checked against the new edges.
			ReAllignZombies(zdIndex);
			
			if(tmpZData.calloutSpawn)
			{
				FloatingTextManager.SceneInstance.PlayMainMessage(tmpZData.displayName.ToUpper());
			}
		}
	}
	
	public void SpawnZombieManual(ZombieSpawn spawn, float modifier = 1.0f)
	{
		// Runs as a coroutine so the zombies of one event are spread over its duration.
		StartCoroutine(SpawnZombie(spawn, modifier));
	}
	
	/// <summary>
	/// Spawns one timed event's zombies one after another, waiting spawnDuration / count between
	/// them. Non-callout counts are scaled by the modifier and truncated; callout counts are not
	/// scaled.
	/// </summary>
	private IEnumerator SpawnZombie(ZombieSpawn spawn, float modifier = 1)
	{
		if(_segmentDurationTimer < spawn.spawnEvent.spawnDuration)
		{
			_segmentDurationTimer = spawn.spawnEvent.spawnDuration;
		}
		
		int numToSpawn = 0;
		
		if(!spawn.zData.calloutSpawn)
		{
			// The +1 makes the maximum inclusive. For example, min 2, max 5 and modifier 1.5 give
			// Range(3, 8), which is 3 to 7 zombies.
			numToSpawn = UnityEngine.Random.Range((int)(spawn.spawnEvent.minSpawnCount * modifier), ((int)(spawn.spawnEvent.maxSpawnCount * modifier)) + 1);
		}
		else
		{
			numToSpawn = UnityEngine.Random.Range(spawn.spawnEvent.minSpawnCount, spawn.spawnEvent.maxSpawnCount + 1);
		}
		
		// For example, a 6-second duration with 3 zombies waits 2 seconds after each one,
		// including the last. With 0 to spawn, the loop does not run.
		float timeToWait = spawn.spawnEvent.spawnDuration / numToSpawn;
		
		for(int i = 0; i < numToSpawn; i++)
		{
			int spawnPointIndex = spawn.spawnPointIndex;
		
			if(spawn.spawnPointIndex == -1)
			{
				spawnPointIndex = UnityEngine.Random.Range(0, spawnPoints.Length);
			}
		
			Vector3 spawnPos = spawnPoints[spawnPointIndex].transform.position;
			
			spawnPos.x = PixelUnit.ConvertToPixelUnit(spawnPos.x);
			// The jitter is an int in [-Count, Count), measured in pixel units.
			spawnPos.x += UnityEngine.Random.Range(-spawnPoints[spawnPointIndex].variance.Count, spawnPoints[spawnPointIndex].variance.Count);
			
			if(_spawningEnabled)
			{
				// A culled zombie is not instantiated, but the loop still waits its share of the
				// duration.
				bool culled = UnityEngine.Random.Range(0.0f, 1.0f) < GameManager.SceneInstance.CullingChance;
				
				int zdIndex = culled ? -1 : _depthBands.FindIndex(x => x.zombieTypeName == spawn.zData.zombieName);
				
				if(zdIndex != -1)
				{
                    GameObject zombie = (GameObject)Instantiate(spawn.zData.RandomPrefab, new Vector3(PixelUnit.ConvertToWorldUnit((int)spawnPos.x, false), 0, 0), Quaternion.identity);
                    zombie.transform.parent = mobParent.transform;
                    zombie.transform.localScale = Vector3.one;
                    zombie.transform.localPosition -= new Vector3(0, zombie.transform.localPosition.y, 0);
                    
					Zombie zomb = zombie.GetComponentInChildren<Zombie>();
					zomb.DetermineFacing();
					
					int zombDepth = AddZombieToDepthBand(zomb, zdIndex);
					
					ActiveZombie az = new ActiveZombie(zombDepth, zombie);
					az.SetDepth(zombDepth);
					
					zomb.zombieDifficultyModifier = survivalDifficultyModifier;
					zomb.SetData(spawn.zData);
					zomb.Initialize();
					
					_activeZombies.Add(az);
					
					ReAllignZombies(zdIndex);
					
					if(spawn.zData.calloutSpawn)
					{
						FloatingTextManager.SceneInstance.PlayMainMessage(spawn.zData.displayName.ToUpper());
					}
					
					_segmentSpawnCount++;
				}
			}
			
			if(timeToWait > 0.0f)
			{
				yield return new WaitForSeconds(timeToWait);
			}
		}
	}
	
	/// <summary>
	/// Spawns a survival batch without waiting, so the whole batch appears in the first step of the
	/// coroutine. Points are always random. Zombies beyond maxZombieCount active are skipped rather
	/// than delayed.
	/// </summary>
	private IEnumerator SpawnZombie(SurvivalZombieSpawn spawn)
	{
		int numToSpawn = UnityEngine.Random.Range(spawn.sData.minCount, spawn.sData.maxCount + 1);
		
		for(int i = 0; i < numToSpawn; i++)
		{
			int spawnPointIndex = UnityEngine.Random.Range(0, spawnPoints.Length);
			
			Vector3 spawnPos = spawnPoints[spawnPointIndex].transform.position;
			
			spawnPos.x = PixelUnit.ConvertToPixelUnit(spawnPos.x);
			spawnPos.x += UnityEngine.Random.Range(-spawnPoints[spawnPointIndex].variance.Count, spawnPoints[spawnPointIndex].variance.Count);
			
			if(_spawningEnabled)
			{
				if(ActiveZombies.Length >= maxZombieCount)
				{
					continue;
				}
				
				int zdIndex = _depthBands.FindIndex(x => x.zombieTypeName == spawn.zData.zombieName);
				
				if(zdIndex != -1)
				{
					GameObject zombie = (GameObject)Instantiate(spawn.zData.RandomPrefab, new Vector3(PixelUnit.ConvertToWorldUnit((int)spawnPos.x, false), 0, 0), Quaternion.identity);
					zombie.transform.parent = mobParent.transform;
					zombie.transform.localScale = Vector3.one;
					zombie.transform.localPosition -= new Vector3(0, zombie.transform.localPosition.y, 0);
					
					Zombie zomb = zombie.GetComponentInChildren<Zombie>();
					zomb.DetermineFacing();
					
					int zombDepth = AddZombieToDepthBand(zomb, zdIndex);
					
					ActiveZombie az = new ActiveZombie(zombDepth, zombie);
					az.SetDepth(zombDepth);
					
					zomb.zombieDifficultyModifier = survivalDifficultyModifier;
					zomb.SetData(spawn.zData);
					zomb.Initialize();
					
					_activeZombies.Add(az);
					
					ReAllignZombies(zdIndex);
				}
			}
		}
		
		yield break;
	}
	
	/// <summary>
	/// After the delay, picks one survival entry by cumulative chance, starts its batch, and
	/// schedules itself again with a new delay drawn from the min and max rates. The loop keeps
	/// going for as long as the component's coroutines keep running.
	/// </summary>
	private IEnumerator SpawnZombies(float delay)
	{
		Logger.Log("Spawn...");
		
		yield return new WaitForSeconds(delay);
		
		SurvivalZombieSpawn spawn = null;
		
		float randNum = UnityEngine.Random.Range(0f, 1f);
		float sumChance = 0;
		
		// For example, chances 0.5, 0.3 and 0.2 with a roll of 0.65 skip the first entry (sum
		// becomes 0.5) and pick the second, since 0.65 <= 0.8. A roll of exactly 0, or one above
		// the total of all chances, picks nothing.
		for(int i = 0; i < _survivalZombieSpawns.Count; i++)
		{
			if(randNum > sumChance)
			{
				if(randNum <= (sumChance + _survivalZombieSpawns[i].spawnChance))
				{
					spawn = _survivalZombieSpawns[i];
					break;
				}
				else
				{
					sumChance += _survivalZombieSpawns[i].spawnChance;
				}
			}
			else
			{
				Logger.LogError("Something went wrong in zombie spawn.");
			}
		}
		
		if(spawn == null)
		{
			Logger.LogWarning("Spawn was not chosen!");
			// When nothing is picked, no zombie spawns this round, but the loop is still
			// rescheduled.
			StartCoroutine(SpawnZombies(UnityEngine.Random.Range(survivalMinSpawnRate, survivalMaxSpawnRate)));
			yield break;
		}
		
		Logger.Log("Spawning " + spawn.sData.name);
		
		StartCoroutine(SpawnZombie(spawn));
		
		StartCoroutine(SpawnZombies(UnityEngine.Random.Range(survivalMinSpawnRate, survivalMaxSpawnRate)));
	}
	
	/// <summary>
	/// Counts the zombie into the band under its facing and recalculates the sub-bands before its
	/// depth is chosen, so the depth comes from the updated edges. The instance ID is recorded so
	/// later calls can check that the zombie belongs to this band.
	/// </summary>
	public int AddZombieToDepthBand(Zombie zombie, int zdIndex)
	{
		_depthBands[zdIndex].numZombies++;
		
		if(zombie.Facing == Actor.FacingType.LEFT)
		{
			_depthBands[zdIndex].numLeftZombies++;
		}
		else if(zombie.Facing == Actor.FacingType.RIGHT)
		{
			_depthBands[zdIndex].numRightZombies++;
		}
		
		_depthBands[zdIndex].CalculateSubBands();
		
		_depthBands[zdIndex].zombieObjectIDs.Add(zombie.gameObject.GetInstanceID());
		
		return GenerateZombieDepth(zombie, zdIndex);
	}
	
	public void RemoveZombieFromDepthBand(Zombie zombie, int zdIndex)
	{
		RemoveZombieFromDepthBand(zombie, zdIndex, zombie.Facing);
	}
	
	/// <summary>
	/// Needs the zombie's active entry, because its stored depth is handed back to the facing's
	/// free-offset list for reuse. A zombie that is not active changes nothing here.
	/// </summary>
	public void RemoveZombieFromDepthBand(Zombie zombie, int zdIndex, Actor.FacingType facing)
	{
		int azIndex = _activeZombies.FindIndex(x => x.zombieObj.GetInstanceID() == zombie.gameObject.GetInstanceID());
		
		if(azIndex != -1)
		{
			_depthBands[zdIndex].numZombies--;
		
			if(facing == Actor.FacingType.LEFT)
			{
				_depthBands[zdIndex].workingOffsetsLeft.Add(_activeZombies[azIndex].Depth);
				_depthBands[zdIndex].numLeftZombies--;
			}
			else if(facing == Actor.FacingType.RIGHT)
			{
				_depthBands[zdIndex].workingOffsetsRight.Add(_activeZombies[azIndex].Depth);
				_depthBands[zdIndex].numRightZombies--;
			}
			
			_depthBands[zdIndex].CalculateSubBands();
			
			_depthBands[zdIndex].zombieObjectIDs.Remove(zombie.gameObject.GetInstanceID());
		}
		else
		{
			Logger.Log("Failed to remove zombie from depth band: index not found: " + azIndex);
		}
	}
	
	/// <summary>
	/// Picks a depth in the band's sub-band for the zombie's facing. A freed depth at the front of
	/// the working list is reused if it still lies inside the sub-band; otherwise it is dropped and
	/// a fresh one is generated. A facing that is neither LEFT nor RIGHT gets 0.
	/// </summary>
	public int GenerateZombieDepth(Zombie zombie, int zdIndex)
	{
		int newDepth = 0;
		
		if(zombie.Facing == Actor.FacingType.LEFT)
		{
			bool gen = true;
		
			if(_depthBands[zdIndex].workingOffsetsLeft.Count > 0)
			{
				newDepth = _depthBands[zdIndex].workingOffsetsLeft[0];
				_depthBands[zdIndex].workingOffsetsLeft.RemoveAt(0);
				
				if(newDepth < _depthBands[zdIndex].minDepthLeft || newDepth > _depthBands[zdIndex].maxDepthLeft)
				{
					gen = true;
				}
				else
				{
					gen = false;
				}
			}
		
			if(gen)
			{
				// A fresh depth is the running offset plus the sub-band minimum. The offset wraps
				// to 0 once its next value would reach the maximum. For example, min 0, max 100
				// and increment 30 give 0, 30 and 60, then 0 again: 90 is computed, but the wrap
				// replaces it with min.
				newDepth = _depthBands[zdIndex].maxOffsetLeft + _depthBands[zdIndex].minDepthLeft;
			
				_depthBands[zdIndex].maxOffsetLeft += _depthBands[zdIndex].depthIncrement;
				
				if(Mathf.Abs(_depthBands[zdIndex].maxOffsetLeft) + _depthBands[zdIndex].minDepthLeft >= _depthBands[zdIndex].maxDepthLeft)
				{
					_depthBands[zdIndex].maxOffsetLeft = 0;
					newDepth = _depthBands[zdIndex].minDepthLeft;
				}
			}
		}
		else if(zombie.Facing == Actor.FacingType.RIGHT)
		{
			bool gen = true;
		
			if(_depthBands[zdIndex].workingOffsetsRight.Count > 0)
			{
				newDepth = _depthBands[zdIndex].workingOffsetsRight[0];
				_depthBands[zdIndex].workingOffsetsRight.RemoveAt(0);
				
				if(newDepth < _depthBands[zdIndex].minDepthRight || newDepth > _depthBands[zdIndex].maxDepthRight)
				{
					gen = true;
				}
				else
				{
					gen = false;
				}
			}
		
			if(gen)
			{
				newDepth = _depthBands[zdIndex].maxOffsetRight + _depthBands[zdIndex].minDepthRight;
			
				_depthBands[zdIndex].maxOffsetRight += _depthBands[zdIndex].depthIncrement;
				
				if(Mathf.Abs(_depthBands[zdIndex].maxOffsetRight) + _depthBands[zdIndex].minDepthRight >= _depthBands[zdIndex].maxDepthRight)
				{
					_depthBands[zdIndex].maxOffsetRight = 0;
					newDepth = _depthBands[zdIndex].minDepthRight;
				}
			}
		}
		
		return newDepth;
	}
	
	/// <summary>
	/// Finds active zombies of any type whose depth lies in (minDepthLeft, maxDepthRight].
	/// Left-facers sitting above the left sub-band and right-facers sitting below the right
	/// sub-band get a new depth in their own sub-band. Band counts are not changed.
	/// </summary>
	public void ReAllignZombies(int zdIndex)
	{
		List<ActiveZombie> matchZombies = _activeZombies.FindAll(x => x.Depth > _depthBands[zdIndex].minDepthLeft && x.Depth <= _depthBands[zdIndex].maxDepthRight);
		
		for(int i = 0; i < matchZombies.Count; i++)
		{
			// Only a Zombie on the object itself is found. Objects whose Zombie sits on a child
			// are skipped.
			Zombie tmpZomb = matchZombies[i].zombieObj.GetComponent<Zombie>();
			
			if(tmpZomb != null)
			{
				if(tmpZomb.Facing == Actor.FacingType.LEFT)
				{
					if(matchZombies[i].Depth > _depthBands[zdIndex].maxDepthLeft)
					{
						matchZombies[i].SetDepth(GenerateZombieDepth(tmpZomb, zdIndex));
					}
				}
				else if(tmpZomb.Facing == Actor.FacingType.RIGHT)
				{
					if(matchZombies[i].Depth < _depthBands[zdIndex].minDepthRight)
					{
						matchZombies[i].SetDepth(GenerateZombieDepth(tmpZomb, zdIndex));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only marks the objects for destruction and forgets them. Depth band counts and the dead list
	/// are left as they are.
	/// </summary>
	public void DestroyAllZombies()
	{
		foreach(ActiveZombie zomb in _activeZombies)
		{
			DestructionManager.Instance.MarkForDestruction(zomb.zombieObj);
		}
		
		_activeZombies.Clear();
	}
	
	public void PauseAllZombieAI(bool paused)
	{
		foreach(ActiveZombie zomb in _activeZombies)
		{
			if(zomb != null && zomb.zombieObj != null)
			{
				MovableActor mActor = zomb.zombieObj.GetComponent<MovableActor>();
		
				if(mActor != null)
				{
					mActor.pauseAI = paused;
				}
			}
		}
	}
	
	/// <summary>
	/// Spawning is disabled first so no new zombie joins the list being stunned. The list is then
	/// cleared, so stunned zombies are no longer reported as active or on screen.
	/// </summary>
	public void StunAllZombies()
	{
		DisableSpawning();

		foreach (ActiveZombie zomb in _activeZombies)
		{
			if (zomb != null && zomb.zombieObj != null)
			{
				MovableActor mActor = zomb.zombieObj.GetComponent<MovableActor>();

				if (mActor != null)
				{
					mActor.ApplyStatusEffect("EndGame_STUN", MovableActor.ActorStatusEffectType.STUN, 100.0f, 1.0f);
				}
			}
		}

		_activeZombies.Clear();
	}
	
	/// <summary>
	/// Once a second, lets the player run only while no active zombie is on screen. It restarts
	/// itself, so it repeats until the object is destroyed or deactivated.
	/// </summary>
	private IEnumerator CheckZombiesOnScreen()
	{
		yield return new WaitForSeconds(1);
		
		if(GetZombiesOnScreen().Length > 0)
		{
			GameManager.SceneInstance.playerController.canRun = false;
		}
		else
		{
			GameManager.SceneInstance.playerController.canRun = true;
		}
		
		StartCoroutine(CheckZombiesOnScreen());
	}
	
	public GameObject[] GetZombiesOnScreen()
	{
		GameObject[] overlapped = new GameObject[0];
		
		if(CameraManager.SceneInstance != null)
		{
			// Orthographic view size. For example, a size of 5 and an aspect of 16/9 give 10 by
			// about 17.78 world units. The large depth, together with the X overlap type, makes
			// only horizontal overlap matter.
			float screenHeight = CameraManager.SceneInstance.MainCamera.orthographicSize * 2;
			float screenWidth = screenHeight * CameraManager.SceneInstance.MainCamera.aspect;
		
			Bounds screenBounds = new Bounds(CameraManager.SceneInstance.MainCamera.transform.position, new Vector3(screenWidth, screenHeight, PixelUnit.ConvertToWorldUnit(10000, false)));
		
			overlapped = CameraManager.CheckOverlap(screenBounds, CameraManager.OverlapType.X, ActiveZombies);
		}
		
		return overlapped;
	}
	
	/// <summary>
	/// Called after a zombie's facing has changed. It removes the zombie under the opposite, old
	/// facing, so the freed depth and count go back to the side it left, then re-adds it under the
	/// new facing. It acts only if the band has the zombie's ID recorded.
	/// </summary>
	public void NotifyReversed(Zombie zombie)
	{
		int zdIndex = _depthBands.FindIndex(x => x.zombieTypeName == zombie.zombieName);
		
		if(zdIndex != -1)
		{
			int zObjIndex = _depthBands[zdIndex].zombieObjectIDs.FindIndex(x => x == zombie.gameObject.GetInstanceID());
			
			if(zObjIndex != -1)
			{
				if(zombie.Facing == Actor.FacingType.LEFT)
				{
					RemoveZombieFromDepthBand(zombie, zdIndex, Actor.FacingType.RIGHT);
				}
				if(zombie.Facing == Actor.FacingType.RIGHT)
				{
					RemoveZombieFromDepthBand(zombie, zdIndex, Actor.FacingType.LEFT);
				}
				
				int zombDepth = AddZombieToDepthBand(zombie, zdIndex);
				
				int azIndex = _activeZombies.FindIndex(x => x.zombieObj.GetInstanceID() == zombie.gameObject.GetInstanceID());
				
				if(azIndex != -1)
				{
					_activeZombies[azIndex].SetDepth(zombDepth);
				}
				else
				{
					Logger.Log("Zombie index not found! Index: " + azIndex);
				}
			}
		}
	}

    public void NotifyDead(Zombie zombie)
    {
        if (zombie != null)
        {
            // Band removal must happen before the entry leaves _activeZombies, because
            // RemoveZombieFromDepthBand reads the zombie's depth from that list.
            int azIndex = _activeZombies.FindIndex(x => x.zombieObj.GetInstanceID() == zombie.gameObject.GetInstanceID());

            if (azIndex != -1)
            {
                // Kills count toward segment triggers only in the timed day mode.
                if (GameManager.SceneInstance.gameType == GameManager.GameType.DAY_TIMED)
                {
                    _segmentKills++;
                    _segmentKilledZombies.Add(_activeZombies[azIndex].zombieObj.GetComponent<Zombie>().zombieName);
                }

                // The dead zombie's depth goes back to its band for the next of its kind.
                int zdIndex = _depthBands.FindIndex(x => x.zombieTypeName == zombie.zombieName);
                if (zdIndex != -1 && _depthBands[zdIndex].zombieObjectIDs.Contains(zombie.gameObject.GetInstanceID()))
                {
                    RemoveZombieFromDepthBand(zombie, zdIndex);
                }

                // The entry is kept in the dead list so NotifyReleased can drop it or
                // NotifyRevived can restore it.
                _deadZombies.Add(_activeZombies[azIndex]);
                _activeZombies.RemoveAt(azIndex);
            }
        }
    }
	
	/// <summary>
	/// Moves the matching entry to the dead list with no kill count and no depth band bookkeeping.
	/// </summary>
	public void NotifyDead(MovableActor bossTarget)
	{
		if(bossTarget != null)
		{
			int azIndex = _activeZombies.FindIndex(x => x.zombieObj.GetInstanceID() == bossTarget.gameObject.GetInstanceID());
			
			if(azIndex != -1)
			{
				_deadZombies.Add(_activeZombies[azIndex]);
				_activeZombies.RemoveAt(azIndex);
			}
		}
	}
	
	/// <summary>
	/// Forgets a dead zombie entirely. A zombie that is not in the dead list is ignored.
	/// </summary>
	public void NotifyReleased(Zombie zombie)
	{
		if(zombie != null)
		{
			int azIndex = _deadZombies.FindIndex(x => x.zombieObj.GetInstanceID() == zombie.gameObject.GetInstanceID());
			
			if(azIndex != -1)
			{
				_deadZombies.RemoveAt(azIndex);
			}
		}
	}
	
	/// <summary>
	/// Returns the entry to the active list with its old depth. It is not re-added to any depth
	/// band, so band counts do not include it again.
	/// </summary>
	public void NotifyRevived(Zombie zombie)
	{
		if(zombie != null)
		{
			int azIndex = _deadZombies.FindIndex(x => x.zombieObj.GetInstanceID() == zombie.gameObject.GetInstanceID());
			
			if(azIndex != -1)
			{
				_activeZombies.Add(_deadZombies[azIndex]);
				_deadZombies.RemoveAt(azIndex);
			}
		}
	}
}
