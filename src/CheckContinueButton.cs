/*
 * Wires a continue button to a rewarded video. When enabled it refreshes the dead-animal image and
 * subscribes Resurrect to the reward component's video event, and it unsubscribes on disable.
 * Resurrect revives the player through GameManager and records an analytics event.
 */
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

public class CheckContinueButton : MonoBehaviour
{
    public ShopItem DeadAnimalImage;

    private GBNHZbtnReward reward;
    private bool isActive;

    private void OnEnable()
    {
        if (DeadAnimalImage != null)
        {
            DeadAnimalImage.OnStart();
        }

        reward = GetComponent<GBNHZbtnReward>();
        isActive = reward != null;
        if (reward)
        {
            reward.onShowRewardedVideo += Resurrect;
        }

        // The button stays shown only while its object has a reward button.
        gameObject.SetActive(isActive);
    }

    private void OnDisable()
    {
        if (reward)
        {
            reward.onShowRewardedVideo -= Resurrect;
        }
    }

    private void Resurrect()
    {
        // Only reward type 1 revives; other reward types reach this handler but do nothing.
        if (isActive == true && GameManager.Instance != null && reward.rewardType == 1)
        {
            GameManager.Instance.Resurrect();
            if (LANRIDORFlurry.Instance)
            {
                LANRIDORFlurry.Instance.pSetEventStr("Use Ressurection");
            }
        }
    }
}
