/*
 * Setting contract that adds a Month value to the base delay calculation.
 */
namespace Lorvolin.Scheduler.Setting
{
    public interface IFixMonthSchedulerSetting :ISchedulerSetting
    {
        int Month { get; set; }
    }
}
