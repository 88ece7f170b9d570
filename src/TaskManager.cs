/*
 * Reruns AutoRetryTask handlers after a fixed delay. Execute registers a task and schedules its
 * first run, each reported failure schedules another, and the run happens on an Oscillator update
 * once its due time has passed. A task gets at most MAX_AUTO_RETRY runs and is then marked
 * finished; a reported success drops it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskManager
{
    public const int MAX_AUTO_RETRY = 3;
    public const float RETRY_DELAY = 2f;

    static TaskManager instance;

    class TaskState
    {
        public AutoRetryTask task;
        public int retried;
        /// <summary>
        /// A value of -1 means no run is pending.
        /// </summary>
        public float dueTime = -1f;
        public bool finished;
    }

    Dictionary<int, TaskState> tasks = new Dictionary<int, TaskState>();
    int nextId = 0;

    public static TaskManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TaskManager();
            }
            return instance;
        }
    }

    public int Execute(AutoRetryTask task)
    {
        int id = nextId++;
        TaskState state = new TaskState();
        state.task = task;
        tasks.Add(id, state);
        Schedule(state);
        return id;
    }

    public void SetAutoRetryTask(int id, bool success)
    {
        TaskState state;
        if (!tasks.TryGetValue(id, out state))
        {
            return;
        }
        if (success)
        {
            // A removed task counts as finished in IsFinish.
            tasks.Remove(id);
        }
        else if (state.dueTime < 0f && !state.finished)
        {
            // A failure reported while a run is still pending, or after the limit, is ignored.
            Schedule(state);
        }
    }

    public bool IsFinish(int id)
    {
        TaskState state;
        return !tasks.TryGetValue(id, out state) || state.finished;
    }

    void Schedule(TaskState state)
    {
        // For example, runs happen at retried 1, 2 and 3; the third failure finds 3 and marks the
        // task finished.
        if (state.retried >= MAX_AUTO_RETRY)
        {
            state.finished = true;
            return;
        }
        state.retried++;
        state.dueTime = Time.time + RETRY_DELAY;
        // Removing first keeps a single subscription however many tasks are scheduled.
        Oscillator.Instance.updateEvent -= OnUpdate;
        Oscillator.Instance.updateEvent += OnUpdate;
    }

    void OnUpdate(double time)
    {
        // Iterates over a copy because a handler may report success at once, which removes an
        // entry from tasks in the middle of the loop.
        foreach (TaskState state in new List<TaskState>(tasks.Values))
        {
            if (state.dueTime >= 0f && Time.time >= state.dueTime)
            {
                state.dueTime = -1f;
                if (state.task.ExecuteHandler != null)
                {
                    state.task.ExecuteHandler();
                }
            }
        }
    }
}
