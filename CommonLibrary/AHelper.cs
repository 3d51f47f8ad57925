using System;
using System.Data.SqlClient;
using System.Globalization;

namespace DORSANEX.CommonLibrary
{
    /// <summary>
    /// Shared helpers of the DAL: the fallback connection and the Shamsi (Persian calendar) dates.
    /// </summary>
    public static class AHelper
    {
        /// <summary>
        /// The connection that DorsanexConnectionManager falls back to when the config holds no
        /// connection string. The caller sets it.
        /// </summary>
        public static SqlConnection SqlCon { get; set; }

        /// <summary>
        /// The Shamsi date as "yyyy/MM/dd", for example "1399/07/15".
        /// </summary>
        public static string ToShamsi(DateTime date)
        {
            PersianCalendar calendar = new PersianCalendar();
            return string.Format("{0:0000}/{1:00}/{2:00}", calendar.GetYear(date), calendar.GetMonth(date), calendar.GetDayOfMonth(date));
        }

        /// <summary>
        /// The Gregorian date of a Shamsi "yyyy/MM/dd" text.
        /// </summary>
        public static DateTime ToMiladi(string shamsiDate)
        {
            string[] parts = shamsiDate.Split('/');
            return new PersianCalendar().ToDateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), 0, 0, 0, 0);
        }
    }
}
