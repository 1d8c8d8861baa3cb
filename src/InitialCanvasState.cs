/*
 * Keeps one instance alive across scene loads and picks the starting UI. While
 * HasLaunched.hasLaunched is unset, it sets the flag and leaves the launch canvas up with the best
 * saved score. Once the flag is set, it hides the launch canvas and shows the gameplay canvases.
 * Both start buttons switch canvases the same way and then call GameController.StartGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitialCanvasState : MonoBehaviour
{
    public static InitialCanvasState instance;
    public GameObject firstLaunchCanvas;
    public GameObject[] otherCanvas;
    public Text scoreText;
    public bool kaishi = false;

    private void Awake()
    {
        MakeSingleton();
    }

    private void OnEnable()
    {
        if (!HasLaunched.hasLaunched)
        {
            HasLaunched.hasLaunched = true;
            scoreText.text = "最佳分数: " + PlayerPrefs.GetInt("currentscore");
        }
        else
        {
            firstLaunchCanvas.SetActive(false);
            foreach (GameObject c in otherCanvas)
            {
                c.SetActive(true);
            }
        }
    }

    public void StartBtnClicked()
    {
        foreach (GameObject c in otherCanvas)
        {
            c.SetActive(true);
        }

        firstLaunchCanvas.SetActive(false);

        GameController.instance.StartGame();
    }

    public void StartBtnClicked2()
    {
        foreach (GameObject c in otherCanvas)
        {
            c.SetActive(true);
        }

        firstLaunchCanvas.SetActive(false);

        GameController.instance.StartGame();
    }


    private void MakeSingleton()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A copy that arrives with a reloaded scene is destroyed, so the first instance stays
            // in charge.
            Destroy(gameObject);
        }
    }
}
