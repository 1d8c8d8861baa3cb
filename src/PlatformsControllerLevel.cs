using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Joins the level's hurdles to the score: each hurdle the falling object passes is counted, scored
/// with the combo and broken, and the next one is handed to PlatformsController to turn.
/// </summary>
public class PlatformsControllerLevel : MonoBehaviour
{
    private static PlatformsControllerLevel instance;

    public List<GameObject> HurdlesGenerated;

    public int scoretoadd;

    private PlatformsController _platformsController;
    private int _nextHurdle;
    private float _timeStamp;
    private int _comboValue;

    /// <summary>
    /// Found lazily so callers work even if they run before this object's own startup.
    /// </summary>
    public static PlatformsControllerLevel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PlatformsControllerLevel>();
            }

            return instance;
        }
    }

    /// <summary>
    /// The hurdles are this object's children, top to bottom; their count is set before
    /// MenuController.Start draws the progress bar from it.
    /// </summary>
    void Awake()
    {
        HurdlesGenerated = new List<GameObject>();
        foreach (Transform hurdle in transform)
        {
            HurdlesGenerated.Add(hurdle.gameObject);
        }

        GameController.instance.NumberOfDonuts = HurdlesGenerated.Count;
    }

    void Start()
    {
        _timeStamp = float.NegativeInfinity;
        _platformsController = FindObjectOfType<PlatformsController>();
        _platformsController.HurdletoRotate = HurdlesGenerated[0];
    }

    void Update()
    {
        if (!GameController.instance.GameInPlay || _nextHurdle >= HurdlesGenerated.Count)
        {
            return;
        }

        GameObject hurdle = HurdlesGenerated[_nextHurdle];
        if (BallController.Instance.transform.position.y >= hurdle.transform.position.y)
        {
            return;
        }

        GameController.instance.NumberOfDonutsBroken++;

        // A pass within ComboTimeout of the last one raises the combo; a later one starts it again at 1.
        _comboValue = Time.time - _timeStamp <= GameController.instance.ComboTimeout ? _comboValue + 1 : 1;
        _timeStamp = Time.time;
        GameController.instance.ScoreAndCombo(_comboValue);

        hurdle.GetComponent<BreakingGlass>().BreakGlassParts();
        BallController.Instance.GenerateNewPlayerObject(GameController.instance.CurrentLevel * 10);

        _nextHurdle++;
        if (_nextHurdle < HurdlesGenerated.Count)
        {
            _platformsController.HurdletoRotate = HurdlesGenerated[_nextHurdle];
        }
    }

    /// <summary>
    /// Stops the level on a loss, so hurdles no longer turn or score.
    /// </summary>
    public void GameOver()
    {
        GameController.instance.StopGame();
    }
}
