// Stand-in for the ad network's GBNHZshow, which shows interstitial ads (not the real SDK; see README).
// No ad is shown: each Show is counted per placement and printed.
using System.Collections.Generic;
using UnityEngine;

public class GBNHZshow : MonoBehaviour
{
	private static GBNHZshow _instance;

	// Host/test side: how many times each placement was shown.
	public Dictionary<string, int> Shows { get; } = new Dictionary<string, int>();

	public static GBNHZshow Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GBNHZshow>();
				if (_instance == null)
				{
					_instance = new GameObject("GBNHZshow").AddComponent<GBNHZshow>();
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	public void Show(string placement)
	{
		int count;
		Shows.TryGetValue(placement, out count);
		Shows[placement] = count + 1;
		Debug.Log("GBNHZshow: would show an ad at placement " + placement);
	}

	// Host/test side: how many times that placement was shown.
	public int ShowCount(string placement)
	{
		int count;
		Shows.TryGetValue(placement, out count);
		return count;
	}
}
