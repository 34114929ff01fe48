/*
 * Animates trailing dots after a Text's original content. Each time the object is enabled, a
 * coroutine restarts and adds one dot per pauseTime; after three dots the text resets to the
 * start. Disabling the object stops the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
    private Text loadingText;
    private string startText = string.Empty;
    private string loadText = string.Empty;

    private bool isLoading;

    private Coroutine loadCoroutine;
    private CustomYieldInstruction yiRealtime = new WaitForSecondsRealtime(2);
    private YieldInstruction yi = new WaitForSeconds(2);

    [Range(0.1f, 5)]
    public float pauseTime = 1;

    private void Awake()
    {
        loadingText = GetComponent<Text>();
        if(loadingText)
        {
            startText = loadingText.text;
        }
    }

    private void OnEnable()
    {
        if (loadingText)
        {
            // These are rebuilt on every enable so a changed pauseTime takes effect; the 2-second
            // defaults only last until the first enable.
            yiRealtime = new WaitForSecondsRealtime(pauseTime);
            yi = new WaitForSeconds(pauseTime);
            isLoading = true;
            if (loadCoroutine != null)
            {
                StopCoroutine(loadCoroutine);
            }
            loadCoroutine = StartCoroutine(LoadText());
        }
    }

    private void OnDisable()
    {
        if (isLoading == true)
        {
            StopCoroutine(loadCoroutine);
            loadCoroutine = null;
            isLoading = false;
        }
    }

    private IEnumerator LoadText()
    {
        int dotNums = 0;
        loadText = startText;
        loadingText.text = loadText;
        // WaitForSeconds does not advance while timeScale is 0, so a paused game needs the
        // realtime wait. The choice is made once per run.
        bool isTimeScaleZero = Time.timeScale == 0;

        while (isLoading == true)
        {
            if (isTimeScaleZero == true)
            {
                yield return yiRealtime;
            }
            else
            {
                yield return yi;
            }
            dotNums++;
            // With pauseTime 1 the text shows one dot at 1 s, two at 2 s and three at 3 s. At 4 s
            // it resets to the plain text, so the cycle has four steps.
            if (dotNums <= 3)
            {
                loadText += ".";
            }
            else
            {
                loadText = startText;
                dotNums = 0;
            }
            loadingText.text = loadText;
        }
    }
}
