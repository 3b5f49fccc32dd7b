// Replacement for LitJson (JsonMapper), handing on to Newtonsoft.Json.
// Maps public instance properties and public fields as LitJson does (non-public members are
// ignored, members missing from the text are left as they are), numbers into any numeric field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
	public static class JsonMapper
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new PublicMemberResolver(false),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
			Converters = { new PlainObjectConverter() },
		};

		// Reading also fills public static properties, as LitJson does (PlayerData.Load relies on it).
		static readonly JsonSerializerSettings readSettings = new JsonSerializerSettings
		{
			ContractResolver = new PublicMemberResolver(true),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
			Converters = { new PlainObjectConverter() },
		};

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, readSettings);
		}

		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj, settings);
		}

		// Public instance properties (with any setter for reading) and public instance fields; for reading
		// also the public static properties.
		class PublicMemberResolver : DefaultContractResolver
		{
			readonly bool statics;

			public PublicMemberResolver(bool statics) { this.statics = statics; }

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
				BindingFlags propertyFlags = statics ? flags | BindingFlags.Static : flags;
				return objectType.GetProperties(propertyFlags).Where(p => p.GetIndexParameters().Length == 0).Cast<MemberInfo>()
					.Concat(objectType.GetFields(flags)).ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				PropertyInfo pi = member as PropertyInfo;
				property.Ignored = false;
				property.Readable = pi == null || pi.CanRead;
				property.Writable = pi == null || pi.CanWrite;
				if (pi != null && (pi.GetMethod ?? pi.SetMethod).IsStatic)
				{
					property.ValueProvider = new ReflectionValueProvider(member);
				}
				return property;
			}
		}

		// Values read into an `object` slot come out as LitJson gives them: int (long when too big), double, string, bool.
		class PlainObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
			public override bool CanWrite { get { return false; } }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				switch (reader.TokenType)
				{
					case JsonToken.Integer:
						long n = Convert.ToInt64(reader.Value);
						return n >= int.MinValue && n <= int.MaxValue ? (object)(int)n : n;
					case JsonToken.StartArray:
						return serializer.Deserialize<object[]>(reader);
					case JsonToken.StartObject:
						return serializer.Deserialize<Dictionary<string, object>>(reader);
					default:
						return reader.Value;
				}
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}
	}
}
