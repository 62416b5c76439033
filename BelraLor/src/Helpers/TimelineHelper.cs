using System;
using System.Globalization;

namespace BelraLor.Helpers
{
    public static class TimelineHelper
    {
        /// <summary>
        /// Units of the time grid, from the coarsest to the finest.
        /// </summary>
        public enum TimeDivision
        {
            Hour,
            Minute,
            TenSeconds,
            Second,
            TenthOfSecond,
            HundredthOfSecond,
            Millisecond
        }

        /// <summary>
        /// A span of time in seconds.
        /// </summary>
        public struct TimeInterval
        {
            public TimeInterval(float start, float end)
            {
                Start = start;
                End = end;
            }

            public float Start { get; }
            public float End { get; }

            public float Duration
            {
                get { return End - Start; }
            }
        }

        /// <summary>
        /// Length of one unit in seconds.
        /// </summary>
        public static float GetUnitTimeLength(TimeDivision division)
        {
            switch (division)
            {
                case TimeDivision.Hour: return 3600.0f;
                case TimeDivision.Minute: return 60.0f;
                case TimeDivision.TenSeconds: return 10.0f;
                case TimeDivision.Second: return 1.0f;
                case TimeDivision.TenthOfSecond: return 0.1f;
                case TimeDivision.HundredthOfSecond: return 0.01f;
                default: return 0.001f;
            }
        }

        /// <summary>
        /// How many whole units fit in the time width.
        /// </summary>
        public static int GetNumberOfDivisions(float timeWidth, TimeDivision division)
        {
            return (int)Math.Floor(timeWidth / GetUnitTimeLength(division) + 1e-4f);
        }

        /// <summary>
        /// The time in seconds, with as many decimals as the unit needs, e.g. "1.5s".
        /// </summary>
        public static string TimeToString(float time, TimeDivision division)
        {
            int decimals = Math.Max(0, (int)division - (int)TimeDivision.Second);
            return time.ToString("F" + decimals, CultureInfo.CurrentCulture) + "s";
        }
    }
}
