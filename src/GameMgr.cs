/*
 * Keeps one GameMgr alive across scene loads and holds the session's run state: difficulty,
 * current and last spot, stage multipliers and sound flags. The saved game data lives on
 * RobotMgr.instance.gameData, and this class only reads and writes it. Start stamps a start time,
 * and TimeReflash adds the elapsed play time and saves the file. WorldMapHandle writes spot-clear
 * progress into that data. The back key is routed by scene: in "Main" it acts on the title UI
 * state, and in any other scene on the battle UI state. Save, Load and the byte-array helpers all
 * use BinaryFormatter on the same GameData type.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameMgr : MonoBehaviour {

    public enum Difficulty
    {
        NORMAL, EASY, HARD, CHALLENGE
    }

    /// <summary>
    /// Per-stage record holding a clear flag, a reward and four multipliers, each of which defaults
    /// to 1f.
    /// </summary>
    [System.Serializable]
    public class StageClear
    {
        public bool stageClear;
        public int stageReward;
        public float fGlistMulti = 1f;
        public float fCaculMulti = 1f;
        public float fChGlustMulti = 1f;
        public float fChCaculMulti = 1f;
    }

    [HideInInspector]
    public ObjectPool objPool;
    [HideInInspector]
    public bool isGameOver = false;
    [HideInInspector]
    public Difficulty difficulty;

    /// <summary>
    /// Assigned in Awake, but only on the instance that survives the singleton check.
    /// </summary>
    public string dataPath;

    [HideInInspector]
    public bool firstStart = false;

    [HideInInspector]
    public int currentSpotId;

    [HideInInspector]
    public int lastSpotId;

    public StageClear[] stages;

    [HideInInspector]
    public StageClear currStage;

    [HideInInspector]
    public BtnArenaLevel.ArenaLevel arenaLevel;

    [HideInInspector]
    public int arenaCheckPoint = 0;

    [HideInInspector]
    public int currentStageReward;

    [HideInInspector]
    public float currentGlistMulti;

    [HideInInspector]
    public float currentCaculMulti;

    [HideInInspector]
    public bool challengeMode = false;

    [HideInInspector]
    public bool startFirst = false;

    private TitleUIMgr titleUiMgr;
    private WorldMapMgr worldMapMgr;

    public enum BatteryState { FREE, ONEDAY, PREMIUM }




    // singleton
    public static GameMgr instance = null;
    [HideInInspector]
    public bool soundOn;
    [HideInInspector]
    public bool endingSound;
    [HideInInspector]
    public bool titleSound;

    /// <summary>
    /// The sound flags, frame rate and startFirst are set on every instance, including a duplicate
    /// that is being destroyed.
    /// </summary>
    void Awake()
    {
        soundOn = true;
        endingSound = false;
        titleSound = true;
        // A second GameMgr, for example one placed in a scene loaded later, destroys its own
        // GameObject so that the first instance keeps its state.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {

            instance = this;
            DontDestroyOnLoad(this.gameObject);
            dataPath = Application.persistentDataPath + "/acData.dat";
        }
        Application.targetFrameRate = 30;
        startFirst = true;
    }
    
    /// <summary>
    /// Keeps the screen awake and caches the ObjectPool from the same GameObject; objPool is null
    /// if that component is missing.
    /// </summary>
    void OnEnable()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        objPool = gameObject.GetComponent<ObjectPool>();
    }

    /// <summary>
    /// Stamping startTime first means the TimeReflash call right after it adds almost no time
    /// before it saves.
    /// </summary>
    void Start()
    {
        RobotMgr.instance.gameData.startTime = System.DateTime.UtcNow;
        TimeReflash();
    }

    /// <summary>
    /// Adds the time since the last stamp to totalPlayTime only when the gap is under 3 minutes. A
    /// 2-minute gap adds 2 minutes, while a 5-minute gap adds nothing. The stamp is reset either
    /// way and the data is written to disk.
    /// </summary>
    public void TimeReflash()
    {
        TimeSpan subTime = System.DateTime.UtcNow.Subtract(RobotMgr.instance.gameData.startTime);
        if (subTime.TotalMinutes >= 3) { }
        else
        {
            RobotMgr.instance.gameData.totalPlayTime += subTime;
        }
        RobotMgr.instance.gameData.startTime = System.DateTime.UtcNow;

        Save();
    }

    /// <summary>
    /// Passing true records the battle start time, skipped if RobotMgr is absent. Passing false
    /// adds the time since that stored stamp to totalBattleTime, with no cap like the one in
    /// TimeReflash.
    /// </summary>
    public void BattleTimeRecord(bool _start)
    {
        if(_start)
        {
            if(RobotMgr.instance)
                RobotMgr.instance.gameData.battleStartTime = System.DateTime.UtcNow;
        }
        else
        {
            TimeSpan subTime = System.DateTime.UtcNow.Subtract(RobotMgr.instance.gameData.battleStartTime);
            RobotMgr.instance.gameData.totalBattleTime += subTime;
        }
    }

    /// <summary>
    /// On Android, Escape or Menu runs the back handler and Home quits. On other platforms the C
    /// key runs the same handler.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))    //esc key
            {
                EscapeBtnCtrl();
            }
            if (Input.GetKeyDown(KeyCode.Home))            //home key
            {
                Application.Quit();
            }
        }
        else      //editor time
        {
            if (Input.GetKeyDown(KeyCode.C))    //c key
            {
                EscapeBtnCtrl();
            }
        }
    }

    private void TimeControll()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            Time.timeScale = 0f;
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            Time.timeScale = 0.2f;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// In "Main", each title state maps to one action. MENU quits, MAP goes home, and GARAGE,
    /// FACTORY and SHOP return to the map. ARENA, PLUSWINDOW, BRIFROOM and CLOUD close their
    /// window. In other scenes, BATTLE pauses, PAUSE cancels, and any other battle state quits,
    /// resets the data and ends the stage.
    /// </summary>
    private void EscapeBtnCtrl()
    {
        
        if (SceneManager.GetActiveScene().name == "Main")
        {
            print(TitleUIMgr.Instance.titleState);

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.MENU)
                Application.Quit();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.MAP)
                    TitleUIMgr.Instance.OnClickHomeBtn();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.GARAGE)
                TitleUIMgr.Instance.OnClickGoToMapBtn();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.FACTORY)
                TitleUIMgr.Instance.OnClickGoToMapBtn();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.SHOP)
                TitleUIMgr.Instance.OnClickGoToMapBtn();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.ARENA)
                TitleUIMgr.Instance.CloseArenaBtn();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.PLUSWINDOW)
                TitleUIMgr.Instance.ClosePlusWindow();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.BRIFROOM)
                TitleUIMgr.Instance.OnClickSpotClose();

            if (TitleUIMgr.Instance.titleState == TitleUIMgr.TitleState.CLOUD)
            {
                // The WorldMapMgr is looked up once, on first need, and then reused from the
                // cached field.
                if(worldMapMgr == null)
                {
                    worldMapMgr = FindObjectOfType<WorldMapMgr>();
                }
                worldMapMgr.CloseCloudWindow();
            }
        }
        else
        {
            if (BattleUIMgr.instance.state == BattleUIMgr.STATE.BATTLE)
            {
                BattleUIMgr.instance.OnClickPause();
            }
            else if (BattleUIMgr.instance.state == BattleUIMgr.STATE.PAUSE)
            {
                BattleUIMgr.instance.OnClickCancleBtn();
            }
            else
            {
                BattleUIMgr.instance.OnClickQuit();
                BattleUIMgr.instance.DataReset();
                BattleUIMgr.instance.StageEnd();
            }
        }
    }

    /// <summary>
    /// Marks the current spot as cleared at the chosen difficulty and unlocks the next spot. For
    /// example, current 3 and last 2 makes last 4, while current 3 and last 5 leaves last at 5.
    /// </summary>
    public void WorldMapHandle()
    {
        if (lastSpotId <= currentSpotId)
        {
            lastSpotId = currentSpotId + 1;
        }

        // The rank is mapped by hand because the enum order (NORMAL first) is not the difficulty
        // order: EASY=1, NORMAL=2, HARD=3, and CHALLENGE falls to 4.
        int diff = 0;
        if (difficulty == Difficulty.EASY)
            diff = 1;
        else if (difficulty == Difficulty.NORMAL)
            diff = 2;
        else if (difficulty == Difficulty.HARD)
            diff = 3;
        else
            diff = 4;

        // The bubble is on only when spot 0 is current and the last spot ends up as 1.
        if (currentSpotId == 0 && lastSpotId == 1)
            WorldMapMgr.partsUpSpBubleOn = true;
        else
            WorldMapMgr.partsUpSpBubleOn = false;

        //data handle here
        for (int i = 0; i < RobotMgr.instance.gameData.spotDatas.Count; i++)
        {
            // Only the first entry with a matching id is updated, and the loop then breaks.
            if (RobotMgr.instance.gameData.spotDatas[i].id == currentSpotId)
            {
                if (diff == 1)
                {
                    RobotMgr.instance.gameData.spotDatas[i].clearEasy = true;
                }
               
                if (diff == 2)
                {
                    RobotMgr.instance.gameData.spotDatas[i].clearNormal = true;
                }
              
                if (diff == 3)
                {
                    RobotMgr.instance.gameData.spotDatas[i].clearHard = true;
                }

                if (diff == 4)
                {
                    RobotMgr.instance.gameData.spotDatas[i].challengeOne = true;
                }
                
                // clearDifficulty is only ever raised. For example, a stored 2 followed by an EASY
                // clear sets clearEasy but keeps 2. A CHALLENGE clear (4) sets spotClear and
                // challengeOne but leaves clearDifficulty at its stored value.
                if(RobotMgr.instance.gameData.spotDatas[i].clearDifficulty < diff)
                {
                    RobotMgr.instance.gameData.spotDatas[i].spotClear = true;

                    switch (difficulty)
                    {
                        case Difficulty.EASY:
                            RobotMgr.instance.gameData.spotDatas[i].clearDifficulty = 1;
                            break;
                        case Difficulty.NORMAL:
                            RobotMgr.instance.gameData.spotDatas[i].clearDifficulty = 2;
                            break;
                        case Difficulty.HARD:
                            RobotMgr.instance.gameData.spotDatas[i].clearDifficulty = 3;
                            break;
                        case Difficulty.CHALLENGE:
                            RobotMgr.instance.gameData.spotDatas[i].challengeOne = true;
                            break;
                    }
                }
                    
                break;
            }
        }

    }
    
    /// <summary>
    /// File.Create overwrites any existing file, so each save replaces the whole snapshot.
    /// </summary>
    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(dataPath);
        bf.Serialize(file, RobotMgr.instance.gameData);
        file.Close();
    }

    /// <summary>
    /// With no file, gameData is left unchanged. The 'as' cast gives null if the stream holds
    /// another type, and that null is then assigned.
    /// </summary>
    public void Load()
    {
        if (File.Exists(dataPath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(dataPath, FileMode.Open);
            DataInfo.GameData data = bf.Deserialize(file) as DataInfo.GameData;
            file.Close();

            RobotMgr.instance.gameData = data;
        }
    }

    //싱글톤의  데이터에서  바이트 배열로 변환
    public byte[] GameDataToByteArray( DataInfo.GameData _gameData )
    {
        // Null input returns null. ToArray copies the full stream contents regardless of the
        // stream's position.
        if ( _gameData == null )
        {
            return null;
        }

        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();

        //메모리  스트림에  넣어주는  과정
        bf.Serialize( memoryStream , _gameData );
        return memoryStream.ToArray(); 
    }

    //바이트  배열에서   데이터  추출
    public DataInfo.GameData ByteArrayToGameData( byte[] arrBytes )
    {
        // The bytes are written into a fresh stream, which then has to be rewound to 0, or
        // Deserialize would read from the end. A null array throws at arrBytes.Length, and the
        // direct cast throws on a wrong type, unlike Load.
        MemoryStream memoryStream = new MemoryStream();
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        memoryStream.Write( arrBytes , 0 , arrBytes.Length );

        memoryStream.Seek( 0 , SeekOrigin.Begin );

        return ( DataInfo.GameData )binaryFormatter.Deserialize( memoryStream );
    }
}
