/*
 * Runs the HUD and the end-of-game panels: score, level labels, progress bars, combo popup, and
 * the win, lose, pause and exit panels. It reads and updates GameController.instance directly. For
 * next level and restart it reloads the active scene and sets GameController.gamerestarted, so
 * play resumes without the start button. Win, lose and pause share an ad gate on the PlayerPrefs
 * flag "bo", which count re-arms after ninety counted seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public GameObject ExitUI;

    public static MenuController instance;

    public Text ScoreText;
    public GameObject Combo;

    public Image ProgressBarImage;
    public Text CurrentLevel;
    public Text CurrentLevelGamePlay;
    public Text NextLevel;

    public Image GameOverProgressBarImage;
    public Text GameOverCurrentLevel;
    public Text GameOverNextLevel;

    public static MenuController GetInstance()
    {
        if (instance == null)
        {
            instance = new MenuController();
        }

        return instance;
    }

    private bool _comboActive;
    private float _timeStamp;

    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject reastartButtonObject;
    public GameObject pausePanel;


    void Start()
    {
      
        // GameController.Awake has already run by now, so instance and its saved level are ready
        // here.
        GameController.instance.CurrentScore = PlayerPrefs.GetInt("currentscore");

        _timeStamp = 0;
        Combo.SetActive(false);

        ScoreText.text = GameController.instance.CurrentScore.ToString();
        CurrentLevel.text = GameController.instance.CurrentLevel.ToString();
        NextLevel.text = (GameController.instance.CurrentLevel + 1).ToString();
        CurrentLevelGamePlay.text = "关卡 " + GameController.instance.CurrentLevel;

        GameOverCurrentLevel.text = GameController.instance.CurrentLevel.ToString();
        GameOverNextLevel.text = (GameController.instance.CurrentLevel + 1).ToString();


        RefreshProgressBar();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitGame();
        }

        if (_comboActive)
        {
            // Halving the gap to 3x each frame makes the popup grow fast, through scales 1, 2, 2.5
            // and 2.75. It is hidden and reset to normal size once ComboTimeout seconds of
            // Time.time have passed.
            Combo.transform.localScale = Vector3.Lerp(Combo.transform.localScale, new Vector3(3f, 3f, 3f), .5f);
            if (Time.time - _timeStamp > GameController.instance.ComboTimeout)
            {
                _comboActive = false;
                Combo.transform.localScale = Vector3.one;
                Combo.SetActive(false);
            }
        }
    }

    public void NextLevelButton()
    {
        // Only the level is saved before the reload, because the score was already saved when the
        // win was processed.
        PlayerPrefs.SetInt("currentlevel", GameController.instance.CurrentLevel + 1);
        Debug.Log(PlayerPrefs.GetInt("currentlevel"));
        GameController.gamerestarted = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void NextLevelButton2()
    {
        PlayerPrefs.SetInt("currentlevel", GameController.instance.CurrentLevel + 1);
        Debug.Log(PlayerPrefs.GetInt("currentlevel"));
        GameController.gamerestarted = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void RestartButton()
    {
        WinPanel = GameObject.Find("Canvas2");
        LosePanel = GameObject.Find("LoseGamePanel");
        if (LosePanel != null) LosePanel.SetActive(false);
        // Unlike the next-level buttons, this keeps the saved level, so the same level reloads and
        // starts at once.
        GameController.gamerestarted = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    public void RestartButton2()
    {
        Debug.LogError("走到这了RestartButton2 1");
        if (WinPanel == null)
        {
            Debug.LogError("winplane   null" + WinPanel);
        }

        WinPanel = GameObject.Find("Canvas2");
        
        if (WinPanel == null)
        {
            Debug.LogError("winplane   null" + WinPanel);
        }
        
        Debug.LogError("走到这了RestartButton2 2");
        
        LosePanel = GameObject.Find("LoseGamePanel");
        if (LosePanel != null) LosePanel.SetActive(false);
        
        Debug.LogError("走到这了RestartButton2 3");
        
        GameController.gamerestarted = true;
        
        Debug.LogError("走到这了RestartButton2 4");       
        
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        
        Debug.LogError("走到这了RestartButton2 5");
    }

    /// <summary>
    /// With the default of 0 it only redraws the score text and the bars. The amount added is also
    /// passed to PlatformsControllerLevel as scoretoadd.
    /// </summary>
    public void RefreshOrAddScore(int scoreToAdd = 0)
    {
        GameController.instance.CurrentScore += scoreToAdd;
        PlatformsControllerLevel.Instance.scoretoadd = scoreToAdd;
        ScoreText.text = GameController.instance.CurrentScore.ToString();
        RefreshProgressBar();
    }

    public void ComboAnimation(int comboValue)
    {
        if (comboValue >= 2)
        {
            _comboActive = true;
            _timeStamp = Time.time;
            Combo.transform.localScale = Vector3.one;
            Combo.GetComponent<Text>().text = "组合 " + comboValue + "X";
            Combo.SetActive(true);
        }
    }

    public void RefreshProgressBar()
    {
        // Both bars show the broken share of NumberOfDonuts, so 3 broken out of 10 gives a fill of
        // 0.3.
        ProgressBarImage.fillAmount = (1.0f / GameController.instance.NumberOfDonuts) *
                                      GameController.instance.NumberOfDonutsBroken;

        GameOverProgressBarImage.fillAmount = (1.0f / GameController.instance.NumberOfDonuts) *
                                              GameController.instance.NumberOfDonutsBroken;
    }

    public void WinGame()
    {
        // The ad is requested only while "bo" is 1. Clearing the flag lets count.Update time the
        // gap before the next request.
        if (PlayerPrefs.GetInt("bo") == 1)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, 2);
            PlayerPrefs.SetInt("bo", 0);
        }
        
        
        WinPanel.SetActive(true);
        ProgressBarImage.transform.parent.gameObject.SetActive(false);
        CurrentLevel.gameObject.SetActive(false);
        NextLevel.gameObject.SetActive(false);
        reastartButtonObject.SetActive(false);
    }

    void ShowLosePanelNow() {
        LosePanel.SetActive(true);
    }
    
    public void LoseGame()
    {
        if (PlayerPrefs.GetInt("bo") == 1)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, 2);
            PlayerPrefs.SetInt("bo", 0);
        }
        
        // Deactivating the ball stops its Update, which ends both the fall and the game-over
        // check. The lose panel follows one second later through Invoke.
        BallController.Instance.gameObject.SetActive(false);
        Invoke ("ShowLosePanelNow", 1.0f);
    }

    public void PauseGame()
    {
        if (PlayerPrefs.GetInt("bo") == 1)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, 2);
            PlayerPrefs.SetInt("bo", 0);
        }


        // A time scale of 0 freezes deltaTime-driven motion, Invoke delays and count's ad timer
        // until ResumeGame sets it back to 1.
        Time.timeScale = 0;
        pausePanel.SetActive(true);
    }

    public void ResumeGame()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1;
    }

    public void LeaderboardBtnOnClick()
    {
    }

    public void ExitGame()
    {
        ExitUI.SetActive(true);
    }

    public void ExitYes()
    {
        Application.Quit();
    }

    public void ExitNo()
    {
        ExitUI.SetActive(false);
    }
}
