/*
 * Shows a cooldown on a button through this object's Image. SetTimer sets the end time to now plus
 * xTime × CD_multiplier. While that end time is ahead, each LateUpdate shows the Image, makes the
 * parent Button non-interactable, and fills the Image with the remaining fraction. Start must have
 * found the parent Button first.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnCd : MonoBehaviour
{
    
    public    float timer = 0;

    public float duration;
    public float startTimer;

    public int water, energy;

    public float CD_multiplier = 1f;
    
    Button button;

    
    // Use this for initialization
    void Start()
    {
        
        button = transform.parent.GetComponent<Button>();

    }
    
    // Update is called once per frame
    void LateUpdate()
    {

        if (timer > Time.time)
        {

            GetComponent<Image>().enabled = true;
            button.interactable = false;
        }
        else
            button.interactable = true;

        GetComponent<Image>().fillAmount = (timer - Time.time) / duration;

           
    }
    
    public void SetTimer(float xTime)
    {
        duration = xTime * CD_multiplier;
        startTimer = Time.time;
        timer = Time.time + duration;

    }
    
}
