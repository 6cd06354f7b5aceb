using System;
using Newtonsoft.Json;
using System.Text;

namespace QuaviLio.Meltetec.Common
{
	/// <summary>
	/// Supports serialization and other methods for the POCOs returned by the backend API.
	/// </summary>
	public static class SerializationExtensionMethods
	{
		/// <summary>
		/// A single shared SHA256 instance. ComputeHash on a shared instance is not thread-safe, so calls lock it.
		/// </summary>
		private static System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create();

		public static string ToHumanReadableCanonicalArticleJson(this string json)
		{
			Article article = json.ToArticle();
			return article.ToHumanReadableCanonicalArticleJson();
		}

		public static string ToHumanReadableCanonicalArticleJson(this Article article)
		{
			return article.ToJson(indented: true);
		}

		public static Article ToArticle(this string json)
		{
			return JsonConvert.DeserializeObject<Article>(json);
		}

		public static ArticleSeries ToArticleSeries(this string json)
		{
			return JsonConvert.DeserializeObject<ArticleSeries>(json);
		}

		public static ArticleSet ToArticleSet(this string json)
		{
			return JsonConvert.DeserializeObject<ArticleSet>(json);
		}

		public static ArticleInstance ToArticleInstance(this string json)
		{
			return JsonConvert.DeserializeObject<ArticleInstance>(json);
		}

		public static Note ToNote(this string json)
		{
			return JsonConvert.DeserializeObject<Note>(json);
		}

		public static LinkedDictionaryEntry ToLinkedDictionaryEntry(this string json)
		{
			return JsonConvert.DeserializeObject<LinkedDictionaryEntry>(json);
		}

		public static string ToJson(this Article article, bool indented = true)
		{
			return article.ToJsonInternal(indented);
		}

		public static string ToJson(this ArticleSeries series)
		{
			return series.ToJsonInternal(true);
		}

		public static string ToJson(this ArticleSet set)
		{
			return set.ToJsonInternal(true);

		}

		public static string ToJson(this ArticleInstance instance)
		{
			return instance.ToJsonInternal(true);
		}

		public static string ToJson(this ArticleAudioFile audio)
		{
			return audio.ToJsonInternal(true);
		}

		public static string ToJson(this ArticleImageFile image)
		{
			return image.ToJsonInternal(true);
		}

		public static string ToJson(this Note note)
		{
			return note.ToJsonInternal(true);
		}

		public static string ToJson(this LinkedDictionaryEntry entry)
		{
			return entry.ToJsonInternal(true);
		}

		private static string ToJsonInternal(this object item, bool indented)
		{
			JsonSerializerSettings settings = SerializationUtilities.GetGlobalJsonSettings(indented);
			return JsonConvert.SerializeObject(item, settings);
		}

		/// <summary>
		/// Get the checksum using the value of ToJson()
		/// </summary>
		public static string ToChecksum(this ArticleSeries series)
		{
			// The checksum is taken over the indented JSON. A change to the formatting or the
			// contract resolver changes every stored checksum.
			return series.ToJson().ToChecksum();
		}

		/// <summary>
		/// Get the checksum using the value of ToJson()
		/// </summary>
		public static string ToChecksum(this ArticleSet set)
		{
			return set.ToJson().ToChecksum();
		}

		/// <summary>
		/// Get the checksum using the value of ToJson()
		/// </summary>
		public static string ToChecksum(this ArticleInstance instance)
		{
			return instance.ToJson().ToChecksum();
		}

		/// <summary>
		/// Get the checksum using the value of ToJson()
		/// </summary>
		public static string ToChecksum(this Article article)
		{
			// Rounds each sentence's AudioPosition to 3 decimals before hashing, so tiny float
			// differences do not change the checksum. For example 1.23456 becomes 1.235. This
			// changes the article passed in.
			var sentences = article.GetAllSentences();
			foreach (var sentence in sentences)
			{
				var rounded = Math.Round(sentence.AudioPosition, 3);
				sentence.AudioPosition = (float)rounded;
			}

			return article.ToJson(indented: true)
				.ToChecksum();
		}

		/// <summary>
		/// Get the checksum using the .Data property
		/// </summary>
		public static string ToChecksum(this ArticleAudioFile file)
		{
			// Audio and image files are hashed on their raw Data bytes, not on their JSON.
			return file.Data.ToChecksum();
		}

		/// <summary>
		/// Get the checksum using the .Data property
		/// </summary>
		public static string ToChecksum(this ArticleImageFile file)
		{
			return file.Data.ToChecksum();
		}

		public static string ToChecksum(this string hashable)
		{
			// The string is UTF-8 encoded before hashing, so the same text always gives the same
			// bytes.
			byte[] bytes = Encoding.UTF8.GetBytes(hashable);
			return bytes.ToChecksum();
		}

		public static string ToChecksum(this byte[] bytes)
		{
			lock (sha256)
			{
				return sha256.ComputeHash(bytes).ToHexString();
			}
		}

		public static string ToHexString(this byte[] bytes)
		{
			var retVal = new StringBuilder(bytes.Length * 2);
			// Each byte becomes two lowercase hex digits. For example 0x0A becomes "0a", and a
			// SHA-256 hash becomes 64 characters.
			foreach (byte b in bytes)
				retVal.AppendFormat("{0:x2}", b);

			return retVal.ToString();
		}
	}
}
