/*
 * Setting contract carrying the hour, minute and second of a fixed time.
 */
namespace Lorvolin.Scheduler.Setting
{
    public interface IFixTimeSchedulerSetting : ISchedulerSetting
    {
        int Hour { get; set; }

        int Minutes { get; set; }

        int Second { get; set; }
    }
}
