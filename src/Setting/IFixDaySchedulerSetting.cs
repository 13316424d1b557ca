/*
 * Setting contract that adds a Day value to the base delay calculation.
 */
namespace Lorvolin.Scheduler.Setting
{
    public interface IFixDaySchedulerSetting : ISchedulerSetting
    {
        int Day { get; set; }
   }
}
