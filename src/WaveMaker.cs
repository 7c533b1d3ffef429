/*
 * Loads a stage's enemy waves from an XML resource and plays them in order, spawning pooled
 * enemies on timers and ending the stage when the waves or the bosses run out. Start finds the
 * managers and spawn points, then calls XmlLoad to build the Wave and AppearEnemy lists.
 * SearchBoss then counts bosses and enemies and derives the gem interval, and Start begins either
 * NextWave or a StageDirectionCtrl sequence. Each Wave's MakeEnemy coroutine ticks every 0.1 s and
 * spawns through SearchAlienPool, which reuses an inactive pooled object or asks the pool for a
 * new one. OnAlienDead counts deaths and moves on to the next wave, the next direction or
 * StageClear, and gemCount is shared state that decides which spawns carry a gem.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class WaveMaker : MonoBehaviour {
	/// <summary>
	/// XmlLoad overwrites this from the "arena" node. It turns on the per-wave arena ground
	/// effects, best-wave tracking and the ARENACLEAR result.
	/// </summary>
	public bool isArena;
	/// <summary>
	/// XmlLoad overwrites this, and Start uses 10 if it is still zero. SearchBoss then scales it by
	/// difficulty and forces it to at least 1 before dividing by it.
	/// </summary>
	public int gemMake;
	/// <summary>
	/// Start replaces this with every Transform under "SpawnPoints". GetComponentsInChildren
	/// includes that object's own Transform, so the XML point indices count it as an entry.
	/// </summary>
	public Transform[] enemySpawns;
	[HideInInspector]
	public bool specialStage;

	/// <summary>
	/// True when any loaded group is flagged boss. OnAlienDead uses it to decide whether an empty
	/// wave should advance.
	/// </summary>
	bool bossStage;
	[HideInInspector]
	public bool isMakeAlien;
	[HideInInspector]
	public int currentWaveNumber;
	Wave currentWave;
	[HideInInspector]
	public int enemiesRemainingAlive;
	/// <summary>
	/// Sums enemyCount over every group in every wave, skipped waves included, using the XML counts
	/// before difficulty scaling.
	/// </summary>
	int totalEnemies;
	int gemInterval;
	/// <summary>
	/// Counts down from gemInterval, one step per spawn. A spawn that leaves it at zero gets a gem,
	/// and the next spawn resets it.
	/// </summary>
	int gemCount;
	StageMgr stageMgr;
	/// <summary>
	/// Counts boss enemies across the whole stage, not per wave. Only boss deaths decrement it.
	/// </summary>
	int bossRemainingAlive;

	GameMgr.Difficulty difficulty;

	StageDirectionCtrl sdCtrl;
	ArenaUIPointCtrl arenaPointCtrl;

	[HideInInspector]
	public int bestArenaWave;

	ArenaStageCtrl asCtrl;

	public System.Collections.Generic.List<Wave> waves = new System.Collections.Generic.List<Wave>();

	[System.Serializable]
	public class Wave {
		public bool skip;
		/// <summary>
		/// Seconds before any group in the wave may start, counted down 0.1 per MakeEnemy tick.
		/// </summary>
		public float startDelay;
		ObjectPool objPool;
		[System.NonSerialized]
		public int totalEnemiesCount;
		WaveMaker waveMaker;
		/// <summary>
		/// Makes sure NextWaveDisplay(false) is called only once, when startDelay first runs out.
		/// </summary>
		bool waveTextBool;
		public ArenaStage arena;

		public System.Collections.Generic.List<AppearEnemy> enemies = new System.Collections.Generic.List<AppearEnemy>();

		/// <summary>
		/// This must run before MakeEnemy, which uses both looked-up references. Each group is
		/// difficulty-scaled before its count is added, so totalEnemiesCount holds the scaled
		/// numbers that OnAlienDead counts down.
		/// </summary>
		public void Initialize(GameMgr.Difficulty diff) {
			objPool = GameObject.Find ("ObjectPool").GetComponent<ObjectPool> ();
			waveMaker = GameObject.Find ("StageManager").GetComponent<WaveMaker> ();
			for (int i = 0; i < enemies.Count; i++) {
				enemies [i].Initialize (diff);
				totalEnemiesCount += enemies [i].enemyCount;
			}
		}

		/// <summary>
		/// Polls every 0.1 s rather than waiting on exact timers, so a group spawns at most one
		/// enemy per tick. The loop does not end when everything has spawned; it runs until
		/// isMakeAlien is cleared or the player dies.
		/// </summary>
		public IEnumerator MakeEnemy() {
			while (waveMaker.isMakeAlien && !Player.isDie) {
				// The check is strictly below zero, so a startDelay of 0 still costs one tick: it
				// drops to -0.1 and spawning begins on the next pass.
				if (startDelay < 0) {
					if (!waveTextBool) {
						BattleUIMgr.instance.NextWaveDisplay (false);
						waveTextBool = true;
					}
					for (int i = 0; i < enemies.Count; i++) {
						// A group's startTime only starts counting after the wave's startDelay has
						// passed, so it is measured from the end of that delay.
						if (enemies [i].startTime < 0) {
							// nextSpawnTime starts at 0, so a group's first enemy appears on the
							// first tick after its startTime lapses. A timeBetweenSpawns below 0.1
							// behaves like 0.1.
							if (enemies [i].remainingToSpawn > 0 && Time.time > enemies [i].nextSpawnTime) {
								enemies [i].remainingToSpawn--;
								enemies [i].nextSpawnTime = Time.time + enemies [i].timeBetweenSpawns;
							
								// The boss flag and spawn points travel with the group, so each
								// group can use its own set of points.
								SearchAlienPool (enemies [i].enemy, enemies [i].boss, enemies [i].points);
							}
						} else {
							enemies [i].startTime -= 0.1f;
						}
					}
				} else {
					startDelay -= 0.1f;
				}
				yield return new WaitForSeconds (0.1f);
			}
		}

		/// <summary>
		/// Advances the shared gem counter once per spawn, before any pool lookup. It then
		/// activates the first inactive pooled object of the type, or asks the pool to make one and
		/// spawns the list's last entry.
		/// </summary>
		void SearchAlienPool(WaveMaker.EnemyType enemy, bool isBoss, Transform[] points) {
			// Worked example with gemInterval 5 and gemCount starting at 0. The first spawn resets
			// the counter to 5, and the next five take it down 4, 3, 2, 1, 0, so the sixth spawn
			// carries a gem and the cycle repeats every six spawns. With a gemInterval of 0, every
			// spawn carries one.
			if (waveMaker.gemCount > 0) {
				waveMaker.gemCount--;
			} else {
				waveMaker.gemCount = waveMaker.gemInterval;
			}
			switch (enemy) {
			case WaveMaker.EnemyType.SPIDER:
				for (int i = 0; i < objPool.spiderPool.Count; i++) {
					if (!objPool.spiderPool [i].activeSelf) {
						SpawnAlien (objPool.spiderPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpider (true);
				} else {
					objPool.MakeSpider (false);
				}
				SpawnAlien (objPool.spiderPool [objPool.spiderPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.SPIDERBLUE:
				for (int i = 0; i < objPool.spiderBluePool.Count; i++) {
					if (!objPool.spiderBluePool [i].activeSelf) {
						SpawnAlien (objPool.spiderBluePool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpiderBlue (true);
				} else {
					objPool.MakeSpiderBlue (false);
				}
				SpawnAlien (objPool.spiderBluePool [objPool.spiderBluePool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.SPIDERGREEN:
				for (int i = 0; i < objPool.spiderGreenPool.Count; i++) {
					if (!objPool.spiderGreenPool [i].activeSelf) {
						SpawnAlien (objPool.spiderGreenPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpiderGreen (true);
				} else {
					objPool.MakeSpiderGreen (false);
				}
				SpawnAlien (objPool.spiderGreenPool [objPool.spiderGreenPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.SPIDERQUEEN:
				for (int i = 0; i < objPool.spiderQueenPool.Count; i++) {
					if (!objPool.spiderQueenPool [i].activeSelf) {
						SpawnAlien (objPool.spiderQueenPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpiderQueen (true);
				} else {
					objPool.MakeSpiderQueen (false);
				}
				SpawnAlien (objPool.spiderQueenPool [objPool.spiderQueenPool.Count - 1], points);
				break;
			case EnemyType.SPIDERQUEENVARI:
				for (int i = 0; i < objPool.spiderQueenVariPool.Count; i++) {
					if (!objPool.spiderQueenVariPool [i].activeSelf) {
						SpawnAlien (objPool.spiderQueenVariPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpiderQueenVari (true);
				} else {
					objPool.MakeSpiderQueenVari (false);
				}
				SpawnAlien (objPool.spiderQueenVariPool [objPool.spiderQueenVariPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.HOUND:
				for (int i = 0; i < objPool.houndPool.Count; i++) {
					if (!objPool.houndPool [i].activeSelf) {
						SpawnAlien (objPool.houndPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeHound (true);
				} else {
					objPool.MakeHound (false);
				}
				SpawnAlien (objPool.houndPool [objPool.houndPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.HOUNDAPE:
				for (int i = 0; i < objPool.houndApePool.Count; i++) {
					if (!objPool.houndApePool [i].activeSelf) {
						SpawnAlien (objPool.houndApePool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeHoundApe (true);
				} else {
					objPool.MakeHoundApe (false);
				}
				SpawnAlien (objPool.houndApePool [objPool.houndApePool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.SALIVA:
				for (int i = 0; i < objPool.salivaPool.Count; i++) {
					if (!objPool.salivaPool [i].activeSelf) {
						SpawnAlien (objPool.salivaPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSaliva (true);
				} else {
					objPool.MakeSaliva (false);
				}
				SpawnAlien (objPool.salivaPool [objPool.salivaPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.FLY:
				for (int i = 0; i < objPool.flyPool.Count; i++) {
					if (!objPool.flyPool [i].activeSelf) {
						SpawnAlien (objPool.flyPool [i], points);
						return;
					}
				}
				// FLY ignores isBoss and always asks the pool for a non-boss object.
				objPool.MakeFly (false);
				SpawnAlien (objPool.flyPool [objPool.flyPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.HARDMITE:
				for (int i = 0; i < objPool.hardMitePool.Count; i++) {
					if (!objPool.hardMitePool [i].activeSelf) {
						SpawnAlien (objPool.hardMitePool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeHardMite (true);
				} else {
					objPool.MakeHardMite (false);
				}
				SpawnAlien (objPool.hardMitePool [objPool.hardMitePool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.MAGGOT:
				for (int i = 0; i < objPool.maggotPool.Count; i++) {
					if (!objPool.maggotPool [i].activeSelf) {
						SpawnAlien (objPool.maggotPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeMaggot (true);
				} else {
					objPool.MakeMaggot (false);
				}
				SpawnAlien (objPool.maggotPool [objPool.maggotPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.CRAB:
				for (int i = 0; i < objPool.crabPool.Count; i++) {
					if (!objPool.crabPool [i].activeSelf) {
						SpawnAlien (objPool.crabPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeCrab (true);
				} else {
					objPool.MakeCrab (false);
				}
				SpawnAlien (objPool.crabPool [objPool.crabPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.ALLIGATOR:
				for (int i = 0; i < objPool.alligatorPool.Count; i++) {
					if (!objPool.alligatorPool [i].activeSelf) {
						SpawnAlien (objPool.alligatorPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeAlligator (true);
				} else {
					objPool.MakeAlligator (false);
				}
				SpawnAlien (objPool.alligatorPool [objPool.alligatorPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.STARFISH:
				for (int i = 0; i < objPool.starFishPool.Count; i++) {
					if (!objPool.starFishPool [i].activeSelf) {
						SpawnAlien (objPool.starFishPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeStarFish (true);
				} else {
					objPool.MakeStarFish (false);
				}
				SpawnAlien (objPool.starFishPool [objPool.starFishPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.QUEEN:
				for (int i = 0; i < objPool.queenPool.Count; i++) {
					if (!objPool.queenPool [i].activeSelf) {
						SpawnAlien (objPool.queenPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeQueen (true);
				} else {
					objPool.MakeQueen (false);
				}
				SpawnAlien (objPool.queenPool [objPool.queenPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.ALIENROBOT:
				for (int i = 0; i < objPool.alienRobotPool.Count; i++) {
					if (!objPool.alienRobotPool [i].activeSelf) {
						SpawnAlien (objPool.alienRobotPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeAlienRobot (true);
				} else {
					objPool.MakeAlienRobot (false);
				}
				SpawnAlien (objPool.alienRobotPool [objPool.alienRobotPool.Count - 1], points);
				break;
			case WaveMaker.EnemyType.BOMBER:
				for (int i = 0; i < objPool.bomberPool.Count; i++) {
					if (!objPool.bomberPool [i].activeSelf) {
						SpawnAlien (objPool.bomberPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeBomber (true);
				} else {
					objPool.MakeBomber (false);
				}
				SpawnAlien (objPool.bomberPool [objPool.bomberPool.Count - 1], points);
				break;
			case EnemyType.RHINO:
				// RHINO skips the reuse scan and asks the pool for a new object on every spawn.
				if (isBoss) {
					objPool.MakeRhino (true);
				} else {
					objPool.MakeRhino (false);
				}
				SpawnAlien (objPool.rhinoPool [objPool.rhinoPool.Count - 1], points);
				break;
			case EnemyType.SPIDERTURTLE:
				for (int i = 0; i < objPool.spiderTurtlePool.Count; i++) {
					if (!objPool.spiderTurtlePool [i].activeSelf) {
						SpawnAlien (objPool.spiderTurtlePool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpiderTurtle (true);
				} else {
					objPool.MakeSpiderTurtle (false);
				}
				SpawnAlien (objPool.spiderTurtlePool [objPool.spiderTurtlePool.Count - 1], points);
				break;
			case EnemyType.TURTLECHILDONE:
				for (int i = 0; i < objPool.spiderTurtleChildOnePool.Count; i++) {
					if (!objPool.spiderTurtleChildOnePool [i].activeSelf) {
						SpawnAlien (objPool.spiderTurtleChildOnePool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpiderTurtleChildOne (true);
				} else {
					objPool.MakeSpiderTurtleChildOne (false);
				}
				SpawnAlien (objPool.spiderTurtleChildOnePool [objPool.spiderTurtleChildOnePool.Count - 1], points);
				break;
			case EnemyType.TURTLECHILDTWO:
				for (int i = 0; i < objPool.spiderTurtleChildTwoPool.Count; i++) {
					if (!objPool.spiderTurtleChildTwoPool [i].activeSelf) {
						SpawnAlien (objPool.spiderTurtleChildTwoPool [i], points);
						return;
					}
				}
				if (isBoss) {
					objPool.MakeSpiderTurtleChildTwo (true);
				} else {
					objPool.MakeSpiderTurtleChildTwo (false);
				}
				SpawnAlien (objPool.spiderTurtleChildTwoPool [objPool.spiderTurtleChildTwoPool.Count - 1], points);
				break;
			}
		}

		/// <summary>
		/// The spawn point is chosen uniformly, because the int Random.Range excludes its upper
		/// bound. points must be non-empty, since an empty array makes points[0] throw.
		/// </summary>
		void SpawnAlien(GameObject alien, Transform[] points) {
			AlienCtrl thisAlien = alien.GetComponent<AlienCtrl> ();
			int point = Random.Range (0, points.Length);
			// Position is set before activation, so the object is already at the spawn point when
			// it becomes active.
			alien.transform.position = points [point].position;
			alien.SetActive (true);
			if (thisAlien != null) {
				// Reads gemCount after SearchAlienPool has already updated it for this spawn.
				// Objects without AlienCtrl are still spawned but carry no gem flag.
				if (waveMaker.gemCount == 0) {
					thisAlien.haveGem = true;
				} else {
					thisAlien.haveGem = false;
				}
			}
		}

	}

	[System.Serializable]
	public class ArenaStage {
		public int turnDir;
		public float turnTime;
		public float turnSpeed;
		public float turnDelay;
		public int upDown;
		public float upTime;
		public float delay;
		public bool fireOn;
		public int fireType;
		public bool lightOn;
		public float onTime;
		public float lightDelay;
		public int lightType;
	}

	[System.Serializable]
	public class AppearEnemy {
		public EnemyType enemy;
		public bool boss;

		public int enemyCount;
		public float startTime;
		public float timeBetweenSpawns;
		[System.NonSerialized]
		public int remainingToSpawn;
		[System.NonSerialized]
		public int remainingAlive;
		[System.NonSerialized]
		public float nextSpawnTime;
		public Transform[] points;
		WaveMaker waveMaker;

		private void OnEnable() {
			waveMaker = GameObject.Find ("StageManager").GetComponent<WaveMaker> ();
		}

		/// <summary>
		/// Scaling must happen first so remainingToSpawn picks up the adjusted count.
		/// </summary>
		public void Initialize(GameMgr.Difficulty diff) {
			DifficultySetting (diff);
			remainingToSpawn = enemyCount;
		}

		/// <summary>
		/// Boss groups are never scaled, and NORMAL and CHALLENGE leave everything unchanged. For
		/// example, count 20 with spacing 1.0 becomes 18 and 1.2 on EASY, and 23 and 0.8 on HARD.
		/// The stored fields are overwritten, so every call multiplies them again.
		/// </summary>
		void DifficultySetting(GameMgr.Difficulty diff) {
			if (!boss) {
				switch (diff) {
				case GameMgr.Difficulty.EASY:
					enemyCount = Mathf.RoundToInt(enemyCount * 0.9f);
					timeBetweenSpawns = timeBetweenSpawns * 1.2f;
					startTime = startTime * 1.2f;
					break;
				case GameMgr.Difficulty.NORMAL:
					break;
				case GameMgr.Difficulty.HARD:
					enemyCount = Mathf.RoundToInt(enemyCount * 1.15f);
					timeBetweenSpawns = timeBetweenSpawns * 0.8f;
					startTime = startTime * 0.8f;
					break;
				case GameMgr.Difficulty.CHALLENGE:
					break;
				}
			}
		}
	}

	/// <summary>
	/// The XML names these through TypeCheck rather than by number, so the order here does not
	/// matter to the data files.
	/// </summary>
	public enum EnemyType {
		HOUND,
		SPIDER,
		SPIDERBLUE,
		SPIDERGREEN,
		SPIDERQUEEN,
		SALIVA,
		FLY,
		HARDMITE,
		HOUNDAPE,
		MAGGOT,
		ALLIGATOR,
		STARFISH,
		CRAB,
		QUEEN,
		ALIENROBOT,
		BOMBER,
		RHINO,
		SPIDERTURTLE,
		SPIDERQUEENVARI,
		TURTLECHILDONE,
		TURTLECHILDTWO
	}


	/// <summary>
	/// Spawn points must be gathered before XmlLoad, which turns XML indices into Transforms.
	/// SearchBoss needs the loaded waves, and the arena checkpoint must be set before the first
	/// NextWave.
	/// </summary>
	void Start () {
		this.stageMgr = GameObject.FindGameObjectWithTag ("STAGEMANAGER").GetComponent<StageMgr> ();
		this.enemySpawns = GameObject.Find ("SpawnPoints").GetComponentsInChildren<Transform> ();

		// A stage flagged as a challenge always loads the "_chall" file. Otherwise the global
		// challenge mode decides.
		if (this.stageMgr.challStage) {
			this.XmlLoad (this.stageMgr.waveId, this.stageMgr.challStage);
		}
		else {
			this.XmlLoad (this.stageMgr.waveId, GameMgr.instance.challengeMode);
		}
		if (this.gemMake == 0) {
			this.gemMake = 10;
		}
		this.isMakeAlien = true;
		SearchBoss ();
		if (isArena) {
			if (GameMgr.instance.arenaCheckPoint == 1) {
				currentWaveNumber = 15;
			} else if (GameMgr.instance.arenaCheckPoint == 2) {
				currentWaveNumber = 30;
			}
		}
		
		if (!specialStage) {
			NextWave ();
		} else if (!GameMgr.instance.stages [GameMgr.instance.currentSpotId].stageClear) {
			sdCtrl = (StageDirectionCtrl)FindObjectOfType (typeof(StageDirectionCtrl));
			sdCtrl.Initialize();
		} else {
			NextWave ();
		}
		// This lookup runs after the first NextWave, so that call's BestArenaCheck finds the field
		// null and only looks the controller up.
		arenaPointCtrl = FindObjectOfType<ArenaUIPointCtrl>();
	}

	/// <summary>
	/// Builds the resource name from a two-digit id, so waveId 3 loads "XML/Wave_Stage03" or
	/// "XML/Wave_Stage03_chall". External entities are not resolved because XmlResolver is null.
	/// </summary>
	void XmlLoad(int _waveId, bool _chall) {
		TextAsset xmlDoc;
		if (_chall) {
			xmlDoc = (TextAsset)Resources.Load ("XML/Wave_Stage" + string.Format ("{0:00}", _waveId) + "_chall");
		} else {
			xmlDoc = (TextAsset)Resources.Load ("XML/Wave_Stage" + string.Format ("{0:00}", _waveId));
		}
		XmlDocument wave = new XmlDocument ();
		wave.XmlResolver = null;
		wave.LoadXml (xmlDoc.text);
		// FirstChild must be the root element holding the "arena" and "gem" children. A leading
		// XML declaration or comment would make these lookups return null.
		XmlNode node = wave.FirstChild;
		this.isArena = bool.Parse(node.SelectSingleNode("arena").InnerText);
		if (this.isArena) {
			asCtrl = stageMgr.transform.GetComponent<ArenaStageCtrl>();
		}
		// The value is read as a float and truncated, so "7.9" gives 7.
		this.gemMake = (int)XmlConvert.ToSingle(node.SelectSingleNode("gem").InnerText);
		XmlNodeList nodeList = wave.SelectNodes ("Root/wave");
		for (int i = 0; i < nodeList.Count; i++) {
			waves.Add (new Wave ());
			waves [i].skip = bool.Parse(nodeList [i].SelectSingleNode ("skip").InnerText);
			waves [i].startDelay = XmlConvert.ToSingle (nodeList [i].SelectSingleNode ("startDelay").InnerText);
			XmlNodeList waveList = nodeList [i].SelectNodes ("enemies");
			for (int j = 0; j < waveList.Count; j++) {
				waves [i].enemies.Add (new AppearEnemy()); 
				// Attributes are read by name, and a missing one throws. An unrecognised type
				// string becomes SPIDER.
				waves [i].enemies [j].enemy = TypeCheck (waveList[j].Attributes ["type"].InnerText);
				waves [i].enemies [j].boss = bool.Parse (waveList [j].Attributes ["boss"].InnerText);
				waves [i].enemies [j].enemyCount = (int)XmlConvert.ToSingle (waveList [j].Attributes ["count"].InnerText);
				waves [i].enemies [j].startTime = XmlConvert.ToSingle (waveList [j].Attributes ["start"].InnerText);
				waves [i].enemies [j].timeBetweenSpawns = XmlConvert.ToSingle (waveList [j].Attributes ["between"].InnerText);
				XmlNodeList pointList = waveList [j].SelectNodes ("point");
				waves [i].enemies [j].points = new Transform[pointList.Count];
				for (int k = 0; k < pointList.Count; k++) {
					// Each point text indexes enemySpawns and is truncated like the other numbers.
					// Index 0 is the SpawnPoints object itself.
					waves [i].enemies [j].points [k] = enemySpawns[(int)XmlConvert.ToSingle(pointList [k].InnerText)];
				}
			}
			// Arena files must give every wave all three of these nodes, or the attribute reads
			// throw.
			if (isArena) {
				XmlNode stageTurn = nodeList [i].SelectSingleNode ("stageTurn");
				waves [i].arena = new ArenaStage ();
				waves [i].arena.turnDir = (int)XmlConvert.ToSingle (stageTurn.Attributes ["dir"].InnerText);
				waves [i].arena.turnTime = XmlConvert.ToSingle (stageTurn.Attributes ["turnTime"].InnerText);
				waves [i].arena.turnSpeed = XmlConvert.ToSingle (stageTurn.Attributes ["turnSpeed"].InnerText);
				waves [i].arena.turnDelay = XmlConvert.ToSingle (stageTurn.Attributes ["turnDelay"].InnerText);

				XmlNode stageCylinder = nodeList [i].SelectSingleNode ("stageCylinder");
				waves [i].arena.upDown = (int)XmlConvert.ToSingle (stageCylinder.Attributes ["up"].InnerText);
				waves [i].arena.upTime = XmlConvert.ToSingle (stageCylinder.Attributes ["upTime"].InnerText);
				waves [i].arena.delay = XmlConvert.ToSingle (stageCylinder.Attributes ["delay"].InnerText);
				waves [i].arena.fireOn = bool.Parse (stageCylinder.Attributes ["fireOn"].InnerText);
				waves [i].arena.fireType = (int)XmlConvert.ToSingle (stageCylinder.Attributes ["fireType"].InnerText);

				XmlNode lightning = nodeList [i].SelectSingleNode ("lightning");
				waves [i].arena.lightOn = bool.Parse (lightning.Attributes ["lightOn"].InnerText);
				waves [i].arena.onTime = XmlConvert.ToSingle (lightning.Attributes ["onTime"].InnerText);
				waves [i].arena.lightDelay = XmlConvert.ToSingle (lightning.Attributes ["delay"].InnerText);
				waves [i].arena.lightType = (int)XmlConvert.ToSingle (lightning.Attributes ["lightType"].InnerText);
			}
		}
	}

	/// <summary>
	/// The XML writes "TURTLE" for SPIDERTURTLE. Any string not listed falls through to SPIDER.
	/// </summary>
	EnemyType TypeCheck(string _type) {
		switch (_type) {
		case "HOUND":
			return EnemyType.HOUND;
		case "SPIDER":
			return EnemyType.SPIDER;
		case "SPIDERBLUE":
			return EnemyType.SPIDERBLUE;
		case "SPIDERGREEN":
			return EnemyType.SPIDERGREEN;
		case "SPIDERQUEEN":
			return EnemyType.SPIDERQUEEN;
		case "SPIDERQUEENVARI":
			return EnemyType.SPIDERQUEENVARI;
		case "SALIVA":
			return EnemyType.SALIVA;
		case "FLY":
			return EnemyType.FLY;
		case "HARDMITE":
			return EnemyType.HARDMITE;
		case "HOUNDAPE":
			return EnemyType.HOUNDAPE;
		case "MAGGOT":
			return EnemyType.MAGGOT;
		case "ALLIGATOR":
			return EnemyType.ALLIGATOR;
		case "STARFISH":
			return EnemyType.STARFISH;
		case "CRAB":
			return EnemyType.CRAB;
		case "QUEEN":
			return EnemyType.QUEEN;
		case "ALIENROBOT":
			return EnemyType.ALIENROBOT;
		case "BOMBER":
			return EnemyType.BOMBER;
		case "RHINO":
			return EnemyType.RHINO;
		case "TURTLE":
			return EnemyType.SPIDERTURTLE;
		case "TURTLECHILDONE":
			return EnemyType.TURTLECHILDONE;
		case "TURTLECHILDTWO":
			return EnemyType.TURTLECHILDTWO;
		default:
			break;
		}
		return EnemyType.SPIDER;
	}
	/// <summary>
	/// Runs once after loading and uses the unscaled XML counts. Each boss group adds its whole
	/// enemyCount to the boss total.
	/// </summary>
	void SearchBoss() {
		for (int i = 0; i < this.waves.Count; i++) {
			for (int j = 0; j < this.waves [i].enemies.Count; j++) {
				if (waves [i].enemies [j].boss) {
					for (int k = 0; k < waves[i].enemies[j].enemyCount; k++) {
						bossRemainingAlive++;
					}
				}
				totalEnemies += waves[i].enemies[j].enemyCount;
			}
		}
		if (bossRemainingAlive > 0) {
			bossStage = true;
		} else {
			bossStage = false;
		}
		// The gem target is scaled and truncated: 10 becomes 8 on EASY and about 30% more on HARD.
		// HARD also raises maxHp by 30% for every non-player alien target and refills its hp.
		if (GameMgr.instance.difficulty == GameMgr.Difficulty.EASY) {
			gemMake = (int)(this.gemMake * 0.8f);
		}
		if (GameMgr.instance.difficulty == GameMgr.Difficulty.HARD) {
			gemMake = (int)(this.gemMake * 1.3f);
			for (int q = 0; q < stageMgr.alienTargets.Length; q++) {
				if (!stageMgr.alienTargets [q].player) {
					stageMgr.alienTargets[q].maxHp = stageMgr.alienTargets[q].maxHp * 1.3f;
					stageMgr.alienTargets[q].hp = stageMgr.alienTargets[q].maxHp;
				}
			}
		}
		if (gemMake == 0) {
			gemMake = 1;
		}
		// Integer division, so 100 enemies with gemMake 8 gives 12, meaning a gem every 13th spawn
		// by the counter cycle in SearchAlienPool.
		gemInterval = totalEnemies / gemMake;
	}

	/// <summary>
	/// Called once per enemy death. On a normal stage, the last boss's death stops spawning and
	/// starts StageClear, whatever remains alive.
	/// </summary>
	public void OnAlienDead(bool boss) {
		this.enemiesRemainingAlive--;
		if (boss) {
			this.bossRemainingAlive--;
			if(this.bossRemainingAlive == 0 && !specialStage) {
				isMakeAlien = false;
				StartCoroutine(StageClear());
			}
		}

		if (enemiesRemainingAlive <= 0) {
			if(!specialStage) {
				// On a boss stage, waves keep advancing while any boss remains. Once all are dead,
				// the last boss's death has already started the clear.
				if (!this.bossStage) {
					NextWave();
				} else if(bossRemainingAlive > 0) {
					NextWave();
				} else {
					BattleUIMgr.instance.NextWaveDisplay (false);
				}
			} else {
				// On a special stage an empty wave advances the director, but only while
				// directions remain.
				if(sdCtrl.currentDirectionNum < sdCtrl.directions.Length) {
					sdCtrl.NextDirection ();
				}
			}
		}
	}

	/// <summary>
	/// Runs before NextWave increments the counter, so it records the wave just finished, or the
	/// checkpoint value on the first call. The stored best is only ever raised.
	/// </summary>
	void BestArenaCheck() {
		if (isArena) {
			// The milestone compares the wave with the best so far, before it is raised below.
			if (arenaPointCtrl != null) {
				arenaPointCtrl.arenaPointCheck ();
			}
			else {
				arenaPointCtrl = FindObjectOfType<ArenaUIPointCtrl>();
			}
			DataInfo.ArenaData arenaData = RobotMgr.instance.gameData.arenaDatas;
			if (currentWaveNumber > arenaData.bestWave) {
				if (arenaData.bestWave < 100) {
					arenaData.bestWave = currentWaveNumber;
				} else {
					arenaData.bestWave = 100;
				}
			}
			bestArenaWave = arenaData.bestWave;
		}
	}

	/// <summary>
	/// The counter goes up before the stage-cleared check. A non-arena stage that is already
	/// cleared goes straight to StageClear without playing any wave.
	/// </summary>
	void NextWave() {
		BestArenaCheck ();
		currentWaveNumber++;
		// The Length check guards the index into stages on scenes that have none.
		if (GameMgr.instance.stages.Length != 0 && GameMgr.instance.stages[GameMgr.instance.currentSpotId].stageClear && !isArena) {
			StartCoroutine (StageClear ());
		} else {
			// Unlocks the arena half achievement at most once, tracked by the halfSuccess flag in
			// the saved data.
			if (isArena && !RobotMgr.instance.gameData.halfSuccess && currentWaveNumber == 25) {
				PlayGamesScript.UnlockAchievement ("ACHIEVEMENT_ID_ARENA_HALF");
				RobotMgr.instance.gameData.halfSuccess = true;
			}

			// The between-wave display is skipped for the first wave.
			if (currentWaveNumber > 1) {
				BattleUIMgr.instance.NextWaveDisplay (true);
			}
			if (currentWaveNumber - 1 < this.waves.Count) {
				currentWave = this.waves [currentWaveNumber - 1];
				if (!currentWave.skip) {
					difficulty = GameMgr.instance.difficulty;
					currentWave.Initialize (difficulty);
					enemiesRemainingAlive = currentWave.totalEnemiesCount;
					StartCoroutine (currentWave.MakeEnemy ());
				} else {
					// A skipped wave recurses, advancing the number again, so consecutive skips
					// chain. The early return leaves the text and arena updates to the call that
					// actually starts a wave.
					NextWave ();
					return;
				}
				BattleUIMgr.instance.ChangeWaveTxt ();
				BattleUIMgr.instance.totalWaveTxt.text = this.waves.Count.ToString ();
				BattleUIMgr.instance.currentWaveTxt.text = currentWaveNumber.ToString ();
				if (isArena) {
					if (currentWave.arena.turnDir != 0) {
						asCtrl.TurnGround (currentWave.arena.turnDir, currentWave.arena.turnTime, currentWave.arena.turnSpeed, currentWave.arena.turnDelay);
					}
					if (currentWave.arena.upDown == 1) {
						asCtrl.UpDownGround (currentWave.arena.upTime, currentWave.arena.delay, currentWave.arena.fireOn, currentWave.arena.fireType);
					}
					if (currentWave.arena.lightOn) {
						asCtrl.LightningOn (currentWave.arena.onTime, currentWave.arena.lightDelay, currentWave.arena.lightType);
					}
				}
			} else {
				// Running past the last wave ends the stage.
				StartCoroutine (StageClear ());
				BattleUIMgr.instance.NextWaveDisplay (false);
			}
		}
	}


	/// <summary>
	/// Picks the wave by the director's zero-based waveNum instead of the counter, so
	/// currentWaveNumber and the wave text are left unchanged. The parameter shadows the sdCtrl
	/// field.
	/// </summary>
	public void NextWave(StageDirectionCtrl sdCtrl) {
		if (GameMgr.instance.stages.Length != 0 && GameMgr.instance.stages[GameMgr.instance.currentSpotId].stageClear) {
			StartCoroutine (StageClear ());
		} else {
			currentWave = this.waves [sdCtrl.waveNum];
			difficulty = GameMgr.instance.difficulty;
			currentWave.Initialize (difficulty);
			enemiesRemainingAlive = currentWave.totalEnemiesCount;
			StartCoroutine (currentWave.MakeEnemy ());
		}

		// If the current direction is marked to continue, the next one starts at once, without
		// waiting for this wave to be cleared.
		if (sdCtrl.currentDirection.nextDir) {
			sdCtrl.NextDirection ();
		}
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so the 0.8 s at a time scale of 0.3 lasts about 2.7 real
	/// seconds before normal speed returns. An active emergency escape is closed first, so its
	/// gate, arrow, counter and UI do not carry into the result.
	/// </summary>
	IEnumerator StageClear() {
		Time.timeScale = 0.3f;
		PlayerDmgCtrl pcDmgCtrl = GameObject.FindGameObjectWithTag ("PLAYER").GetComponent<PlayerDmgCtrl>();
		if (Player.isEmergency) {
			Player.isEmergency = false;
			stageMgr.escapePoint.GetComponentInParent<Animator> ().SetTrigger ("triGateClose");
			pcDmgCtrl.escapeArrow.SetActive (false);
			pcDmgCtrl.escapeCount.enabled = false;
			BattleUIMgr.instance.escape.SetActive (false);
		}
		yield return new WaitForSeconds (0.8f);
		Time.timeScale = 1f;
		yield return new WaitForSeconds (4f);
		if (!isArena) {
			stageMgr.StageResult (StageResultState.COMPLET);
		} else {
			stageMgr.StageResult (StageResultState.ARENACLEAR);
			// Unlocks the arena winner achievement only once, tracked by the winner flag in the
			// saved data.
			if (!RobotMgr.instance.gameData.winner) {
				PlayGamesScript.UnlockAchievement ("ACHIEVEMENT_ID_ARENA_WINNER");
				RobotMgr.instance.gameData.winner = true;
			}
		}
	}
}
