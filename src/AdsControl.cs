/*
 * Singleton that, outside scene 0, calls GBNHZshow.Instance.Show at most once per `seconds` of
 * real time, and only once the player has gone 10 seconds without damage. Awake disables extra
 * copies and starts the timer, and Start caches the player's Health that Update reads.
 */
using UnityEngine;

public class AdsControl : MonoBehaviour
{
    private int countPauses;
    private int countUpgrades;
    private int countWinLose;
    private static AdsControl _instance;

    private static float lastAds;

    [Range(30, 360)]
    public float seconds = 150;
    public static float lastFreeModeAds;
    Health playerHealth;

    public static AdsControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdsControl>();

                // объект на сцене не найден
                if (_instance == null)
                {
                    GameObject go = new GameObject("AdsControl", typeof(AdsControl));
                    _instance = go.GetComponent<AdsControl>();
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        // A duplicate deactivates its whole GameObject, not just this component.
        if (_instance == null)
            _instance = this;
        else if (_instance != this)
            gameObject.SetActive(false);
        lastFreeModeAds = Time.realtimeSinceStartup;
    }

    void Start()
    {
        countWinLose = PlayerPrefs.GetInt("countWinLose", 0);
        playerHealth = Player.Instance.GetAbility<Health>();
    }

    public void Update()
    {
        if (Application.loadedLevel != 0)
        {
            // Real time ignores timeScale. Example: with seconds 150 and the timer set at 10, this
            // fires after 160 s if the last damage was more than 10 s earlier.
            if (lastFreeModeAds + seconds < Time.realtimeSinceStartup && playerHealth.lastDamage + 10f < Time.realtimeSinceStartup)
            {
                // The timer is reset before the null check, so the interval restarts even when no
                // GBNHZshow exists.
                lastFreeModeAds = Time.realtimeSinceStartup;
                if (GBNHZshow.Instance)
                {
                    GBNHZshow.Instance.Show("missiontrigger1");
                }
            }
        }
    }
}
