/*
 * Turns a set of excluded weekdays into the number of days to move forward from a given day to the
 * next allowed one. The constructor keeps only the allowed day numbers, where 0 is Sunday and 6 is
 * Saturday. CalculateDays then walks forward through those numbers.
 */
using System;
using System.Collections.Generic;

namespace Lorvolin.Scheduler.Setting
{
    public class WeekManager
    {
        private Week _notAllowWeeks;
        private Dictionary<int, Week> _allowWeekDict;
        public WeekManager(Week notAllowWeeks)
        {
            _notAllowWeeks = notAllowWeeks;
            _allowWeekDict = new Dictionary<int, Week>();
            _allowWeekDict.Add(0, Week.Sunday);
            _allowWeekDict.Add(1, Week.Monday);
            _allowWeekDict.Add(2, Week.Tuesday);
            _allowWeekDict.Add(3, Week.Wednesday);
            _allowWeekDict.Add(4, Week.Thursday);
            _allowWeekDict.Add(5, Week.Friday);
            _allowWeekDict.Add(6, Week.Saturday);
            // Count is read once because Remove shrinks the dictionary during the loop, and every
            // key from 0 to 6 has to be checked.
            int dayCount = _allowWeekDict.Count;
            for (int i = 0; i < dayCount; i++)
            {
                if ((_notAllowWeeks & _allowWeekDict[i]) != 0)
                {
                    _allowWeekDict.Remove(i);
                }
            }
        }
        public int CalculateDays(Week week)
        {
            // With every day excluded the walk below would never end, so that case is rejected up
            // front.
            if (_allowWeekDict.Count == 0)
                throw new Exception("can not find an allowed weekday because every weekday is excluded. ");
            int weekValue = (int)week;
            int calDays = 0;
            while (true)
            {
                if (_allowWeekDict.ContainsKey(weekValue))
                {
                    return calDays;
                }
                else
                {
                    // Wraps Saturday (6) around to Sunday (0). Example: with Saturday and Sunday
                    // excluded, a start at 6 steps to 0, then to 1, and returns 2.
                    weekValue = weekValue < 6 ? weekValue + 1 : 0;
                    calDays++;
                }
            }
        }
    }
}
