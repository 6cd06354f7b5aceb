/*
 * Holds Type handles for fifteen System.Globalization calendar classes, each obtained once with
 * typeof when CalendarUtilities is statically initialized; no methods are declared here.
 */
using System;
using System.Globalization;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public class CalendarUtilities
    {
        private static Type chineseLunisolar = typeof(ChineseLunisolarCalendar);
        /// <summary>
        /// EastAsianLunisolarCalendar is the abstract base of the Chinese, Japanese, Korean and
        /// Taiwan lunisolar calendars, so this handle names a type that cannot be instantiated.
        /// </summary>
        private static Type eastAsianLunisolar = typeof(EastAsianLunisolarCalendar);
        private static Type gregorian = typeof(GregorianCalendar);
        private static Type hebrew = typeof(HebrewCalendar);
        private static Type hijri = typeof(HijriCalendar);
        private static Type japanese = typeof(JapaneseCalendar);
        private static Type japaneseLunisolar = typeof(JapaneseLunisolarCalendar);
        private static Type julian = typeof(JulianCalendar);
        private static Type korean = typeof(KoreanCalendar);
        private static Type koreanLunisolar = typeof(KoreanLunisolarCalendar);
        private static Type persian = typeof(PersianCalendar);
        private static Type taiwan = typeof(TaiwanCalendar);
        private static Type taiwanlunisolar = typeof(TaiwanLunisolarCalendar);
        private static Type thai = typeof(ThaiBuddhistCalendar);
        private static Type umAlQura = typeof(UmAlQuraCalendar);

    }
}
