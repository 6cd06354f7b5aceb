using System;
using NodaTime;

namespace QuaviLio.Meltetec.Common
{
    public static class DateTimeUtilities
    {
        /// <summary>
        /// Year 1601 is the earliest date that Windows FILETIME conversions accept, so it works as
        /// a lower bound that can always be converted.
        /// </summary>
        public static readonly DateTimeOffset MinimumSafeDateTimeOffset = new DateTimeOffset(1601, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public static NodaTime.DateTimeZone GetDateTimeZone(string timezoneID, bool fallBackToUtc)
        {
            var tzdbSource = NodaTime.DateTimeZoneProviders.Tzdb;

            // Unknown IDs return null instead of throwing. A null timezoneID still throws inside
            // NodaTime.
            var zone = tzdbSource.GetZoneOrNull(timezoneID);

            if (zone == null)
            {
                if (fallBackToUtc)
                    zone = tzdbSource.GetZoneOrNull("Etc/UTC");
                else
                    throw new ArgumentException("Could not create timezone: " + timezoneID);
            }

            return zone;
        }

        public static NodaTime.ZonedDateTime GetZonedNow(NodaTime.DateTimeZone zone)
        {
            return SystemClock.Instance.GetCurrentInstant().InZone(zone);
        }

        public static NodaTime.Instant GetNow()
        {
            return SystemClock.Instance.GetCurrentInstant();
        }

        /// <summary>
        /// Gets the date/time in the specified zone, using 2000-01-01 UTC when no date/time is given.
        /// </summary>
        public static DateTimeOffset GetLocalDateTimeOffset(DateTimeOffset? utc, DateTimeZone zone)
        {
            if (!utc.HasValue)
                utc = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.FromHours(0.0));            

            // The instant stays the same and only the offset changes to the zone's offset at that
            // moment.
            return Instant.FromDateTimeOffset(utc.Value).InZone(zone).ToDateTimeOffset();
        }

        public static DateTimeOffset GetUtcDateTimeOffset(DateTime datetime, DateTimeZone zone)
        {
            // Milliseconds and Kind are dropped. Only the wall-clock fields, down to seconds, are
            // read in the given zone.
            var localDateTime = new LocalDateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);

            // With lenient mapping, a time skipped by a DST gap is moved forward, and an ambiguous
            // time at a fall-back takes the earlier offset, so this never throws.
            return localDateTime.InZoneLeniently(zone).ToDateTimeOffset().ToUniversalTime();
        }

        /// <summary>
        /// Gets whichever date/time is earlier.
        /// </summary>
        /// <returns>The minimum.</returns>
        /// <param name="a">First date/time to compare.</param>
        /// <param name="b">Second date/time to compare.</param>
        public static DateTimeOffset Minimum(DateTimeOffset a, DateTimeOffset b)
        {
            // When the two are equal, b is returned. DateTimeOffset compares instants, so values
            // with different offsets can still be equal.
            if (a < b) return a;
            return b;
        }

        /// <summary>
        /// Gets whichever date/time is later.
        /// </summary>
        /// <returns>The maximum.</returns>
        /// <param name="a">First date/time to compare.</param>
        /// <param name="b">Second date/time to compare.</param>
        public static DateTimeOffset Maximum(DateTimeOffset a, DateTimeOffset b)
        {
            if (a > b) return a;
            return b;
        }

    }
}
