/*
 * Builds and parses a compact timestamp form: date and time digits, a comma before the
 * milliseconds, and a four-digit UTC offset such as "-0300", all taken from the device's local
 * time zone. Every builder gets its offset from SignedOffset and then strips the colons and the
 * seconds, so "-03:00:00" becomes "-0300". ConvertStringToISODateTimeFormat turns that form back
 * into an ISO string that Convert.ToDateTime can read, and ConvertDateTimePickerToDateTimeWithHour
 * uses both directions in turn. The class also holds a Portuguese month list and a day-of-week
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using DalvaRio.Service.Infra;

namespace DalvaRio.Utils
{
    public class DateTimeMethods
    {
        // TimeSpan prints no sign for a zero or positive offset; the compact form needs one ("+0000").
        static string SignedOffset(DateTime date) => (TimeZoneInfo.Local.GetUtcOffset(date) < TimeSpan.Zero ? "" : "+") + TimeZoneInfo.Local.GetUtcOffset(date).ToString();

        /// <summary>
        /// With isEndDate false the exact time is written: 14:30:45.123 on 15 Mar 2020 at UTC-3
        /// gives "20200315T143045,123-0300". With true the time is fixed to the last millisecond of
        /// that day. Milliseconds are not zero-padded, so 5 ms yields "...45,5-0300", which is two
        /// characters shorter.
        /// </summary>
        public string ConvertDateTimeToISOStringFormat(DateTime date, bool isEndDate = false)
        {
            var offset = SignedOffset(date);
            string isoDate = null;
            if (isEndDate == false)
            {
                // The offset "-03:00:00" becomes "-030000", and removing the final two digits (the
                // seconds) leaves "-0300".
                offset = offset.Replace(":", "");
                offset = offset.Remove(offset.Length - 2);
                isoDate = date.ToString("yyyyMMdd'T'HHmmss,") + date.Millisecond.ToString() + offset;
            }
            else
            {
                offset = offset.Replace(":", "");
                offset = offset.Remove(offset.Length - 2);
                // Digits are literals in a custom format string, so only the date part comes from
                // the value.
                isoDate = date.ToString("yyyyMMdd'T'235959,999")+offset;
            }

            return isoDate;
        }

        /// <summary>
        /// Works like ConvertDateTimeToISOStringFormat, except that with isStartDate true the time
        /// is fixed to 00:00:00.000 of the given day instead of the end of it.
        /// </summary>
        public string ConvertDateTimeToISOStringFormatStart(DateTime date, bool isStartDate)
        {
            var offset = SignedOffset(date);
            string isoDate = null;
            if (isStartDate == false)
            {
                offset = offset.Replace(":", "");
                offset = offset.Remove(offset.Length - 2);
                isoDate = date.ToString("yyyyMMdd'T'HHmmss,") + date.Millisecond.ToString() + offset;
            }
            else
            {
                offset = offset.Replace(":", "");
                offset = offset.Remove(offset.Length - 2);
                isoDate = date.ToString("yyyyMMdd'T'000000,000") + offset;
            }

            return isoDate;
        }

        /// <summary>
        /// Only when the picked date is today does this replace the time of day with the current
        /// clock time. It keeps the picked value's milliseconds and the local offset, builds the
        /// compact string and parses it back. Any other date is returned unchanged.
        /// </summary>
        public DateTime ConvertDateTimePickerToDateTimeWithHour(DateTime date)
        {
            var tempDate = date.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)
                == DateTime.Now.Date.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture);
            if (tempDate)
            {
                var offset = SignedOffset(date);
                offset = offset.Replace(":", "");
                offset = offset.Remove(offset.Length - 2);

                var isoDate = date.ToString("yyyyMMdd") + DateTime.Now.ToString("'T'HHmmss,") + date.Millisecond.ToString() + offset;
                return ConvertStringToISODateTimeFormat(isoDate);
            }

            return date;
        }

        /// <summary>
        /// Handles the three lengths the builders produce: 24, 23 and 22 characters for three-,
        /// two- and one-digit milliseconds. Trace for "20200315T143045,123-0300": the dashes and
        /// colons give "2020-03-15T14:30:45.123-0300". Zeros at index 23 pad the fraction, and a
        /// colon at 30 gives "2020-03-15T14:30:45.1230000-03:00". Strings of any other length go to
        /// Convert.ToDateTime as they are.
        /// </summary>
        public DateTime ConvertStringToISODateTimeFormat(string stringDate)
        {
            if (stringDate.Length == 24)
            {
                stringDate = stringDate.Insert(4, "-");
                stringDate = stringDate.Insert(7, "-");
                stringDate = stringDate.Insert(13, ":");
                stringDate = stringDate.Insert(16, ":");
                stringDate = stringDate.Replace(",", ".");
                // In each branch the zeros go after the existing fraction digits, making the
                // fraction seven digits long. That puts the offset sign at index 27, so the colon
                // at 30 falls between offset hours and minutes. Each result is longer than 24, so
                // no later branch runs.
                stringDate = stringDate.Insert(23, "0000");
                stringDate = stringDate.Insert(30, ":");
            }
            if (stringDate.Length == 23)
            {
                stringDate = stringDate.Insert(4, "-");
                stringDate = stringDate.Insert(7, "-");
                stringDate = stringDate.Insert(13, ":");
                stringDate = stringDate.Insert(16, ":");
                stringDate = stringDate.Replace(",", ".");
                stringDate = stringDate.Insert(22, "00000");
                stringDate = stringDate.Insert(30, ":");
            }
            if (stringDate.Length == 22)
            {
                stringDate = stringDate.Insert(4, "-");
                stringDate = stringDate.Insert(7, "-");
                stringDate = stringDate.Insert(13, ":");
                stringDate = stringDate.Insert(16, ":");
                stringDate = stringDate.Replace(",", ".");
                stringDate = stringDate.Insert(21, "000000");
                stringDate = stringDate.Insert(30, ":");
            }


            return Convert.ToDateTime(stringDate);
        }

        /// <summary>
        /// Returns the current local offset in the same four-character form, for example "+0000"
        /// for UTC.
        /// </summary>
        public string GetTimeZone()
        {
            var offset = SignedOffset(DateTime.Now);
            offset = offset.Replace(":", "");
            return offset.Remove(offset.Length - 2);

        }

        /// <summary>
        /// Index 0 is January (Janeiro).
        /// </summary>
        public List<string> ListOfMonths()
        {
            return new List<string> { "Janeiro", "Fevereiro", "Março", "Abril",
                "Maio", "Junho", "Julho", "Agosto", "Setembro",
                "Outubro", "Novembro", "Dezembro" };
        }

        /// <summary>
        /// Maps Sunday to 0 through Saturday to 6; a value outside the seven cases returns 0.
        /// </summary>
        public int ReturnDayOfWeek(DayOfWeek dayOfWeek)
        {
            var dayWeek = 0;
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    dayWeek = 0;
                    break;
                case DayOfWeek.Monday:
                    dayWeek = 1;
                    break;
                case DayOfWeek.Tuesday:
                    dayWeek = 2;
                    break;
                case DayOfWeek.Wednesday:
                    dayWeek = 3;
                    break;
                case DayOfWeek.Thursday:
                    dayWeek = 4;
                    break;
                case DayOfWeek.Friday:
                    dayWeek = 5;
                    break;
                case DayOfWeek.Saturday:
                    dayWeek = 6;
                    break;

            }
            return dayWeek;
        }
    }
}
