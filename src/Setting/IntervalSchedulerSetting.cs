using System;

namespace Lorvolin.Scheduler.Setting
{
    /// <summary>
    /// Fires after Interval, plus any days needed to reach an allowed weekday.
    /// </summary>
    public class IntervalSchedulerSetting : IIntervalSchedulerSetting
    {
        public TimeSpan Interval { get; set; }

        public Week NotAllowWeeks { get; set; }
        
        public IntervalSchedulerSetting(Week notAllowWeeks)
        {
            NotAllowWeeks = notAllowWeeks;
        }

        public TimeSpan CalculateNext()
        {
            DateTime now = DateTime.Now;
            int nextWeekValue = (int)now.Add(Interval).DayOfWeek;
            WeekManager manager = new WeekManager(NotAllowWeeks);
            // The day number of the day the interval ends on is used as a lookup key, not as a flag.
            int calDays = manager.CalculateDays((Week)nextWeekValue);
            // Example: with Interval at 1 hour ending on an excluded day but the next day allowed,
            // the result is 1 day 1 hour.
            return Interval.Add(new TimeSpan(calDays, 0, 0, 0));
        }
    }
}
