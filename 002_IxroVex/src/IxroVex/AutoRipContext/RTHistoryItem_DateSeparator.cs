/*
 * Displays a history date as text in the current culture's short date pattern and notifies
 * listeners when DateText changes.
 */
using ManagedInterfaces;
using System;
using System.Globalization;

namespace IxroVex.AutoRipContext
{
    public class RTHistoryItem_DateSeparator : BindableObject
    {

        static string GetHistoryMonthDayPattern()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        }


        /// <summary>
        /// Read once at type initialization, so later culture changes do not affect separators
        /// created afterwards.
        /// </summary>
        static string HistoryMonthDayPattern = GetHistoryMonthDayPattern();

        string _date;

        public RTHistoryItem_DateSeparator(DateTime date)
        {
            DateText = date.ToString(HistoryMonthDayPattern);
        }

        public string DateText
        {
            get { return _date; }
            set { SetAndNotify(ref _date, value, "DateText"); }
        }

    }
}
