using System;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>
    /// Recording and display helpers for reported failures.
    /// </summary>
    public static class ReportedFailures
    {
        /// <summary>
        /// None means no error has been recorded yet.
        /// </summary>
        internal static FSharpOption<RecordedFailure> lastError { get; set; }

        internal static FSharpOption<RecordedFailure> lastLoadFailure { get; set; }

        /// <summary>
        /// Time and age text for a failure timestamp, the time shown in the provider's local time zone.
        /// </summary>
        internal static string timeAndAge(TimeProvider clock, DateTimeOffset time)
        {
            // A time in the future gives a negative age, which shows as "just now".
            TimeSpan age = clock.GetUtcNow() - time;
            string ageText;
            // Ages are truncated, not rounded: 59.9 minutes reads "59 min ago" and 150 minutes
            // reads "2 h ago".
            if (age.TotalMinutes < 1.0)
                ageText = "just now";
            else if (age.TotalHours < 1.0)
                ageText = ((int)age.TotalMinutes).ToString(CultureInfo.InvariantCulture) + " min ago";
            else
                ageText = ((int)age.TotalHours).ToString(CultureInfo.InvariantCulture) + " h ago";
            // Only hours and minutes are shown, so a failure from an earlier day shows a clock
            // time with no date, and only the age text tells them apart.
            return TimeZoneInfo.ConvertTime(time, clock.LocalTimeZone).ToString("HH:mm", CultureInfo.InvariantCulture) + " (" + ageText + ")";
        }

        /// <summary>
        /// The exception type and its first message line, length-capped.
        /// </summary>
        public static string summary(Exception ex)
        {
            string message = ex.Message;
            // A null message becomes an empty string, which leaves just the type name and the
            // colon.
            string firstLine = message == null ? "" : message.Split('\n')[0].Trim();
            // Messages longer than 300 characters keep their first 300 and gain an ellipsis,
            // giving 301 characters at most.
            string capped = firstLine.Length > 300 ? firstLine.Substring(0, 300) + "…" : firstLine;
            return ex.GetType().Name + ": " + capped;
        }

        /// <summary>
        /// The status bar line shown while the failure is the latest one.
        /// </summary>
        public static string errorLine(TimeProvider clock, RecordedFailure failure)
        {
            return "Last error: " + timeAndAge(clock, failure.Time) + " · " + summary(failure.Exception);
        }
    }
}
