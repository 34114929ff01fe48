using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for managing settings.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Uses an instance already in the scene. If there is none, it creates a new GameObject that
    /// holds one.
    /// </summary>
    private static SettingsManager instance;

    public static SettingsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SettingsManager>();
                if (instance == null) instance = new GameObject("SettingsManager", typeof(SettingsManager)).GetComponent<SettingsManager>();
            }
            return instance;
        }
    }
    #endregion

    #region GUI
    [Header("GUI")]
    public Slider soundSlider;

    public Slider musicSlider;
    #endregion

    [Header("Sounds")]
    /// <summary>
    /// Sound audio source.
    /// </summary>
    public AudioSource[] soundEffects;

    /// <summary>
    /// Background music audio source.
    /// </summary>
    public AudioSource music;

    /// <summary>
    /// Volume for sounds.
    /// </summary>
    public float soundVolume = 1;

    /// <summary>
    /// Volume for background music.
    /// </summary>
    public float musicVolume = 1;

    [Header("Controls")]
    /// <summary>
    /// Sensitivity for joystick. Min - 0, Max - 1.
    /// </summary>
    [Range(0f, 1f)]
    public float sensitivity = 0.5f;

    private void Awake()
    {
        LoadPlayerPrefs();
    }

    private void Start()
    {
        // loadedLevel is the build index. Scene 0 always starts with time running, even after a
        // pause.
        if (Application.loadedLevel == 0)
        {
            Time.timeScale = 1;
        }
    }


    /// <summary>
    /// Load settings if they are exist.
    /// </summary>
    private void LoadPlayerPrefs()
    {
        // Without saved values both volumes default to 1. Both sliders must be assigned before
        // this runs.
        soundVolume = PlayerPrefs.GetFloat("soundVolume", 1);
        musicVolume = PlayerPrefs.GetFloat("musicVolume", 1);
        soundSlider.value = soundVolume;
        musicSlider.value = musicVolume;
    }
}
