using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
	/// <summary>
	/// Keeps the game state (play, tutorial, lose), the coins and the info messages.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		public enum GameState
		{
			Play,
			Tutorial,
			Lose
		}

		static GameManager instance;

		/// <summary>
		/// Lazy scene lookup. Returns null if no GameManager is present.
		/// </summary>
		public static GameManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<GameManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Sheet id of the cloud balance sheets (Animal and AbilitiesShop read it).
		/// </summary>
		public static string balanceSheetId = "balance";

		// The coins live in PlayerPrefs under this key.
		const string moneyKey = "money";

		public GameState state;

		[Header("Map")]
		public Transform mapMarksContainer;

		[Header("Info")]
		public Text infoText;
		public float infoTime = 2f;

		[Header("Lose")]
		public GameObject losePanel;

		Coroutine infoCoroutine;

		public int Money
		{
			get { return PlayerPrefs.GetInt(moneyKey, 0); }
		}

		void Start()
		{
			ShowMoney();
		}

		public void SetGameState(GameState newState)
		{
			state = newState;
		}

		/// <summary>
		/// Ends the tutorial: its object is hidden, time runs again and the game is played.
		/// </summary>
		public void ExitTutorial()
		{
			if (Tutorial.Instance != null)
			{
				Tutorial.Instance.gameObject.SetActive(false);
			}
			Time.timeScale = 1f;
			SetGameState(GameState.Play);
		}

		public void AddMoney(int amount)
		{
			SaveMoney(Money + amount);
		}

		/// <summary>
		/// Takes the price only when there are enough coins.
		/// </summary>
		public bool Buy(int price)
		{
			int money = Money;
			if (money < price)
			{
				return false;
			}
			SaveMoney(money - price);
			return true;
		}

		void SaveMoney(int money)
		{
			PlayerPrefs.SetInt(moneyKey, money);
			PlayerPrefs.Save();
			ShowMoney();
		}

		void ShowMoney()
		{
			if (UIController.Instance != null)
			{
				UIController.Instance.SetMoney(Money);
			}
		}

		public void ShowInfo(string text)
		{
			ShowInfo(text, infoTime);
		}

		/// <summary>
		/// Shows the text for the seconds given; a new message replaces the old one.
		/// </summary>
		public void ShowInfo(string text, float seconds)
		{
			if (infoText == null)
			{
				return;
			}
			if (infoCoroutine != null)
			{
				StopCoroutine(infoCoroutine);
			}
			infoText.text = text;
			infoText.gameObject.SetActive(true);
			infoCoroutine = StartCoroutine(HideInfoCoroutine(seconds));
		}

		IEnumerator HideInfoCoroutine(float seconds)
		{
			// Real time, so a message also goes away while the game is paused.
			yield return new WaitForSecondsRealtime(seconds);
			infoText.gameObject.SetActive(false);
			infoCoroutine = null;
		}

		/// <summary>
		/// The player died: the lose panel is shown.
		/// </summary>
		public void Lose()
		{
			SetGameState(GameState.Lose);
			if (losePanel != null)
			{
				losePanel.SetActive(true);
			}
		}

		/// <summary>
		/// The player lives again with full health, and the game goes on.
		/// </summary>
		public void Resurrect()
		{
			if (Player.Instance != null)
			{
				Health health = Player.Instance.GetAbility<Health>();
				if (health != null)
				{
					health.Resurrect();
				}
			}
			if (losePanel != null)
			{
				losePanel.SetActive(false);
			}
			SetGameState(GameState.Play);
		}
	}
}
