using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current task of the mission and tells listeners which task has come up.
/// </summary>
public class MissionManager : MonoBehaviour
{
	static MissionManager instance;

	public static MissionManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<MissionManager>();
			}
			return instance;
		}
	}

	public delegate void TaskEvent(TaskType type);

	/// <summary>
	/// Raised with the type of each task that becomes current.
	/// </summary>
	public event TaskEvent CurrentMissionTaskEvent;

	[Tooltip("Mission mode keeps its own saved counts of allies and young.")]
	public bool missionMode;

	public Text taskNameText;
	public Text progressText;

	public void SetProgress(string taskName, string progress)
	{
		if (taskNameText != null)
		{
			taskNameText.text = taskName;
		}
		if (progressText != null)
		{
			progressText.text = progress;
		}
	}

	public void OnCurrentMissionTask(TaskType type)
	{
		if (CurrentMissionTaskEvent != null)
		{
			CurrentMissionTaskEvent(type);
		}
	}

	/// <summary>
	/// Starts the mission again from its first task.
	/// </summary>
	public void Reset()
	{
		if (Mission.Instance != null)
		{
			Mission.Instance.StartMission();
		}
	}
}
