// Stand-in for the Unity engine: JsonUtility.FromJsonOverwrite over public fields (System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly Dictionary<Type, Dictionary<string, FieldInfo>> fieldsByType = new Dictionary<Type, Dictionary<string, FieldInfo>>();

		// Fields named in the JSON are set; enums by name or number; fields of engine object types are never touched.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument document = JsonDocument.Parse(json, options))
				Populate(document.RootElement, objectToOverwrite);
		}

		static void Populate(JsonElement element, object target)
		{
			if (element.ValueKind != JsonValueKind.Object)
				return;
			Dictionary<string, FieldInfo> fields = Fields(target.GetType());
			foreach (JsonProperty property in element.EnumerateObject())
			{
				FieldInfo field;
				if (fields.TryGetValue(property.Name, out field))
					field.SetValue(target, Read(property.Value, field.FieldType, field.GetValue(target)));
			}
		}

		static bool IsEngineObject(Type t)
		{
			if (t.IsArray)
				return IsEngineObject(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsEngineObject(t.GetGenericArguments()[0]);
			return typeof(Object).IsAssignableFrom(t);
		}

		static Dictionary<string, FieldInfo> Fields(Type type)
		{
			Dictionary<string, FieldInfo> fields;
			if (!fieldsByType.TryGetValue(type, out fields))
			{
				fields = new Dictionary<string, FieldInfo>();
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !IsEngineObject(f.FieldType))
						fields[f.Name] = f;
				fieldsByType[type] = fields;
			}
			return fields;
		}

		static object Read(JsonElement e, Type t, object existing)
		{
			if (e.ValueKind == JsonValueKind.Null)
				return t.IsValueType ? existing : null;
			if (t == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool))
				return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
				return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t.IsPrimitive)
			{
				long whole;
				return Convert.ChangeType(e.TryGetInt64(out whole) ? whole : (long)e.GetDouble(), t, CultureInfo.InvariantCulture);
			}
			// Arrays of arrays and lists of lists are also filled here, each level through Read
			// again, while Unity's serializer skips such nested collections.
			if (t.IsArray)
			{
				Type elementType = t.GetElementType();
				Array array = Array.CreateInstance(elementType, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
					array.SetValue(Read(item, elementType, null), i++);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elementType = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(Read(item, elementType, null));
				return list;
			}
			// A nested class or struct: its fields are overwritten in place (a struct in its boxed copy).
			object target = existing ?? Activator.CreateInstance(t, true);
			Populate(e, target);
			return target;
		}
	}
}
