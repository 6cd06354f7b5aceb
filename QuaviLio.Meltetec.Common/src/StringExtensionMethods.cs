/*
 * Joins sequences into separator-delimited text and splits delimited text back into lists, with
 * optional trimming of each piece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuaviLio.Meltetec.Common
{
	/// <summary>
	/// Extension methods for strings
	/// </summary>
	public static class StringExtensionMethods
	{
		/// <summary>
		/// Shared splitter arrays, so each split call reuses the same array instead of allocating
		/// one.
		/// </summary>
		private static char[] SEMICOLON_SEPARATED_STRING_SPLITTERS = new char[] { ';' };
		private static char[] COMMA_SEPARATED_STRING_SPLITTERS = new char[] { ',' };
		private static char[] PIPE_SEPARATED_STRING_SPLITTERS = new char[] { '|' };

		/// <summary>
		/// Returns the same string with a capital first letter
		/// </summary>
		/// <param name="str">A string</param>
		/// <returns>The same string with a capital first letter</returns>
		public static string ToCapitalized(this string str)
		{
			if (str == null) return null;
			if (str.Length == 0) return "";
			// Only the first character is upper-cased, using the current culture, and the rest is
			// left unchanged.
			return str.Substring(0, 1).ToUpper() + str.Substring(1);
		}

		public static string ToCommaSeparatedString<T>(this IEnumerable<T> items, bool trim)
		{
			return items.ToStringSeparatedString<T>(trim, ",");
		}

		public static string ToStringSeparatedString<T>(this IEnumerable<T> items, bool trim, string separator)
		{
			if (items == null)
				return "";

			StringBuilder sb = new StringBuilder();
			// This flag becomes true once any non-null item has been written; from then on, a
			// separator goes before every later item.
			bool first = false;
			foreach (T item in items)
			{
				if (first)
					sb.Append(separator);

				// Null items add no text but still get a separator once one item is written, so
				// [a, null, b] joins as "a,,b" while [null, a] gives "a".
				if (item != null)
				{
					if (trim)
						sb.Append(item.ToString().Trim());
					else
						sb.Append(item.ToString());

					first = true;
				}
			}

			return sb.ToString();
		}

		public static List<string> FromCommaSeparatedString(this string input, bool trim)
		{
			return input.FromCharacterSeparatedString(COMMA_SEPARATED_STRING_SPLITTERS, trim);
		}

		public static List<string> FromPipeSeparatedString(this string input, bool trim)
		{
			return input.FromCharacterSeparatedString(PIPE_SEPARATED_STRING_SPLITTERS, trim);
		}

		public static List<string> FromSemicolonSeparatedString(this string input, bool trim)
		{
			return input.FromCharacterSeparatedString(SEMICOLON_SEPARATED_STRING_SPLITTERS, trim);
		}

		public static List<string> FromCharacterSeparatedString(this string input, char[] splitters, bool trim)
		{
			// Null input gives an empty list rather than null.
			if (input == null)
				return new List<string>();

			// Empty pieces are dropped before trimming, so "a, ,b" with trim gives "a", "" and
			// "b": the space-only piece survives the split and is then trimmed to empty.
			var split = input.Split(splitters, StringSplitOptions.RemoveEmptyEntries);
			return split.Select(p => trim ? p.Trim() : p).ToList();
		}
	}
}
