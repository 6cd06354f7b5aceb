/*
 * Wraps one shared Random instance to produce random strings, numbers and throwaway email
 * addresses, all drawn from the same sequence.
 */
using System;

namespace QuaviLio.Meltetec.Common
{
	public static class RandomUtilities
	{
		private static Random random = new Random();

		public static string NextString(int length, string characterSet)
		{
			// A length of zero passes and yields an empty string, while a negative length or an
			// empty character set throws.
			if (length < 0 || characterSet.Length < 1)
				throw new ArgumentException("Please specify a non-zero length and a character set that contains at least one character.");

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < length; i++)
			{
				int next = random.Next(characterSet.Length);
				sb.Append(characterSet.Substring(next, 1));
			}

			return sb.ToString();
		}

		public static double NextDouble()
		{
			return random.NextDouble();
		}

		public static int NextInt(int minValue, int maxValue)
		{
			// maxValue is exclusive, so NextInt(1, 6) returns 1 to 5.
			return random.Next(minValue, maxValue);
		}

		public static string NextEmailAddress(string domain)
		{
			// The local part is ten random lowercase letters.
			return string.Format("{0}@{1}", NextString(10, "abcdefghijklmnopqrstuvwxyz"), domain);
		}
	}
}
