using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the mission's tasks one after another. Kills, meals and the like reach the current task
/// through Progress.
/// </summary>
public class Mission : MonoBehaviour
{
	static Mission instance;

	public static Mission Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Mission>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The task list: each entry gives the type, difficulty and target object of a task, and a
	/// name for the types that Task does not name itself.
	/// </summary>
	public List<Task> tasks;

	Task currentTask;
	int taskIndex = -1;

	public Task CurrentTask
	{
		get { return currentTask; }
	}

	void Start()
	{
		StartMission();
	}

	/// <summary>
	/// Starts again from the first task.
	/// </summary>
	public void StartMission()
	{
		currentTask = null;
		taskIndex = -1;
		NextTask();
	}

	public static void Progress(TaskType type, int count = 1)
	{
		if (Instance != null && Instance.currentTask != null)
		{
			Instance.currentTask.SetProgress(type, count);
		}
	}

	/// <summary>
	/// A fresh Task is made for each step, so a restarted mission starts from zero progress.
	/// After the last task none is current.
	/// </summary>
	public void NextTask()
	{
		taskIndex++;
		if (tasks == null || taskIndex >= tasks.Count)
		{
			currentTask = null;
			if (MissionManager.Instance != null)
			{
				MissionManager.Instance.SetProgress(string.Empty, string.Empty);
			}
			return;
		}

		Task entry = tasks[taskIndex];
		Task task = new Task(entry.type, entry.difficulty);
		if (string.IsNullOrEmpty(task.name))
		{
			task.name = entry.name;
		}
		task.targetObject = entry.targetObject;
		currentTask = task;
		task.Activate();

		// Listeners may complete the new task at once, which moves on to the next one.
		if (MissionManager.Instance != null)
		{
			MissionManager.Instance.OnCurrentMissionTask(task.type);
		}
	}
}
