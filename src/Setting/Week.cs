/*
 * Weekday flags, so several excluded days combine into one value with bitwise OR.
 */
using System;

namespace Lorvolin.Scheduler.Setting
{
    [System.Flags]
    public enum Week
    {
        Monday=1,
        Tuesday=2,
        Wednesday=4,
        Thursday=8,
        Friday=16,
        Saturday=32,
        Sunday=64,

    }
}
