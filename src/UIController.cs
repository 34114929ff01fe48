/*
 * Drives the HUD through a singleton that is cached lazily. It writes money to every counter text,
 * toggles the main buttons, and runs progress bars and a full-screen fade with coroutines. The
 * shared progressBar is driven either by ShowProgress, which sets the target at once and hides the
 * bar after duration, or by ShowProgressBar, which fills linearly and hides the bar one second
 * after duration. One progressBarCoroutine handle is kept, so each of these calls stops the
 * previous run. NewProgressBar clones the template instead. With ignoreTimeScale, times come from
 * Time.realtimeSinceStartup, so bars keep moving while Time.timeScale is 0; FadeTo always uses
 * real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    static UIController instance;

    public Text[] moneyCounters;
    public LayoutGroup progressBarsContainer;
    public StatBar templateProgressBar;
    public Image fadeScreen, damageFader;

    public StatBar progressBar;
    public Image progressBarIcon;
    Coroutine fadeCoroutine;

    Coroutine progressBarCoroutine;

    public GameObject mainButtons;

    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }

            return instance;
        }
    }

    public void SetMoney(int money)
    {
        // The money is converted to text once, and the same string goes to every counter.
        string moneyString = money.ToString();
        foreach (Text t in moneyCounters)
        {
            t.text = moneyString;
        }
    }

    public void SetMainButtons(bool isActive)
    {
        if (mainButtons)
        {
            mainButtons.SetActive(isActive);
        }
    }

    /// <summary>
    /// Spawns an independent bar from the template. These bars are not tracked, so ShowProgress and
    /// ResetProgressBar never stop them. Each one is destroyed one second after duration ends.
    /// </summary>
    public void NewProgressBar(Sprite sprite, float startValue, float targetValue, 
        float duration, bool ignoreTimeScale)
    {
        StatBar newBar = Instantiate(templateProgressBar.gameObject).GetComponent<StatBar>();
        // Assigning parent through the property keeps the world transform, which changes local
        // scale, so the template's local scale is restored on the next line.
        newBar.transform.parent = progressBarsContainer.transform;
        newBar.transform.localScale = templateProgressBar.transform.localScale;
        // The width is set at once so the clone starts at startValue instead of easing from the
        // template's width.
        newBar.FillRaw(startValue);
        if (newBar.icon != null)
        {
            newBar.icon.sprite = sprite;
        }
        // Only the upper bound is clamped, so 1.4 becomes 1, while values below 0 pass through
        // unchanged.
        if (targetValue > 1)
        {
            targetValue = 1;
        }

        newBar.gameObject.SetActive(true);
        // The coroutine runs on this component, so deactivating the UIController's object stops
        // the fill and the later Destroy of the clone.
        StartCoroutine(ProgressBarCoroutine(newBar, startValue, targetValue, 
            duration, ignoreTimeScale));
    }

    public void ShowProgress(Sprite sprite, float targetValue,
        float duration, bool ignoreTimeScale)
    {
        // Stopping the earlier run leaves the bar in whatever active state and fill it had at that
        // moment.
        if (progressBarCoroutine != null) StopCoroutine(progressBarCoroutine);

        progressBarIcon.sprite = sprite;
        if (targetValue > 1)
        {
            targetValue = 1;
        }

        progressBarCoroutine = StartCoroutine(ProgressCoroutine(
            targetValue, duration, ignoreTimeScale));
    }

    public void ResetProgressBar(Sprite sprite, float value)
    {
        if (progressBarCoroutine != null) StopCoroutine(progressBarCoroutine);

        progressBarIcon.sprite = sprite;
        // FillRaw sets the width at once, while fillAmount stays as it was; StatBar.Update then
        // eases the width toward fillAmount on later frames.
        progressBar.FillRaw(value);
    }

    public void ShowProgressBar(Sprite sprite, float startValue, float targetValue,
        float duration, bool ignoreTimeScale)
    {
        if (progressBarCoroutine != null) StopCoroutine(progressBarCoroutine);

        progressBar.FillRaw(startValue);
        progressBarIcon.sprite = sprite;
        if (targetValue > 1)
        {
            targetValue = 1;
        }

        progressBarCoroutine = StartCoroutine(ProgressBarCoroutine(
            startValue, targetValue, duration, ignoreTimeScale));
    }

    private IEnumerator ProgressCoroutine(float targetValue, float duration,
        bool ignoreTimeScale)
    {
        // The start time comes from the same clock the wait uses below, scaled or real.
        float t = !ignoreTimeScale ? Time.time : Time.realtimeSinceStartup;
        progressBar.gameObject.SetActive(true);
        // The fill is not animated here; StatBar.Update eases the width toward this target.
        progressBar.fillAmount = targetValue;

        if (ignoreTimeScale)
        {
            while (t + duration > Time.realtimeSinceStartup)
            {
                yield return null;
            }
        } else
        {
            // WaitForSeconds uses scaled time, so at timeScale 0 the bar stays shown until time
            // resumes.
            yield return new WaitForSeconds(duration);
        }

        progressBar.gameObject.SetActive(false);
    }

    private IEnumerator ProgressBarCoroutine(
        float startValue, float targetValue, float duration, bool ignoreTimeScale)
    {
        float t = !ignoreTimeScale ? Time.time : Time.realtimeSinceStartup;
        progressBar.gameObject.SetActive(true);
        while (t + duration > (!ignoreTimeScale ? Time.time : Time.realtimeSinceStartup))
        {
            float currentTime = (!ignoreTimeScale ? Time.time : Time.realtimeSinceStartup);
            // Example: duration 2, start 0.2, target 1, 0.5 s elapsed gives timeProgress 0.25 and
            // a fill of 0.2 + 0.8 × 0.25 = 0.4. With duration 0 the loop condition is false at
            // once, so there is no division.
            float timeProgress = (currentTime - t) / duration;
            float progress = startValue + (targetValue - startValue) * timeProgress;
            progressBar.fillAmount = progress;
            yield return null;
        }
        // Keeps the bar visible for one more second after the fill period.
        while (t + duration + 1f > (!ignoreTimeScale ? Time.time : Time.realtimeSinceStartup))
        {
            yield return null;
        }

        progressBar.gameObject.SetActive(false);
    }

    private IEnumerator ProgressBarCoroutine(StatBar targetBar,
        float startValue, float targetValue, float duration, bool ignoreTimeScale)
    {
        float t = !ignoreTimeScale ? Time.time : Time.realtimeSinceStartup;
        targetBar.gameObject.SetActive(true);
        while (t + duration > (!ignoreTimeScale ? Time.time : Time.realtimeSinceStartup))
        {
            float currentTime = (!ignoreTimeScale ? Time.time : Time.realtimeSinceStartup);
            float timeProgress = (currentTime - t) / duration;
            float progress = startValue + (targetValue - startValue) * timeProgress;
            targetBar.fillAmount = progress;
            if (targetBar.timer != null)
            {
                // The text shows the remaining time, duration minus elapsed, truncated toward
                // zero: with duration 5 and 1.3 s elapsed it shows 3.
                targetBar.timer.text = ((int)(duration - timeProgress * duration)).ToString();
            }
            yield return null;
        }

        while (t + duration + 1f > (!ignoreTimeScale ? Time.time : Time.realtimeSinceStartup))
        {
            yield return null;
        }

        // The whole clone is destroyed, not just hidden.
        Destroy(targetBar.gameObject);
    }

    public void FadeTo(Color color, float duration)
    {
        // FadeCoroutine reads the current colour when it starts, so an interrupted fade continues
        // from where it stopped.
        if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);

        fadeCoroutine = StartCoroutine(FadeCoroutine(color, duration));
    }

    private IEnumerator FadeCoroutine(Color color, float duration)
    {
        Color originColor = fadeScreen.color;
        // Real time is used so fades still run while Time.timeScale is 0.
        float t = Time.realtimeSinceStartup;
        while (t + duration > Time.realtimeSinceStartup)
        {
            float progress = (Time.realtimeSinceStartup - t) / duration;
            fadeScreen.color = Color.Lerp(originColor, color, progress); 
            yield return null;
        }

        // The loop ends before progress reaches 1, so the exact target colour is set here.
        fadeScreen.color = color;
    }
}
