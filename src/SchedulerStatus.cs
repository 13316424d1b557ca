/*
 * Lifecycle states that Start, Stop, Suspend and Resume check and set.
 */
namespace Lorvolin.Scheduler
{
    public enum SchedulerStatus
    {
        Running = 1,
        Suspended = 2,
        Stopped = 3
    }
}
