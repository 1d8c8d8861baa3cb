/*
 * Keeps music playback and the toggle icon in line with an on/off flag saved in PlayerPrefs under
 * PREF_AUDI, where 1 means on and 0 means off.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioBtn : MonoBehaviour
{
    public Image imgSpot;
    public Sprite OnImg;
    public Sprite OffImg;
    public string playlistName;

    [SerializeField] private AudioSource audioSource;

    private string PREF_AUDI = "AUDIO_STATE";

    private void OnEnable() {
        // A missing key counts as a first run. Audio defaults to on, and the flag is written so
        // that later reads find it.
        if (!PlayerPrefs.HasKey(PREF_AUDI))
        {
            PlayerPrefs.SetInt(PREF_AUDI, 1);
            imgSpot.sprite = OnImg;
            // Play is guarded so that re-enabling a source that is already playing does not
            // restart the track.
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
        else
        {
            if (PlayerPrefs.GetInt(PREF_AUDI) == 0)
            {
                imgSpot.sprite = OffImg;
                audioSource.Stop();
            }
            else
            {
                imgSpot.sprite = OnImg;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            }
        }
    }

    public void BtnClicked()
    {
        // Flips the stored flag and applies the new state at once. Any stored value other than 0
        // counts as on.
        if (PlayerPrefs.GetInt(PREF_AUDI) == 0)
        {
            imgSpot.sprite = OnImg;
            PlayerPrefs.SetInt(PREF_AUDI, 1);
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
        else
        {
            imgSpot.sprite = OffImg;
            PlayerPrefs.SetInt(PREF_AUDI, 0);
            audioSource.Stop();
        }
    }
}
