using System;

namespace DalvaRio.Utils
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date (at midnight) of the last startOfWeek day on or before dt.
        /// </summary>
        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            return dt.AddDays(-1 * diff).Date;
        }
    }
}
