/*
 * Sends analytics events for the More Games and Review buttons, each only when a LANRIDORFlurry
 * instance exists.
 */
using UnityEngine;

public class GameSceneFlurryEvents : MonoBehaviour
{
    public void MoreGamesButtonClick()
    {
        if (LANRIDORFlurry.Instance) LANRIDORFlurry.Instance.pSetEventStr("Tap More Games PW");
    }

    public void ReviewButtonClick()
    {
        if (LANRIDORFlurry.Instance)
            LANRIDORFlurry.Instance.pSetEventStr("Tap Review App PW");
    }
}
