using QuaviLio.Meltetec.Common;
using NodaTime;
using System;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    /// <summary>
    /// SM-2 style scheduling: q is the answer grade from 0 to 5, with 3 or above counted as
    /// correct.
    /// </summary>
    public class SpacedRepetitionUtilities
    {
        private static readonly int MINIMUM_NUMBER_OF_HOURS_UNTIL_NEXT_DUE_DATE = 12;
        private static readonly int DATE_BOUNDARY_HOUR_OF_DAY = 2;
        /// <summary>
        /// For q of 3 or more, the interval for each higher grade is forced above the one before,
        /// so a better answer never schedules sooner. Example: raw intervals 6, 6, 6 for q 3, 4, 5
        /// become 6, 7, 8, and then the easy bonus applies at q 5.
        /// </summary>
        public static int GetNextInterval(int consecutiveCorrect, double easinessFactor, int q, int secondInterval, double easyBonusFactor)
        {

            if (q <= 2)
            {
                return GetNextIntervalRaw(consecutiveCorrect, easinessFactor, q, secondInterval);
            }

            // Grade 3 is the baseline; higher grades build on it step by step.
            int intervalForTodaysReview = GetNextIntervalRaw(consecutiveCorrect, easinessFactor, 3, secondInterval);
            int maxIntervalForFutureReviews = intervalForTodaysReview;

            for (int i = 4; i <= q; ++i)
            {
                int nextInterval = GetNextIntervalRaw(consecutiveCorrect, easinessFactor, i, secondInterval);
                maxIntervalForFutureReviews = (maxIntervalForFutureReviews >= nextInterval) ? maxIntervalForFutureReviews + 1 : nextInterval;
            }

            // Ensure that the easy bonus factor is valid; if not, use default
            easyBonusFactor = (easyBonusFactor >= Constants.Defaults.EASY_BONUS_FACTOR_MIN_SETTING && easyBonusFactor <= Constants.Defaults.EASY_BONUS_FACTOR_MAX_SETTING) ? easyBonusFactor : Constants.Defaults.EASY_BONUS_FACTOR_SETTING;

            // If our most recent card was answered EASY, add the configured easy bonus
            if (q == 5)
            {
                maxIntervalForFutureReviews = (int)Math.Round(maxIntervalForFutureReviews * easyBonusFactor);
            }

            return maxIntervalForFutureReviews;

        }

        /// <summary>
        /// Interval in days: 0 after a wrong answer, 1 after the first correct answer,
        /// secondInterval after the second, then the previous interval times the easiness factor,
        /// rounded up. Example: EF 2.5, secondInterval 6 gives 1, 6, 15, 38.
        /// </summary>
        private static int GetNextIntervalRaw(int consecutiveCorrect, double easinessFactor, int q, int secondInterval)
        {

            if (q < 3 || consecutiveCorrect <= 0)
            {
                return 0;
            }

            if (consecutiveCorrect == 1)
            {
                return 1;
            }

            if (consecutiveCorrect == 2)
            {
                return secondInterval;
            }

            // Recursion depth equals consecutiveCorrect, and each step rounds up, so the growth
            // compounds.
            return (int)Math.Ceiling(GetNextIntervalRaw(consecutiveCorrect - 1, easinessFactor, q, secondInterval) * easinessFactor);

        }

        /// <summary>
        /// Wrong answers leave the factor unchanged. Otherwise the SM-2 update is applied, clamped
        /// to the range 1.3 to 2.5. Example: 2.5 with q 3 gives 2.5 - 0.14 = 2.36.
        /// </summary>
        public static double GetNewEasinessFactor(double currentEasinessFactor, int q)
        {
            if (q < 3)
            {
                return currentEasinessFactor;
            }

            double newEasinessFactor = currentEasinessFactor + (0.1 - (5 - q) * (0.08 + (5 - q) * 0.02));

            if (newEasinessFactor < (1.3))
            {
                newEasinessFactor = (float)1.3;
            }
            if (newEasinessFactor > (2.5))
            {
                newEasinessFactor = 2.5;
            }

            return newEasinessFactor;
        }

        /// <summary>
        /// Due times land at 02:00 local time on the target day, so a late-night review counts
        /// toward the previous day. A zero or negative interval means due now.
        /// </summary>
        public static System.DateTimeOffset GetNextDueDate(int intervalInDays, string localTimezoneID)
        {

            if (intervalInDays <= 0)
            {
                return System.DateTimeOffset.UtcNow;
            }

            DateTimeZone timezone = DateTimeUtilities.GetDateTimeZone(localTimezoneID, true);
            Instant now = DateTimeUtilities.GetNow();

            ZonedDateTime zonedNow = now.InZone(timezone);
            // The interval is added as elapsed 24-hour days, then the date is truncated to
            // midnight in the user's zone.
            LocalDateTime nextlocaldate = (zonedNow.Plus(Duration.FromDays(intervalInDays))).Date.AtMidnight();
            nextlocaldate = nextlocaldate.PlusHours(DATE_BOUNDARY_HOUR_OF_DAY);
            // Lenient mapping keeps DST gaps or overlaps at 02:00 from throwing.
            ZonedDateTime zoneddate = nextlocaldate.InZoneLeniently(timezone);

            // This is a safeguard when reviewing ahead of schedule.
            // If an item is rescheduled to appear before the review mechanism pulls it for reviewing, we need to moev the date so that it doesn't wy-hey again.
            // We also don't want to be too liberal with this setting, because otherwise say every item you press GOOD on will appear exactly the same as the first time you did.
            if (zoneddate.ToInstant().Minus(now).ToTimeSpan().TotalHours < MINIMUM_NUMBER_OF_HOURS_UNTIL_NEXT_DUE_DATE)
            {
                // Example: reviewing at 20:00 with a 1-day interval targets 02:00 tomorrow, only 6
                // hours away, so it becomes 08:00 tomorrow.
                zoneddate = zonedNow.Plus(Duration.FromHours(MINIMUM_NUMBER_OF_HOURS_UNTIL_NEXT_DUE_DATE));
            }

            return zoneddate.ToDateTimeOffset().ToUniversalTime();
        }
    }
}
