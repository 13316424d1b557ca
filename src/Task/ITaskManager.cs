/*
 * Task source: the scheduler calls only Next, and a null result stops its loop.
 */
using System.Collections.Generic;

namespace Lorvolin.Scheduler.Task
{
    public interface ITaskManager
    {
        void Init();
        ITask Next();
        void Append(List<ITask> tasks);
        void Insert(List<ITask> tasks);
    }
}
