/*
 * Gives scripts one shared, lazily found scene object that holds the prefabs they spawn, so they
 * need no references of their own.
 */
using UnityEngine;

/// <summary>
/// The prefabs that the scripts spawn at run time.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
	static GamePrefabs instance;

	public static GamePrefabs Instance
	{
		get
		{
			// The scene is searched again while none is found or the cached one was destroyed;
			// with none in the scene, Instance is null.
			if (instance == null)
			{
				instance = FindObjectOfType<GamePrefabs>();
			}
			return instance;
		}
	}

	[Header("World")]
	public Bot[] bots;
	public Food[] fruits;
	public GameObject[] allys;
	public GameObject mapMark;

	[Header("Allies and young")]
	public GameObject ghostAlly;
	public GameObject childBot;
	public GameObject makeChildParticles;
	public GameObject childGrowUpParticles;

	[Header("Shop")]
	[Tooltip("Camera of a shop item's mannequin; its first child is the mannequin's place.")]
	public GameObject mannequinCamera;
}
