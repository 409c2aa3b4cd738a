using UnityEngine;

public class Show_Ad : MonoBehaviour
{

    public GameObject black_panel;

    /// <summary>
    /// The black panel covers the screen while the interstitial opens; it is hidden after half a
    /// second.
    /// </summary>
    void Awake()
    {
        black_panel.SetActive(true);

        // No interstitial when the IsExtraTime flag is set.
        if (PlayerPrefs.GetInt("IsExtraTime", 0) == 0)
        {
            Ad.ShowInterstitial();
        }

        // Invoke runs on scaled time, so a pause left by an earlier scene is ended first.
        Time.timeScale = 1f;
        Invoke("Disable_Now", 0.5f);
    }

    void Disable_Now()
    {
        // Resets time scale in case an earlier scene left the game paused.
        Time.timeScale = 1f;
        black_panel.SetActive(false);
    }

}
