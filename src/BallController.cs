/*
 * Drives the falling ball. Each frame it sinks at speed until a hurdle trigger blocks it, tints
 * its active renderer toward red while blocked and toward white otherwise, and raises
 * GameController.MaxBallHeight when it climbs higher. A hurdle hit starts the game-over countdown,
 * which this class accumulates and turns into LoseGame. The Finish trigger stops play and requests
 * the win instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour
{
    private static BallController instance;

    public Renderer rend;
    public Material currentMat;
    public GameObject nextObject;

    public float _timer;
    private float _timeStamp;
    private bool _comboActive;
    private int _comboValue;


    public bool collidingwithhurdle;

    private Rigidbody _ballRigidbody;


    public bool gamefinished;

    public float speed;

    public float gameoverTimer;

    public float RotationPercentage;

    public GameObject CurrentActiveObject;

    public float currentplayerrotation;

    private float randomrot;

    /// <summary>
    /// Found in the scene on the first read and cached after that.
    /// </summary>
    public static BallController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BallController>();
            }

            return instance;
        }
    }

    /// <summary>
    /// The spin rate is a random value within a third of rotation on either side, each side with
    /// even odds. For rotation 90, randomrot falls in 0..30 or 0..-30 degrees per physics step.
    /// </summary>
    public void GenerateNewPlayerObject(float rotation)
    {
        randomrot = 0;
        rotation = rotation / 3;

        if (Random.Range(0, 2) == 1)
        {
            randomrot = Random.Range(0, rotation);
        }
        else
        {
            randomrot = Random.Range(0, -rotation);
        }

   

        // With rotation 0 nothing else changes. Otherwise any running spin is stopped, the ball
        // gets a random yaw from 0 to 359, and a new spin starts with a chance of
        // RotationPercentage in 100, so 25 gives 25%.
        if (rotation != 0)
        {
            StopCoroutine("startRotating");
            transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);

            if (Random.Range(0, 100) < RotationPercentage)
            {
                currentplayerrotation = randomrot;
                StartCoroutine("startRotating");
            }
        }
    }

    IEnumerator startRotating()
    {
        // The ball spins only while it is more than 4 units from nextObject. Update refreshes
        // nextObject from the head of the hurdle list at the end of every frame.
        if (nextObject != null && Vector3.Distance(transform.position, nextObject.transform.position) > 4)
        {
            transform.Rotate(0, randomrot, 0);
        }


        yield return new WaitForFixedUpdate();
        // Each pass launches a fresh copy of itself, so the chain keeps running until
        // StopCoroutine with this name ends it.
        StartCoroutine("startRotating");
    }


    void Start()
    {
        _timer = 0;
        _timeStamp = 0;
        _comboValue = 1;
        _ballRigidbody = GetComponent<Rigidbody>();
        GameController.instance.MaxBallHeight = transform.position.y;

        if (CurrentActiveObject != null)
        {
            rend = CurrentActiveObject.GetComponent<Renderer>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while rend is unset. It applies currentMat to the active object and to every
        // direct child, and each child must have a Renderer.
        if (rend == null && CurrentActiveObject != null)
        {
            rend = CurrentActiveObject.GetComponent<Renderer>();
            rend.material = currentMat;
            foreach (Transform child in transform)
            {
                child.GetComponent<Renderer>().material = currentMat;
            }
        }



        if (GameController.instance.GameInPlay)
        {
            if (transform.position.y > GameController.instance.MaxBallHeight)
            {
                GameController.instance.MaxBallHeight = transform.position.y;
            }

            if (!collidingwithhurdle && !gamefinished)
            {
                transform.Translate(0, -speed * Time.deltaTime, 0);
            }


            if (CurrentActiveObject != null)
            {
                rend = CurrentActiveObject.GetComponent<Renderer>();
            }

            // Moving 10% of the remaining gap each frame gives a quick fade toward red while the
            // ball is blocked.
            if (collidingwithhurdle)
            {
                rend.materials[0].color = Color.Lerp(rend.materials[0].color, Color.red, 0.1f);
            }

            else 
            if (rend != null)
            {
                rend.materials[0].color = Color.Lerp(rend.materials[0].color, Color.white, 0.1f);
            }
        }

        if (GameController.instance.gameoverTimerstart)
        {
            gameoverTimer += Time.deltaTime;
        }

        // Once the countdown passes the limit, LoseGame fires. MenuController.LoseGame then
        // deactivates this ball, which stops this Update from calling it again.
        if (gameoverTimer > GameController.instance.TimeforGameOver)
        {
            GameController.instance.LoseGame();
        }

        nextObject = PlatformsControllerLevel.Instance.HurdlesGenerated[0];
    }

    private void OnTriggerEnter(Collider other)
    {
        if (GameController.instance.GameInPlay)
        {
            if (other.gameObject.tag == "hurdle")
            {
                collidingwithhurdle = true;
                GameController.instance.gameoverTimerstart = true;
                GameController.instance.Perfect = false;
                SimpleCameraShake.Instance.StartShake();
            }

            // The finish line ends play and clears the countdown, so no loss follows the win.
            if (other.gameObject.tag == "Finish")
            {
                GameController.instance.StopGame();
                GameController.instance.WinGame();
                GameController.instance.gameoverTimerstart = false;
                instance.gameoverTimer = 0;
                return;
            }
        }
    }


    public void StopGameBallStatus()
    {
        _ballRigidbody.isKinematic = true;
    }

    public void SetBallToStartingPosition()
    {
        GameController.instance.MaxBallHeight = transform.position.y;
    }
}
