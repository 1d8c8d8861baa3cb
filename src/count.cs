/*
 * Times the gap between ad requests. Each Start re-arms the "bo" flag. While the flag is cleared,
 * scaled time adds up in the saved "con" value, and reaching 90 seconds re-arms it.
 */
using UnityEngine;
using UnityEngine.UI;

public class count : MonoBehaviour
{
    private float s;
    void Start()
    {
        PlayerPrefs.SetInt("bo", 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.GetInt("bo") == 0)
        {
            PlayerPrefs.SetFloat("con", PlayerPrefs.GetFloat("con") + Time.deltaTime);
            Debug.LogError("开始计时");

        }

        if (PlayerPrefs.GetFloat("con") >= 90f)
        {
            PlayerPrefs.SetFloat("con", 0f);
            PlayerPrefs.SetInt("bo", 1);
        }
    }
}
