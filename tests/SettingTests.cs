using System;
using System.Threading;
using Lorvolin.Scheduler.Setting;
using Xunit;

namespace Lorvolin.Scheduler.Tests
{
    public class SettingTests
    {
        // Keeps a minute away from midnight, so that today and the targets stay on one date.
        private static DateTime AwayFromMidnight()
        {
            while (DateTime.Now.TimeOfDay.TotalMinutes < 1 || DateTime.Now.TimeOfDay.TotalMinutes > 1439)
                Thread.Sleep(1000);
            return DateTime.Now;
        }

        // The Week flags of the days that lie the given numbers of days after today.
        private static Week Excluding(params int[] daysFromToday)
        {
            Week weeks = 0;
            foreach (int offset in daysFromToday)
            {
                DayOfWeek day = DateTime.Now.AddDays(offset).DayOfWeek;
                weeks |= day == DayOfWeek.Sunday ? Week.Sunday : (Week)(1 << ((int)day - 1));
            }
            return weeks;
        }

        [Theory]
        [InlineData(true, new int[0], 0)]   // today's time still ahead
        [InlineData(false, new int[0], 1)]  // today's time passed
        [InlineData(true, new[] { 0 }, 1)]  // today excluded
        [InlineData(false, new[] { 1 }, 2)] // today's time passed and tomorrow excluded
        public void FixTime_WaitsForTheTimeOnTheNextAllowedWeekday(bool timeAhead, int[] excluded, int days)
        {
            DateTime now = AwayFromMidnight();
            DateTime time = now.AddSeconds(timeAhead ? 30 : -30);
            var setting = new FixTimeSchedulerSetting(Excluding(excluded))
            {
                Hour = time.Hour, Minutes = time.Minute, Second = time.Second
            };
            TimeSpan expected = now.Date.Add(new TimeSpan(time.Hour, time.Minute, time.Second)).AddDays(days) - now;

            TimeSpan next = setting.CalculateNext();

            Assert.InRange(next, expected - TimeSpan.FromSeconds(2), expected);
        }

        [Theory]
        [InlineData(1, new int[0], 0)]
        [InlineData(0, new[] { 0 }, 1)]  // today excluded
        [InlineData(24, new[] { 1 }, 1)] // the interval ends tomorrow, which is excluded
        public void Interval_AddsTheDaysToTheNextAllowedWeekday(int hours, int[] excluded, int days)
        {
            AwayFromMidnight();
            var setting = new IntervalSchedulerSetting(Excluding(excluded)) { Interval = TimeSpan.FromHours(hours) };

            Assert.Equal(TimeSpan.FromHours(hours) + TimeSpan.FromDays(days), setting.CalculateNext());
        }

        [Theory]
        [InlineData(Week.Monday | Week.Tuesday, DayOfWeek.Monday, 2)]
        [InlineData(Week.Saturday | Week.Sunday, DayOfWeek.Saturday, 2)] // wraps from Saturday to Sunday
        [InlineData(Week.Monday, DayOfWeek.Sunday, 0)]
        public void WeekManager_CountsDaysToTheNextAllowedWeekday(Week notAllowed, DayOfWeek day, int days)
        {
            Assert.Equal(days, new WeekManager(notAllowed).CalculateDays((Week)day));
        }
    }
}
