// Stand-in for the ad network's GBNHZbtnReward, the button that shows a rewarded video (not the real SDK; see README).
// No video is shown: pressing the button raises onShowRewardedVideo as a watched video would.
using System;
using UnityEngine;

public class GBNHZbtnReward : MonoBehaviour
{
	public int rewardType;

	public event Action onShowRewardedVideo;

	// The method the Button is wired to.
	public void ShowRewardedVideo()
	{
		Debug.Log("GBNHZbtnReward: rewarded video " + rewardType + " watched");
		if (onShowRewardedVideo != null)
			onShowRewardedVideo();
	}
}
