/*
 * Tests that drive a Scheduler through starting, running tasks, suspending and resuming, stopping
 * and restarting, and refused status changes. Every HittedSuccessEvent adds one to _hits. xUnit
 * builds a new instance for each test, so each test gets a fresh scheduler and count. Every builds
 * interval settings, WaitUntil polls for a condition, and HitsInAMoment checks that nothing is
 * firing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lorvolin.Scheduler.Setting;
using Lorvolin.Scheduler.Task;
using Xunit;

namespace Lorvolin.Scheduler.Tests
{
    public class SchedulerTests
    {
        /// <summary>
        /// Hands out tasks first in, first out and counts every Next call, including the one that
        /// returns null on an empty queue. Any Insert call throws.
        /// </summary>
        private class QueueTaskManager : ITaskManager
        {
            private readonly Queue<ITask> _tasks = new Queue<ITask>();
            public int NextCalls;
            public void Init() { _tasks.Clear(); }
            public ITask Next() { NextCalls++; return _tasks.Count > 0 ? _tasks.Dequeue() : null; }
            public void Append(List<ITask> tasks) { tasks.ForEach(_tasks.Enqueue); }
            public void Insert(List<ITask> tasks) { throw new NotSupportedException(); }
        }

        private class RecordingTask : ITask
        {
            private readonly string _name;
            private readonly List<string> _log;
            public RecordingTask(string name, List<string> log) { _name = name; _log = log; }
            /// <summary>
            /// Logs the name together with the flag, e.g. "a:True", so a test can check order and
            /// flag at once.
            /// </summary>
            public void Run(bool isSync) { _log.Add(_name + ":" + isSync); }
        }

        /// <summary>
        /// Increased with Interlocked.Increment so that concurrent raises of the event can't lose a
        /// count.
        /// </summary>
        private int _hits;
        private readonly Scheduler _scheduler = new Scheduler("test");

        public SchedulerTests()
        {
            _scheduler.HittedSuccessEvent += (sender, e) => Interlocked.Increment(ref _hits);
        }

        /// <summary>
        /// Makes one IntervalSchedulerSetting per argument, e.g. Every(3600000, 50) gives an
        /// hour-long interval and a 50 ms one.
        /// </summary>
        private static IList<ISchedulerSetting> Every(params int[] milliseconds)
        {
            var settings = new List<ISchedulerSetting>();
            foreach (int ms in milliseconds)
                settings.Add(new IntervalSchedulerSetting(0) { Interval = TimeSpan.FromMilliseconds(ms) });
            return settings;
        }

        /// <summary>
        /// Polls every 10 ms for up to ten seconds, then checks once more, so a condition met right
        /// at the deadline still returns true.
        /// </summary>
        private static bool WaitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(10);
            return condition();
        }

        // How many events fire in the next moment, after any sleep in progress has ended.
        private int HitsInAMoment()
        {
            Thread.Sleep(300);
            int before = _hits;
            // With a 50 ms interval a running scheduler would fire about ten times in 500 ms, so a
            // result of zero means it has stopped firing.
            Thread.Sleep(500);
            return _hits - before;
        }

        [Fact]
        public void Start_FiresAtTheNearestSettingAndRepeats()
        {
            // Only the 50 ms setting can give three hits within ten seconds.
            _scheduler.Start(Every(3600000, 50));

            Assert.True(WaitUntil(() => _hits >= 3));
            _scheduler.Stop();
        }

        [Fact]
        public void StartWithTasks_RunsTheNextTaskEachWakeUpAndEndsAtNull()
        {
            var log = new List<string>();
            var manager = new QueueTaskManager();
            manager.Append(new List<ITask> { new RecordingTask("a", log), new RecordingTask("b", log) });

            _scheduler.Start(manager, Every(50), true);

            // Three calls are "a", then "b", then the null from the empty queue.
            Assert.True(WaitUntil(() => manager.NextCalls == 3));
            // The "True" in each entry matches the true passed to Start.
            Assert.Equal(new[] { "a:True", "b:True" }, log);
            Assert.Equal(0, HitsInAMoment());
            // Next is still at three calls, so nothing asked for more tasks after the null.
            Assert.Equal(3, manager.NextCalls);
            _scheduler.Stop();
            Assert.Equal(SchedulerStatus.Stopped, _scheduler.Status);
        }

        [Fact]
        public void SuspendAndResume_PauseAndContinueFiring()
        {
            _scheduler.Start(Every(50));
            Assert.True(WaitUntil(() => _hits >= 1));

            _scheduler.Suspend();
            Assert.Equal(SchedulerStatus.Suspended, _scheduler.Status);
            Assert.Equal(0, HitsInAMoment());

            _scheduler.Resume();
            Assert.Equal(SchedulerStatus.Running, _scheduler.Status);
            int hits = _hits;
            Assert.True(WaitUntil(() => _hits > hits));
            _scheduler.Stop();
        }

        [Fact]
        public void StopAndStartAgain_EndsTheWorkerThenRunsAgain()
        {
            _scheduler.Start(Every(50));
            Assert.True(WaitUntil(() => _hits >= 1));
            _scheduler.Suspend();

            _scheduler.Stop();
            Assert.Equal(SchedulerStatus.Stopped, _scheduler.Status);
            Assert.Equal(0, HitsInAMoment());

            _scheduler.Start(Every(50));
            int hits = _hits;
            Assert.True(WaitUntil(() => _hits > hits));
            _scheduler.Stop();
            Assert.Equal(0, HitsInAMoment());
        }

        [Fact]
        public void WrongStatus_IsRefusedNamingTheStatus()
        {
            // Before any Start the status is Stopped, so Suspend and Resume throw an Exception
            // whose message names that status.
            Assert.Contains("Stopped", Assert.Throws<Exception>(() => _scheduler.Suspend()).Message);
            Assert.Contains("Stopped", Assert.Throws<Exception>(() => _scheduler.Resume()).Message);

            IList<ISchedulerSetting> settings = Every(50);
            _scheduler.Start(settings);
            Assert.Contains("Running", Assert.Throws<Exception>(() => _scheduler.Resume()).Message);
            Assert.Contains("Running", Assert.Throws<Exception>(
                () => _scheduler.Start(new List<ISchedulerSetting>())).Message);
            // Start with a task manager is refused as well while Running, and afterwards Settings
            // is still the first list and no task manager is set.
            Assert.Throws<Exception>(() => _scheduler.Start(new QueueTaskManager(), new List<ISchedulerSetting>(), true));
            Assert.Same(settings, _scheduler.Settings);
            Assert.Null(_scheduler.TaskManager);

            _scheduler.Suspend();
            Assert.Contains("Suspended", Assert.Throws<Exception>(() => _scheduler.Suspend()).Message);
            // Start is refused while Suspended too, even when given the same settings list.
            Assert.Contains("Suspended", Assert.Throws<Exception>(() => _scheduler.Start(settings)).Message);
            _scheduler.Resume();
            // The refused starts left the worker on its own settings, so it goes on firing.
            int hits = _hits;
            Assert.True(WaitUntil(() => _hits > hits));
            _scheduler.Stop();
        }
    }
}
