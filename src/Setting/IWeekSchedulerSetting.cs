/*
 * Setting contract that carries the weekdays on which runs are excluded.
 */
namespace Lorvolin.Scheduler.Setting
{
    public interface IWeekSchedulerSetting : ISchedulerSetting
    {
        Week NotAllowWeeks { get; set; }
     }
    
}
