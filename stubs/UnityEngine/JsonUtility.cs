// Stand-in for the Unity engine: JsonUtility, reading what Unity serializes (public and [SerializeField] fields), through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class UnityFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
				return members;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				// Readonly fields are written too, unlike Unity, whose serializer leaves readonly
				// fields untouched.
				property.Readable = property.Writable = true;
				return property;
			}
		}

		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings { ContractResolver = new UnityFields() };

		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_Settings); }
	}
}
