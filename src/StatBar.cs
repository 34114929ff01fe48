using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Компонент для баров прогресса со статами.
/// Скрипт висит на самом баре, соответственно нужная ссылка тоже на бар.
/// </summary>
public class StatBar : MonoBehaviour
{
    public Image bar;
    public Image fader;
    public Image icon;

    public Text timer;
    public float startTime, endTime;

    /// <summary>
    /// Хранит ссылку на текущую анимацию смены стата
    /// </summary>
    private Coroutine faderCoroutine;
    public Vector2 originSize;
    [Range(0, 1)]
    public float fillAmount = 1;

    private void Awake()
    {
        // A nonzero originSize set in the inspector is kept. Otherwise the bar's width at wake
        // counts as full.
        if (originSize.x == 0 || originSize.y == 0)
        {
            originSize = bar.rectTransform.sizeDelta;
        }
        if (timer != null)
        {
            startTime = Time.time;
        }
    }

    private void Update()
    {
        // Плавно заполняем шкалу до кол-ва от 0 до 1
        Vector2 size = bar.rectTransform.sizeDelta;
        // Closes about 8 × dt of the remaining gap each frame, roughly 13% at 60 fps. Unscaled
        // time keeps it moving while timeScale is 0.
        size.x = Mathf.Lerp(size.x, fillAmount * originSize.x, Time.unscaledDeltaTime * 8f);
        bar.rectTransform.sizeDelta = size;
        if (fader != null)
        {
            UpdateFader();
        }
    }

    /// <summary>
    /// Переменная для фейдера
    /// </summary>
    private float faderTimer;

    /// <summary>
    /// Below a quarter full, alpha pulses as sin/2 + 0.5 over 0..π: 0.5, then up to 1, then back to
    /// 0.5, once every π seconds.
    /// </summary>
    private void UpdateFader()
    {
        if (fillAmount < 0.25f)
        {
            faderTimer += Time.unscaledDeltaTime;
            if (faderTimer >= Mathf.PI)
            {
                faderTimer -= Mathf.PI;
            }

            Color faderColor = Color.white;
            faderColor.a = Mathf.Sin(faderTimer) / 2 + 0.5f;
            fader.color = faderColor;
        }
        else
        {
            fader.color = Color.white;
        }
    }

    /// <summary>
    /// Sets the width at once and leaves fillAmount unchanged, so Update then eases the width back
    /// toward fillAmount.
    /// </summary>
    public void FillRaw(float fillValue)
    {
        if (originSize.x == 0 || originSize.y == 0)
        {
            originSize = bar.rectTransform.sizeDelta;
        }
        Vector2 size = bar.rectTransform.sizeDelta;
        size.x = fillValue * originSize.x;
        bar.rectTransform.sizeDelta = size;
    }
}
