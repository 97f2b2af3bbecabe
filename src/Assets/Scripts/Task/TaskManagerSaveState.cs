/*
 * Holds the task manager's saved state (a new-task flag, an additional tasks id and four task
 * lists) and writes and reads it through .NET ISerializable custom serialization. GetObjectData
 * writes each list as a count under its tag, then lets each Task write its own data using that tag
 * and its index. The serialization constructor reads everything back in the same shape. Save and
 * load share the key constants, so changing a key string stops earlier saves from being read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Saved state of the TaskManager and of its country task set ("Fancy" lists).
/// </summary>
[Serializable]
public class TaskManagerSaveState : ISerializable
{
    private const string NEW_TASK = "TASK_NEW_TASK";
    private const string ADDITIONAL_TASKS_ID = "TASK_ADDITIONAL_TASKS_ID";
    private const string ACTIVE_TASKS = "TASK_ACTIVE";
    private const string TASKS_TO_CHOOSE = "TASK_TO_CHOOSE";
    private const string ACTIVE_TASKS_FANCY = "TASK_ACTIVE_FANCY";
    private const string TASKS_TO_CHOOSE_FANCY = "TASK_TO_CHOOSE_FANCY";
    /// <summary>
    /// Format for the count key of a list; for example, ACTIVE_TASKS gives "TASK_ACTIVE_NR".
    /// </summary>
    private const string LIST_NR = "{0}_NR";

    public bool NewTask { get; set; }
    public string AdditionalTasksId { get; set; }
    public List<Task> ActiveTasks { get; set; }
    public List<Task> TasksToChoose { get; set; }
    public List<Task> ActiveTasksFancy { get; set; }
    public List<Task> TasksToChooseFancy { get; set; }

    /// <summary>
    /// Starts with empty lists and an empty id, because SaveTaskList reads list.Count and a null
    /// list could not be saved.
    /// </summary>
    public TaskManagerSaveState()
    {
        AdditionalTasksId = string.Empty;
        ActiveTasks = new List<Task>();
        TasksToChoose = new List<Task>();
        ActiveTasksFancy = new List<Task>();
        TasksToChooseFancy = new List<Task>();
    }

    /// <summary>
    /// Called by the formatter on load. Every key read here must have been written by
    /// GetObjectData, because SerializationInfo throws SerializationException for a name it does
    /// not hold.
    /// </summary>
    public TaskManagerSaveState(SerializationInfo info, StreamingContext context)
    {
        NewTask = info.GetBoolean(NEW_TASK);
        AdditionalTasksId = info.GetString(ADDITIONAL_TASKS_ID);
        ActiveTasks = LoadTaskList(info, ACTIVE_TASKS);
        TasksToChoose = LoadTaskList(info, TASKS_TO_CHOOSE);
        ActiveTasksFancy = LoadTaskList(info, ACTIVE_TASKS_FANCY);
        TasksToChooseFancy = LoadTaskList(info, TASKS_TO_CHOOSE_FANCY);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(NEW_TASK, NewTask);
        info.AddValue(ADDITIONAL_TASKS_ID, AdditionalTasksId);
        SaveTaskList(info, ACTIVE_TASKS, ActiveTasks);
        SaveTaskList(info, TASKS_TO_CHOOSE, TasksToChoose);
        SaveTaskList(info, ACTIVE_TASKS_FANCY, ActiveTasksFancy);
        SaveTaskList(info, TASKS_TO_CHOOSE_FANCY, TasksToChooseFancy);
    }

    private List<Task> LoadTaskList(SerializationInfo info, string tag)
    {
        List<Task> list = new List<Task>();
        // Reads the count written by SaveTaskList, then rebuilds that many Tasks in index order; a
        // count of zero gives an empty list.
        int count = info.GetInt32(string.Format(LIST_NR, tag));
        for (int index = 0; index < count; index++)
        {
            Task task = new Task();
            task.DeserializeMe(tag, index, info);
            list.Add(task);
        }

        return list;
    }

    private void SaveTaskList(SerializationInfo info, string tag, List<Task> list)
    {
        info.AddValue(string.Format(LIST_NR, tag), list.Count);
        for (int index = 0; index < list.Count; index++)
        {
            list[index].SerializeMe(tag, index, info);
        }
    }
}
