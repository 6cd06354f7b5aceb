/*
 * Generic enum helpers: GetValues lists T's declared values, and ParseOrDefault parses a name
 * ignoring case, falling back to the caller's default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QuaviLio.Meltetec.Common
{
    public static class EnumUtilities
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static T ParseOrDefault<T>(string value, T defaultValue)
            where T : struct, IConvertible
        {
            if (!typeof(T).GetTypeInfo().IsEnum)
                throw new ArgumentException("T must be an enumerated type");

            T result;
            // TryParse also accepts numeric text such as "7", even when no member has that value.
            if (Enum.TryParse(value, true, out result))
                return result;

            return defaultValue;
        }
    }
}
