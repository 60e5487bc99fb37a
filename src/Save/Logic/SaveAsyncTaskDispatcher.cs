using System.Collections.Generic;

namespace ElleLia.Core.Save.Logic
{
    internal class SaveAsyncTaskDispatcher
    {
        private List<IAsyncTask> _tasks;

        public SaveAsyncTaskDispatcher() => this._tasks = new List<IAsyncTask>(64);

        public void Tick()
        {
            // The loop runs backwards so RemoveAt(i) does not shift the tasks still to be visited.
            for (int i = this._tasks.Count - 1; i >= 0; i--)
            {
                if (!this._tasks[i].IsDone)
                    continue;

                // Post logic runs on the thread calling Tick, which lets background work finish on
                // the main loop. The task leaves the list first, so a throwing callback runs once.
                IAsyncTask task = this._tasks[i];
                this._tasks.RemoveAt(i);
                task.RunPostLogic();
            }
        }

        public void AddTask(IAsyncTask p_task)
        {
            this._tasks.Add(p_task);
            // The task is listed before it starts, so HasTasks already reports it during its first
            // frame.
            p_task.Run();
        }

        public bool HasTasks() => this._tasks.Count > 0;
    }
}
