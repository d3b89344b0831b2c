/*
 * Maps action names to ITask handlers. It registers only "open", which maps to OpenBrowserTask.
 */
namespace Privilge.App.Interactive
{
    using System;
    using System.Collections.Generic;

    public class TaskManager
    {
        private Dictionary<string, ITask> TaskList = new Dictionary<string, ITask>();

        public TaskManager()
        {
            this.TaskList.Add("open", new OpenBrowserTask());
        }

        public ITask GetTask(string action)
        {
            if (!string.IsNullOrEmpty(action))
            {
                ITask task;
                // The action is lowercased before lookup, so "OPEN" finds the same task. An
                // unknown action leaves task null.
                this.TaskList.TryGetValue(action.ToLower(), out task);
                return task;
            }
            return null;
        }
    }
}
