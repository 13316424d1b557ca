/*
 * Runs a background thread that repeatedly sleeps until the nearest time any of its settings
 * reports, then raises HittedSuccessEvent and, when a task manager is set, runs that manager's
 * next task. Start moves the scheduler from Stopped to Running and launches the thread. Suspend
 * and Resume toggle a ManualResetEvent that the thread waits on, and Stop aborts the thread and
 * joins it. Status and the reset event are shared between the caller and the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lorvolin.Scheduler.Task;
using Lorvolin.Scheduler.Setting;
namespace Lorvolin.Scheduler
{
    public class Scheduler :IScheduler
    {
        public string Name{get;set;}

        public SchedulerStatus Status { get; set; }

        public IList<ISchedulerSetting> Settings{ get; set; }

        public ITaskManager TaskManager { get; set; }

        public bool IsSyncRunTask { get; set; }
        
        public event EventHandler<EventArgs> HittedSuccessEvent;
        /// <summary>
        /// Worker thread, created anew on each Start; Stop aborts it and waits for it to end.
        /// </summary>
        private Thread _workThread = null;
        /// <summary>
        /// Starts signalled so a new worker does not block; Suspend resets it, and the worker then
        /// waits at each WaitOne until Resume or Stop sets it again.
        /// </summary>
        private ManualResetEvent _resetEvent = new ManualResetEvent(true);
        /// <summary>
        /// A new scheduler begins Stopped, the only state from which Start is accepted.
        /// </summary>
        public Scheduler(string name)
        {
            Name = name;
            Status = SchedulerStatus.Stopped;
        }
        
        public void Start(IList<ISchedulerSetting> settings)
        {
            // Only a stopped scheduler can start. Otherwise an exception is thrown and Settings
            // stays as it was.
            if (Status != SchedulerStatus.Stopped)
                throw new Exception(string.Format(
                    "can not start the scheduler because the current status of Scheduler is {0}. ",Status));
            if (settings.Count == 0)
                throw new Exception("can not start the scheduler because it has no setting. ");
            Settings = settings;
            _workThread = new Thread(doWork);
            // Status is set before the thread starts, so the worker never sees Stopped.
            Status = SchedulerStatus.Running;
            _workThread.Start();
        }
        /// <summary>
        /// Same as the other Start, but also stores the task manager and whether tasks run
        /// synchronously; with a null task manager the worker only raises the event.
        /// </summary>
        public void Start(ITaskManager taskManager,IList<ISchedulerSetting> setting,bool isSyncRunTask)
        {
            if (Status != SchedulerStatus.Stopped)
                throw new Exception(string.Format(
                    "can not start the scheduler because the current status of Scheduler is {0}. ", Status));
            if (setting.Count == 0)
                throw new Exception("can not start the scheduler because it has no setting. ");
            TaskManager = taskManager;
            Settings = setting;
            IsSyncRunTask = isSyncRunTask;
            _workThread = new Thread(doWork);
            Status = SchedulerStatus.Running;
            _workThread.Start();
        }
        public void Stop()
        {
            // Calling Stop on a scheduler that is already stopped does nothing.
            if (Status == SchedulerStatus.Running || Status == SchedulerStatus.Suspended)
            {
                _workThread.Abort();
                _workThread.Join();
                Status = SchedulerStatus.Stopped;
                // Set after stopping so that a scheduler stopped while suspended does not leave
                // the next worker blocked at its first WaitOne.
                _resetEvent.Set();
            }
        }

        public void Suspend()
        {
            if (Status != SchedulerStatus.Running)
                throw new Exception(string.Format(
                    "can not suspend the scheduler because the current status of Scheduler is {0}. ", Status));
            // Only blocks the worker at its next WaitOne, so a delay calculation or sleep already
            // under way finishes first.
            _resetEvent.Reset();
            Status = SchedulerStatus.Suspended;
        }

        public void Resume()
        {
            if (Status != SchedulerStatus.Suspended)
                throw new Exception(string.Format(
                    "can not resume the scheduler because the current status of Scheduler is {0}. ", Status));
            _resetEvent.Set();
            Status = SchedulerStatus.Running;
        }
       

        private void doWork()
        {
            try
            {
                while (true)
                {
                    _resetEvent.WaitOne();
                    // Takes the smallest delay across all settings, recalculated on each pass;
                    // Start guarantees there is at least one. Example: settings returning 30
                    // minutes and 2 hours give a 30 minute sleep.
                    TimeSpan minSpan = Settings[0].CalculateNext();
                    for (int i = 1; i < Settings.Count; i++)
                    {
                        _resetEvent.WaitOne();
                        TimeSpan span = Settings[i].CalculateNext();
                        if (span < minSpan)
                            minSpan = span;
                    }
                    _resetEvent.WaitOne();
                    Thread.Sleep(minSpan);
                    // If Status was set to Stopped during the sleep, the loop ends without raising
                    // the event.
                    if (Status == SchedulerStatus.Running || Status == SchedulerStatus.Suspended)
                    {
                        if (HittedSuccessEvent != null)
                            HittedSuccessEvent(this, EventArgs.Empty);
                        // Without a task manager the loop only raises the event and then schedules
                        // again.
                        if (TaskManager == null) continue;
ITask task=TaskManager.Next();
// A null task from the manager ends the worker loop.
if(task==null)break;
task.Run(IsSyncRunTask);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                //ignore
            }
        }
    }
}
