using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace QuaviLio.Meltetec.Common
{
	public class SerializationUtilities
	{
		/// <summary>
		/// Both settings are built once and shared, so callers must not change the objects they get
		/// back.
		/// </summary>
		private static JsonSerializerSettings globalJsonSettings = GetJsonSerializerSettings(indented: false);
		private static JsonSerializerSettings globalJsonSettingsIndented = GetJsonSerializerSettings(indented: true);

		public static JsonSerializerSettings GetGlobalJsonSettings(bool indented)
		{
			return indented ? globalJsonSettingsIndented : globalJsonSettings;
		}

		private static JsonSerializerSettings GetJsonSerializerSettings(bool indented)
		{
			return new JsonSerializerSettings()
			{
				Formatting = indented ? Formatting.Indented : Formatting.None,
				ContractResolver = new CamelCasePropertyNamesExceptDictionaryKeysContractResolver()
			};
		}
	}

	/// <summary>
	/// JSON.NET by default will camel-case dictionary keys using the default camel case resolver
	/// 
	/// For example, this might cause a weird parsing mismatch:
	/// 
	/// Client class: Dictionary&lt;string, string&gt; RequestQueryString
	/// 
	/// JSON produced by client code when submitting to the backend:
	///			requestQueryString: {
	///				"jlptLevelLessThanOrEqualTo": "3"
	///			}
	///			
	/// JSON produced by client code when deserializing value from the backend 
	/// (and then submitting to the same backend, because Amplify sees the value as signed)
	/// 
	///			requestQueryString: {
	///				JlptLevelLessThanOrEqualTo: "3"
	///			}
	///			
	/// Because relying on the default camel-case resolver alone would cause a mismatch if requesting 
	/// again, the camelcased keys on the first request are then saved into a dictionary on the server,
	/// and the new query returns no results and the client sees an error because foreach (var kvp in QueryString) fails
	/// 
	/// TLDR: don't camel case the dictionary keys
	/// </summary>
	public class CamelCasePropertyNamesExceptDictionaryKeysContractResolver : CamelCasePropertyNamesContractResolver
	{
		/// <summary>
		/// Keeps dictionary keys exactly as they are while property names are still camel-cased.
		/// For example "JlptLevel" stays "JlptLevel" as a key, but a property named that becomes
		/// "jlptLevel".
		/// </summary>
		protected override JsonDictionaryContract CreateDictionaryContract(System.Type objectType)
		{
			var contract = base.CreateDictionaryContract(objectType);
			contract.DictionaryKeyResolver = propertyName => propertyName;
			return contract;
		}
	}
}
