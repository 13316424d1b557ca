/*
 * Puts a list-backed task manager and a printing task into a Scheduler, along with an interval
 * setting and a weekend fixed-time setting. It starts the scheduler with those tasks and waits
 * until both tasks have signalled a shared countdown or ten seconds pass. Then it stops the
 * scheduler and prints its status.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lorvolin.Scheduler;
using Lorvolin.Scheduler.Setting;
using Lorvolin.Scheduler.Task;

namespace Lorvolin.Scheduler.Example
{
    // The library leaves ITaskManager to its caller: this one keeps its tasks in a list.
    class ListTaskManager : ITaskManager
    {
        private readonly List<ITask> _tasks = new List<ITask>();
        public void Init() { _tasks.Clear(); }
        /// <summary>
        /// Hands out tasks from the front, removing each one, and returns null once the list is
        /// empty.
        /// </summary>
        public ITask Next()
        {
            if (_tasks.Count == 0) return null;
            ITask task = _tasks[0];
            _tasks.RemoveAt(0);
            return task;
        }
        public void Append(List<ITask> tasks) { _tasks.AddRange(tasks); }
        /// <summary>
        /// Puts tasks ahead of everything already queued, so in Main "second" is handed out before
        /// "first".
        /// </summary>
        public void Insert(List<ITask> tasks) { _tasks.InsertRange(0, tasks); }
    }

    // The library leaves ITask to its caller too: this one prints its name.
    class PrintTask : ITask
    {
        private readonly string _name;
        private readonly CountdownEvent _done;
        public PrintTask(string name, CountdownEvent done) { _name = name; _done = done; }
        public void Run(bool isSync)
        {
            Console.WriteLine("{0:HH:mm:ss.fff} task {1} ran (isSync: {2})", DateTime.Now, _name, isSync);
            _done.Signal();
        }
    }

    static class Program
    {
        static void Main()
        {
            // The count of 2 matches the two PrintTask instances, one Signal each.
            var done = new CountdownEvent(2);
            var manager = new ListTaskManager();
            manager.Init();
            manager.Append(new List<ITask> { new PrintTask("first", done) });
            manager.Insert(new List<ITask> { new PrintTask("second", done) });

            var settings = new List<ISchedulerSetting>
            {
                new IntervalSchedulerSetting(0) { Interval = TimeSpan.FromSeconds(1) },
                new FixTimeSchedulerSetting(Week.Saturday | Week.Sunday) { Hour = 12, Minutes = 0, Second = 0 }
            };
            var scheduler = new Scheduler("example");
            scheduler.HittedSuccessEvent += (sender, e) =>
                Console.WriteLine("{0:HH:mm:ss.fff} {1} woke up", DateTime.Now, ((Scheduler)sender).Name);

            scheduler.Start(manager, settings, true);
            // The result of Wait is ignored, so Stop runs whether both tasks ran or the ten
            // seconds ran out.
            done.Wait(TimeSpan.FromSeconds(10));
            scheduler.Stop();
            Console.WriteLine("scheduler {0}", scheduler.Status);
        }
    }
}
