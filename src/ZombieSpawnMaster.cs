/*
 * Drives survival spawning as a lazily created singleton. StartSpawning sorts the level's spawn
 * data into generic, rare and boss lists and starts SpawnLogicLoopBasic, which starts a fresh copy
 * of itself after each wait. Each pass either spawns a generic pair or, once rareTimer reaches
 * spawnRareInterval, takes a rare step; enough rare steps end the wave, and the next wave starts
 * after the field is cleared. Update samples the kill rate every 20 seconds and calls
 * CalculateDifficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieSpawnMaster : MonoBehaviour
{

    public enum e_AIIntelligence
    {
        BASIC,
        SCALING,
        SMART,
        HYBRID
    }

    //Singleton Functionality
    public e_AIIntelligence controllerIntelligence;
    private static ZombieSpawnMaster _sceneInstance;
	public int rareDifficultyTier = 0;
    /// <summary>
    /// If none is registered, the getter creates a new GameObject with this component; Start
    /// registers a scene-placed instance only if the getter has not run first.
    /// </summary>
    public static ZombieSpawnMaster SceneInstance
    {
        get
        {
            // Unity's null check is also true for a destroyed instance, which then gets replaced.
            if (_sceneInstance == null)
            {
                GameObject obj = new GameObject("ZombieSpawnMaster");
                _sceneInstance = obj.AddComponent<ZombieSpawnMaster>();
            }
            return _sceneInstance;
        }
    }
    //End Singleton Functionality

    public int maxActiveZombies = 30;
    public float spawnIntervalMin = 0.8f;
    public float spawnIntervalMax = 1.7f;
    public float spawnRareInterval = 3.0f;
	public int hordeThreshold = 14;
	public float hordeDuration = 5.0f;
	public float hordeInterval = 2.0f;
	public int bossThreshold = 10;
	public float AverageKPM = 60f;
	public float rareSpawnDecrement = 0.1f;
	public int wave = 1;
	private float waveDifficultyMultiplier = 0.03f;
	private float bossSpawnChanceThreshold = 0.0001f;
	private float intervalMultiplier = 1.0f;
	/// <summary>
	/// -1 means no kill rate has been sampled yet.
	/// </summary>
	private float PlayerKPM = -1f;

    private bool haltSpawning = false;
    private SpawnData[] spawns;
    private List<SpawnData> genericZombies;
    private List<SpawnData> rareZombies;
    private List<SpawnData> bossZombies;
    private float rareTimer;
	private float hordeTimer;
	private float KPMTimer;
	private int prevKillCount;
    /// <summary>
    /// While true, each pass waits until the field is empty before advancing the wave.
    /// </summary>
    private bool waitingOnFinalKill = false;

    // Use this for initialization
    void Start()
    {
        if (_sceneInstance == null)
        {
            _sceneInstance = this;
        }
    }
	// Update is called once per frame
	void Update()
	{
		// Sampling only runs while hordeTimer is zero or below.
		if (hordeTimer <= 0) {
			KPMTimer += Time.deltaTime;
			if (KPMTimer >= 20) {
				KPMTimer = 0;
				if (PlayerKPM == -1) {
					// Kills per 20 seconds times 3 give kills per minute: 10 kills in the first
					// window give 30, and 6 in the next give (30 + 18) / 2 = 24.
					PlayerKPM = GameManager.SceneInstance.killCount * 3;
				} else {
					PlayerKPM = (PlayerKPM + (GameManager.SceneInstance.killCount - prevKillCount) * 3) / 2;
				}
				prevKillCount = GameManager.SceneInstance.killCount;
				CalculateDifficulty ();
			}
		}
	}

	private void CalculateDifficulty(){
		float difficultyModifier = 0;
		if (PlayerKPM == -1) {
			difficultyModifier = 0;
		} else {
			difficultyModifier = PlayerKPM / AverageKPM - 1;
		}
		// The value set is wave times 0.03, e.g. 0.12 on wave 4, regardless of the kill rate.
		ZombieManager.SceneInstance.survivalDifficultyModifier = wave * waveDifficultyMultiplier;
	}
    /// <summary>
    /// Called when survival mode, tutorial mode, and challenge mode starts to begin spawning zombies.
    /// </summary>
    public void StartSpawning()
    {
        haltSpawning = false;
        // Spawn data is looked up by the loaded level's name; with no match nothing is spawned.
        LevelData data = LevelDatabase.Asset.GetLevelData(Application.loadedLevelName);
        if (data == null)
        {
            Logger.LogError("LEVEL NOT FOUND!" + Application.loadedLevelName);
            return;
        }
        //Split up the zombies by generic or boss. Populate lists accordingly.
        genericZombies = new List<SpawnData>();
        rareZombies = new List<SpawnData>();
        bossZombies = new List<SpawnData>();
        spawns = data.survivalModeZombies;
        foreach (SpawnData t in spawns)
        {
            // autoChance entries are generic; the others are bosses when their chance is at most
            // 0.0001 and rares otherwise.
            if (t.autoChance)
            {
                genericZombies.Add(t);
            }
            else
            {
                if (t.chance <= bossSpawnChanceThreshold)
                {
                    bossZombies.Add(t);
                }
                else
                {
                    rareZombies.Add(t);
                }
            }
        }

        // Each intelligence value starts the same basic loop.
        switch (controllerIntelligence)
        {
            case e_AIIntelligence.BASIC:
                CoroutineManager.Instance.StartCoroutine(SpawnLogicLoopBasic());
                break;
            case e_AIIntelligence.SCALING:
                CoroutineManager.Instance.StartCoroutine(SpawnLogicLoopBasic());
                break;
            case e_AIIntelligence.SMART:
                CoroutineManager.Instance.StartCoroutine(SpawnLogicLoopBasic());
                break;
            case e_AIIntelligence.HYBRID:
                CoroutineManager.Instance.StartCoroutine(SpawnLogicLoopBasic());
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Called to stop the spawning of the zombies.
    /// </summary>
    public void StopSpawning()
    {
        haltSpawning = true;
    }

    /// <summary>
    /// A basic loop that travels the list of zombies and will evaluate to spawn them based on chance. If a zombie spawns, 
    /// we will spawn it at a random interval between spawnInvervalMin and spawnIntervalMax. At the end of each iteration, 
    /// if it does not spawn a zombie, it will wait for an interval of spawnIntervalMin/2 before performing another iteration.
    /// </summary>
    /// <returns></returns>
    IEnumerator SpawnLogicLoopBasic()
    {
        // A halt ends the chain; otherwise the pass waits frame by frame. The cap check is strict,
        // so with 10 allowed and 10 active the pass goes on and can reach 12.
        while(haltSpawning || !ZombieManager.SceneInstance || !ZombieManager.SceneInstance.IsSpawningEnabled() || ZombieManager.SceneInstance.ActiveZombies.Length > maxActiveZombies)
        {
            if (haltSpawning)
                yield break;
            yield return new WaitForEndOfFrame();
        }


        while (waitingOnFinalKill){
            // The wave advances only once no zombie is active and the game has not ended;
            // rareTimer is reset so the new wave starts with generic passes.
            if (ZombieManager.SceneInstance.ActiveZombies.Length <= 0 && !GameManager.SceneInstance.GameDidEnd){
				wave++;
                FloatingTextManager.SceneInstance.PlayMainMessage("Wave " + wave);
				if (this.bossZombies.Count == 0){
					this.rareDifficultyTier = 0;
				}
				this.rareTimer = 0;
				waitingOnFinalKill = false;
            }
            else{
                yield return new WaitForEndOfFrame();
            }
        }
		// The interval is drawn before the wave table below updates the range, so new bounds apply
		// from the next pass.
		float spawnInterval = Random.Range(spawnIntervalMin, spawnIntervalMax);

		if (rareTimer >= spawnRareInterval && rareZombies.Count>0) {
			// Counts rare steps in the current wave.
			rareDifficultyTier += 1;
			Actor.FacingType spawnSide = Actor.FacingType.LEFT;
			if (Random.value > 0.5) {
				spawnSide = Actor.FacingType.RIGHT;
			}
			float spawnRareChance = 1f;
			// Wave 5 keeps a rare chance of 1, and waves above 5 change nothing here and keep the
			// last values set.
			if (wave==1) {
				spawnRareChance = 0f;
				maxActiveZombies = 10;
				hordeThreshold = 6;
				spawnIntervalMin = 1.6f;
				spawnIntervalMax = 2.6f;
			} else if (wave==2) {
				spawnRareChance = 0.3f;
				maxActiveZombies = 15;
				hordeThreshold = 8;
				spawnIntervalMin = 1.4f;
				spawnIntervalMax = 2.4f;
			} else if (wave==3) {
				spawnRareChance = 0.6f;
				maxActiveZombies = 20;
				hordeThreshold = 10;
				spawnIntervalMin = 1.2f;
				spawnIntervalMax = 2.2f;
			} else if (wave==4) {
				spawnRareChance = 0.9f;
				maxActiveZombies = 25;
				hordeThreshold = 12;
				spawnIntervalMin = 1f;
				spawnIntervalMax = 2f;
			} else if (wave==5) {
				maxActiveZombies = 30;
				hordeThreshold = 14;
				spawnIntervalMin = 0.8f;
				spawnIntervalMax = 1.7f;
			}

			// On wave 2 the threshold is 8, so the eighth rare step ends the wave. Multiples of 5
			// spawn a boss if any exist, wave 1 spawns one rare, and other waves spawn nothing on
			// this step.
			if (rareDifficultyTier == hordeThreshold) {
				if (wave!=0 && wave%5==0) {
					if (bossZombies.Count>0) {
						ZombieManager.SceneInstance.SpawnZombieManual(bossZombies[Random.Range(0, bossZombies.Count)].name, spawnSide);
					}
				} else if (wave==1) {
					ZombieManager.SceneInstance.SpawnZombieManual(rareZombies[Random.Range(0, rareZombies.Count)].name, spawnSide);
				}
				waitingOnFinalKill = true;
				rareDifficultyTier = 0;
			} else {
				if (Random.value <= spawnRareChance){
					ZombieManager.SceneInstance.SpawnZombieManual(rareZombies[Random.Range(0, rareZombies.Count)].name, spawnSide);
				}
				// rareTimer is reset only on non-final rare steps; the final step leaves it for
				// the wave change to clear.
				rareTimer = 0;
			}
		} else if (genericZombies.Count>0) {
			// One generic zombie on each side per pass.
			ZombieManager.SceneInstance.SpawnZombieManual(genericZombies[Random.Range(0, genericZombies.Count)].name, Actor.FacingType.LEFT);
			ZombieManager.SceneInstance.SpawnZombieManual(genericZombies[Random.Range(0, genericZombies.Count)].name, Actor.FacingType.RIGHT);
		}

		yield return new WaitForSeconds (spawnInterval * intervalMultiplier);
		// With intervals of 0.8 to 1.7 and a rare interval of 3, two to four generic passes occur
		// before the next rare step.
		rareTimer += spawnInterval * intervalMultiplier;
		CoroutineManager.Instance.StartCoroutine(SpawnLogicLoopBasic());
    }

    [ContextMenu("Spawn Boss")]
    public void SpawnBoss()
    {
        if (bossZombies.Count > 0)
        {
            ZombieManager.SceneInstance.SpawnZombieManual(bossZombies[Random.Range(0, bossZombies.Count)].name, Actor.FacingType.LEFT);
        }
    }
}
