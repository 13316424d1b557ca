/*
 * Contract for a scheduler: start it with timing settings and optionally a task manager, then
 * stop, suspend or resume it, and observe each scheduled hit through HittedSuccessEvent.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Scheduler.Setting;
using Lorvolin.Scheduler.Task;
namespace Lorvolin.Scheduler
{
    public interface IScheduler
    {
         string Name { get; set; }

         SchedulerStatus Status { get; set; }

         event EventHandler<EventArgs> HittedSuccessEvent;

         void Start(IList<ISchedulerSetting> settings);

         void Start(ITaskManager taskManager,IList<ISchedulerSetting> settings,bool isSyncRunTask);

         void Stop();

         void Suspend();

         void Resume();
    }
}
