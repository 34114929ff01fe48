/*
 * A serializable mission task whose constructor sets the target count and the display name by
 * type. Activate raises a target of 0 to 1, spawns targetObject if it is set, and shows the
 * starting progress. SetProgress adds counts of the matching type and refreshes MissionManager's
 * text. Once progress reaches the target, it pays 50 money and moves Mission to the next task.
 */
using System;
using UnityEngine;

[Serializable]
public class Task
{
    public string name;
    private bool completed;
    public TaskType type;
    public int difficulty;
    public GameObject targetObject;
    [SerializeField] private int progress;
    public int neededProgress = 1;

    public Task(TaskType _type, int _difficulty)
    {
        difficulty = _difficulty;
        type = _type;
        switch (type)
        {
            case TaskType.Eat:
                // Integer Random.Range excludes the maximum: difficulty 5 gives 1 to 4, and
                // difficulty 1 gives 1.
                neededProgress = UnityEngine.Random.Range(1, difficulty);
                name = "Eat " + neededProgress + " times";
                break;
            case TaskType.KillPeacefulAnimal:
                neededProgress = UnityEngine.Random.Range(1, difficulty);
                name = "Kill " + neededProgress + " peaceful animals";
                break;
            case TaskType.KillPredator:
                neededProgress = UnityEngine.Random.Range(1, difficulty);
                name = "Kill " + neededProgress + " predators";
                break;
            case TaskType.KillBoss:
                name = "Kill Boss";
                neededProgress = 1;
                break;
            default:
                name = string.Empty;
                // Other types get an empty name and a target of 0, which Activate raises to 1.
                neededProgress = 0;
                break;
        }
    }

    public bool Completed
    {
        get
        {
            return completed;
        }
    }

    /// <summary>
    /// Сбрасывает прогресс задания.
    /// </summary>
    public void ResetProgress()
    {
        progress = 0;
    }

    /// <summary>
    /// Увеличивает прогресс задания на значение count, если тип задания совпадает с progressType.
    /// </summary>
    /// <param name="progressType"></param>
    /// <param name="count"></param>
    /// <returns>True если задание завершено, иначе false.</returns>
    public bool SetProgress(TaskType progressType, int count)
    {
        if (type == progressType)
        {
            progress += count;
        }
        // A target of 0 shows empty text; otherwise the text reads like 2/3.
        MissionManager.Instance.SetProgress(name, neededProgress != 0 ? progress + "/" + neededProgress : string.Empty);
        // The check runs even when the type does not match, so a None or 0 call can still report
        // completion.
        if (progress >= neededProgress)
        {
            LANRIDOR.GameManager.Instance.AddMoney(50);
            Mission.Instance.NextTask();
            return true;
        }
        return false;
    }

    public Task Activate()
    {
        // Without this, a target of 0 would complete the moment the task is activated, since 0
        // progress already meets it.
        if (neededProgress < 1)
        {
            neededProgress = 1;
        }
        SpawnObjects();
        // Adds nothing and only pushes the current progress text to MissionManager.
        SetProgress(TaskType.None, 0);
        return this;
    }

    private void SpawnObjects()
    {
        if (targetObject != null)
        {
            UnityEngine.Object.Instantiate(targetObject);
        }
    }
}
