using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public enum TutorialState
{
    Off,
    InProcess,
    End
}
[System.Serializable]
public struct TutorialStage
{
	public RectTransform TextPosition;
	public string MessageText;
	public RectTransform ArrowPosition;
}
/// <summary>
/// Компонент для туториала.
/// В иерархии является пустым объектом с таким компонентом, и всеми нужными панельками и кнопками
/// </summary>
public class Tutorial : MonoBehaviour 
{
	private TutorialState state;

	public TutorialState State
	{
		get { return state; }
	}
	/// <summary>
	/// Панели для туториала.
	/// Поставьте их упорядоченными и выключенными заранее для легкости настройки
	/// </summary>
	public GameObject BackPanel;					//Задняя панель
	public GameObject PanelSources;					//Родительская панель с дочерними панелями
	public Text HelpText;							//Текст на панели
	public RectTransform HelpRect;					//Положение панели с текстом
	public RectTransform ArrowRect;					//Положение стрелочки
	public TutorialStage[] stages;					//Количество панелей с описанием туториала и нужным функционалом
	public static Tutorial Instance { get ; private set;}	//Ссылка на себя
    [Header("Old")]
    public GameObject[] panels;

    public List<string> typesWhiteList; // список типов юнитов, которые будут отображаться в режиме вида(для фильтров)

	LANRIDOR.GameManager.GameState stateOnEnabling;
	float timeScaleOnEnabling;
	int currentPanel;
	/// <summary>
	/// Показывает нужное описание при включении панели
	/// </summary>
	void OnEnable()
	{
		// Saved so NextPanel can restore the game state and time scale when the tutorial ends.
		stateOnEnabling = LANRIDOR.GameManager.Instance.state;
		timeScaleOnEnabling = Time.timeScale;
		currentPanel = 0;
		state = TutorialState.Off;

		if (PanelSources)
		{
			// Если папнелей больше 0 - выключаем время
			if (Time.timeScale > 0)
			{
				Time.timeScale = 0;
			}
			// Включаем заднюю панель и родительскую
			if (BackPanel)
			{
				BackPanel.SetActive(true);
			}
			PanelSources.SetActive(true);
			// Обновляем панели
			UpdatePanels();
		}
        else
        {
			// With no PanelSources there is nothing to show, so the tutorial ends right away and
			// hands control back to GameManager.
			state = TutorialState.End;
			LANRIDOR.GameManager.Instance.ExitTutorial();
        }
	}
	/// <summary>
	/// Устанавливает ссылку на себя и удаляет меня, если уже есть такой
	/// </summary>
	void Awake()
	{
		// Awake runs before OnEnable. A second Tutorial destroys its whole GameObject.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	/// <summary>
	/// Настраиваем позиции и текст панелей
	/// </summary>
	void UpdatePanels()
	{
		// A finished tutorial stays ended while stage 0 is loaded again.
		if (state != TutorialState.End)
			state = TutorialState.InProcess;
        // stages must have an entry at currentPanel. A null ArrowPosition or TextPosition leaves
        // the arrow or the text panel where it was.
        if (stages[currentPanel].ArrowPosition)
        {
			ArrowRect.localPosition = stages[currentPanel].ArrowPosition.localPosition;
			ArrowRect.localRotation = stages[currentPanel].ArrowPosition.localRotation;
		}

        if (stages[currentPanel].TextPosition)
        {
			HelpRect.localPosition = stages[currentPanel].TextPosition.localPosition;
        }
		HelpText.text = stages[currentPanel].MessageText;
	}
	/// <summary>
	/// Переходит к следующей панели
	/// </summary>
	public void NextPanel()
	{
		currentPanel++;
		// The end is counted against stages, which hold the text and positions.
		if (currentPanel >= stages.Length)
		{
			currentPanel = 0;
			if (BackPanel)
			{
				BackPanel.SetActive(false);
			}
			state = TutorialState.End;
            // If the tutorial was enabled outside Tutorial state, it restores time and the saved
            // state itself. Otherwise GameManager.ExitTutorial takes over.
            if (stateOnEnabling != LANRIDOR.GameManager.GameState.Tutorial)
            {
				Time.timeScale = timeScaleOnEnabling;
				this.gameObject.SetActive(false);
				LANRIDOR.GameManager.Instance.SetGameState(stateOnEnabling);
            }
            else
            {
				LANRIDOR.GameManager.Instance.ExitTutorial();
            }

		}
		// Also runs after the end, so stage 0 is loaded again for the next time.
		UpdatePanels();
	}
}
