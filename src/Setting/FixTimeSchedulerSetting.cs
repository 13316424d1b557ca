/*
 * Computes the wait until the next run at a fixed time of day on a weekday that is not excluded.
 * CalculateNext builds today's target time from Hour, Minutes and Second. It then asks a
 * WeekManager how many days it has to move forward to reach an allowed weekday.
 */
using System;
using System.Collections.Generic;

namespace Lorvolin.Scheduler.Setting
{
    public class FixTimeSchedulerSetting : IFixTimeSchedulerSetting, IWeekSchedulerSetting
    {
        private Dictionary<int, Week> _allowWeekDict;
        public Week NotAllowWeeks { get; set; }

        public int Hour { get; set; }

        public int Minutes { get; set; }

        public int Second { get; set; }

        public FixTimeSchedulerSetting(Week notAllowWeeks)
        {
            NotAllowWeeks = notAllowWeeks;
            _allowWeekDict = new Dictionary<int, Week>();
            _allowWeekDict.Add(0, Week.Sunday);
            _allowWeekDict.Add(1, Week.Monday);
            _allowWeekDict.Add(2, Week.Tuesday);
            _allowWeekDict.Add(3, Week.Wednesday);
            _allowWeekDict.Add(4, Week.Thursday);
            _allowWeekDict.Add(5, Week.Friday);
            _allowWeekDict.Add(6, Week.Saturday);
            for (int i = 0; i < _allowWeekDict.Count; i++)
            {
                if ((NotAllowWeeks & _allowWeekDict[i]) != 0)
                {
                    _allowWeekDict.Remove(i);
                }
            }
        }
        public virtual TimeSpan CalculateNext()
        {
            DateTime now = DateTime.Now;
            DateTime target = DateTime.Parse(string.Format("{0}-{1}-{2} {3}:{4}:{5}",
                now.Year, now.Month, now.Day, Hour, Minutes, Second));
            // DayOfWeek numbers run from 0 (Sunday) to 6 (Saturday) and are passed as WeekManager
            // lookup keys, not as Week flags.
            int nowWeekValue = (int)now.DayOfWeek;
            // Built on each call, so a later change to NotAllowWeeks takes effect at the next
            // calculation.
            WeekManager manager = new WeekManager(NotAllowWeeks);
            int calDays = manager.CalculateDays((Week)nowWeekValue);
            // Today is allowed, but if today's time has already passed, the run moves to the next
            // allowed weekday from tomorrow on.
            if (calDays == 0)
            {
                if (target > now)
                    return target - now;
                else
                    calDays = 1 + manager.CalculateDays((Week)((nowWeekValue + 1) % 7));
            }
            // Example: on Friday at 18:00 with a 09:00 target and weekends excluded, Saturday
            // gives 2 more days, so calDays is 3 and the result runs to Monday at 09:00.
            return target.AddDays(calDays) - now;
        }
    }
}
