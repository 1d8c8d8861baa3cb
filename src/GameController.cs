/*
 * Holds the shared game state behind the static instance: settings, score, level, play flags, and
 * the countdown flag that BallController reads. Awake restores level and score from PlayerPrefs
 * and assigns instance before any Start runs, so other components can use it in their own Start.
 * StartGame, StopGame, WinGame and LoseGame forward to the ball, camera, platform and menu
 * controllers found in Start.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// This flag is static, so it survives a scene reload. The menu's next-level and restart
    /// buttons set it before reloading, and Start here begins play at once and then clears it.
    /// </summary>
    public static bool gamerestarted = false;
    public static GameController instance;

    [Header("Settings")] public bool rotateall;
    public float CameraLerpStrenght;
    public float CameraYOffset;
    public float RotateSpeed;
    public float TimeforGameOver;
    [HideInInspector] public float ComboTimeout;


    [HideInInspector] public int CurrentLevel;

    public float AudioVolume;

    [HideInInspector] public float MaxBallHeight;
    [HideInInspector] public bool GameInPlay;
    [HideInInspector] public bool gameoverTimerstart;


    [HideInInspector] public int CurrentScore;


    [HideInInspector] public int NumberOfDonuts;


    public GameObject TextMeshObject;
    public GameObject Bg;


    [HideInInspector] public bool Perfect;

    [HideInInspector] public int NumberOfDonutsBroken;

    [Header("Needed Fields")] public GameObject Player;

    private BallController _ballController;
    private CameraController _cameraController;
    private PlatformsController _platformsController;
    private MenuController _menuController;

    // DATA FOR TD ANALYTICS
    private TDGAAccount account;
    
    private string BUGLY_APP_ID = "YOUR_BUGLY_APP_ID";
    private string TD_APP_ID = "YOUR_TALKINGDATA_APP_ID";
    private string TD_CHANNEL_ID = "xiaomi";

    private bool zai = true;

    void Awake()
    {

        CurrentScore = PlayerPrefs.GetInt("currentscore");
        // GetInt returns 0 for a missing key, so a first run starts at level 1.
        if (PlayerPrefs.GetInt("currentlevel") == 0)
        {
            PlayerPrefs.SetInt("currentlevel", 1);
        }

        CurrentLevel = PlayerPrefs.GetInt("currentlevel");

        instance = this;
        Application.targetFrameRate = 30;
        // A step of 0.02 s gives 50 physics steps per second, against the render cap of 30 fps.
        Time.fixedDeltaTime = 0.02f;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }


    // Use this for initialization
    void Start()
    {
        // Initialize TD Analytics
        if (Application.platform == RuntimePlatform.Android)
        {
            // Analytics start only on Android, while the crash reporter below is set up on every
            // platform.
            TalkingDataGA.OnStart(TD_APP_ID, TD_CHANNEL_ID);
            account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());   
        }

        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.InitWithAppId(BUGLY_APP_ID);
        BuglyAgent.EnableExceptionHandler ();


        NumberOfDonutsBroken = 0;
        GameInPlay = false;


        _ballController = FindObjectOfType<BallController>();
        _cameraController = FindObjectOfType<CameraController>();
        _platformsController = FindObjectOfType<PlatformsController>();
        _menuController = FindObjectOfType<MenuController>();
      
        
        if (gamerestarted) {
			StartGame ();
          gamerestarted = false;

        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void F()
    {
        zai = true;
    }


    public void StartGame()
    {
        _ballController.SetBallToStartingPosition();
        _cameraController.SetCameraToStartingPosition();
        GameInPlay = true;
    }

    public void StopGame()
    {
        GameInPlay = false;
        _ballController.StopGameBallStatus();
    }

    public void RestartGame()
    {
        _platformsController.GetBack8();
        StartGame();
    }


    public void ScoreAndCombo(int comboValue)
    {
        // Points scale with level and combo, so level 3 with a 2x combo adds 6. The combo popup
        // appears only for combos of 2 or more.
        _menuController.RefreshOrAddScore(CurrentLevel * comboValue);
        _menuController.ComboAnimation(comboValue);
    }


    public void PlaySoundBreakGlass()
    {
       
    }

  
    public void WinGame()
    {
        // The win screen appears two seconds after the finish line is reached, through Invoke by
        // method name.
        Invoke("nowMakeGameOver", 2f);
    }

    void nowMakeGameOver()
    {
        // The score is written to PlayerPrefs only here, so a reload after a loss reads back the
        // score saved at the last win.
        PlayerPrefs.SetInt("currentscore", instance.CurrentScore);
        _menuController.WinGame();
    }

    public void LoseGame()
    {
        PlatformsControllerLevel.Instance.GameOver();
        _menuController.LoseGame();
    }


    public void SetVibrationState(bool newState)
    {
    }

    public void ShowLeaderboardUI()
    {
    }
}
