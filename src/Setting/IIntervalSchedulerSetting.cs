/*
 * Week-restricted setting contract that adds a fixed Interval between runs.
 */
using System;

namespace Lorvolin.Scheduler.Setting
{
    public interface IIntervalSchedulerSetting : IWeekSchedulerSetting
    {
        TimeSpan Interval { get; set; }
    }
}
