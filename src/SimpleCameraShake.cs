/*
 * Shakes a camera transform randomly while BallController reports a hurdle collision. Otherwise it
 * eases the camera back to the position recorded in Start. StartShake restarts the Shake
 * coroutine, and Update pulls the camera back on each frame with no collision.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleCameraShake : MonoBehaviour {
    private static SimpleCameraShake instance;
    public float shakeDuration = 0.5f;
    public float shakeMagnitude = 0.1f;
    public Transform shakeCam;
    /// <summary>
    /// Rest position taken from shakeCam in Start, which Update eases toward.
    /// </summary>
    Vector3 startPos= Vector3.zero;
    public bool canshake;
    public static SimpleCameraShake Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SimpleCameraShake>();
            }
            return instance;
        }
    }
    // Use this for initialization
    void Start () {
        startPos = shakeCam.position;
    }
    
    public void StartShake()
    {
        // Stopping first makes a repeat call restart the shake instead of running two at once.
        StopAllCoroutines();
        StartCoroutine("Shake");
    }

    void Update()
    {
        if (BallController.Instance != null && BallController.Instance.collidingwithhurdle == false)
        {
           // Moves 1% of the remaining gap per frame, so a gap of 1 unit shrinks to 0.99, then
           // 0.9801.
           shakeCam.position = Vector3.Lerp(shakeCam.position, startPos, 0.01f);        //转换相机的位置

        }
    }

    IEnumerator Shake()
    {
        float elapsedTime = 0.0f;

        // Ends after shakeDuration or as soon as the collision ends.
        while (elapsedTime < shakeDuration && BallController.Instance.collidingwithhurdle)
        {
            elapsedTime += Time.deltaTime;
            float percentComplete = elapsedTime / shakeDuration;
            // Full strength for the first 75%, then down to zero. With a duration of 0.5 and 0.4
            // elapsed, 4×0.8−3 = 0.2, giving a damper of 0.8.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= shakeMagnitude * damper;
            y *= shakeMagnitude * damper;
            
            // Offsets add onto the current position rather than startPos, so they build up over
            // frames until Update pulls the camera back.
            shakeCam.position = new Vector3(shakeCam.position.x + x, shakeCam.position.y + y, shakeCam.position.z);
            

            yield return null;
        }

    }

}
