/*
 * Base setting contract: CalculateNext returns how long the scheduler sleeps before the next hit.
 */
using System;

namespace Lorvolin.Scheduler.Setting
{
    public interface ISchedulerSetting
    {
        TimeSpan CalculateNext();
    }
}
