/*
 * Reads the ISO 8601 time stamps of the Selling Partner API, such as "2024-03-05T10:15:00Z".
 */
using System;
using System.Globalization;

namespace SelteFen.API.AmazonAPI
{
    public static class AmazonExtensions
    {
        /// <summary>
        /// The time in local time; null for an empty or unreadable text.
        /// </summary>
        public static DateTime? ParseISO8601String(this string pIsoString)
        {
            if (string.IsNullOrWhiteSpace(pIsoString))
            {
                return null;
            }

            return DateTime.TryParse(pIsoString, CultureInfo.InvariantCulture, DateTimeStyles.None, out var vDate) ? vDate : (DateTime?)null;
        }
    }
}
