// Stand-in for UnityEngine's JsonUtility: public (or [SerializeField]) fields of [Serializable] types, nested types, arrays and List<T>; no dictionaries or properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Serializes and parses JSON by reflection: ToJson walks the qualifying fields of a type and
	/// its base types through WriteObject and WriteValue, and FromJson fills a fresh instance from
	/// the same field list through ReadValue, both cutting off nesting deeper than ten levels.
	/// </summary>
	public static class JsonUtility
	{
		const int MaxDepth = 10;


		/// <summary>Null strings are written as "", null arrays and lists as [], null objects with their defaults.</summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			MemoryStream lStream = new MemoryStream();
			JsonWriterOptions lOptions = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (Utf8JsonWriter lWriter = new Utf8JsonWriter(lStream, lOptions)) WriteObject(lWriter, obj.GetType(), obj, 0);
			return Encoding.UTF8.GetString(lStream.ToArray());
		}

		/// <summary>Fields missing from the text keep their defaults.</summary>
		public static T FromJson<T>(string json)
		{
			using (JsonDocument lDoc = JsonDocument.Parse(json)) return (T)ReadValue(lDoc.RootElement, typeof(T), 0);
		}

		static List<FieldInfo> Fields(Type pType)
		{
			List<FieldInfo> lFields = new List<FieldInfo>();
			if (pType == null || pType == typeof(object) || pType == typeof(ValueType)) return lFields;
			lFields.AddRange(Fields(pType.BaseType));
			foreach (FieldInfo lF in pType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!lF.IsInitOnly && !lF.IsDefined(typeof(NonSerializedAttribute), false) && (lF.IsPublic || lF.IsDefined(typeof(SerializeField), false)) && CanWrite(lF.FieldType))
					lFields.Add(lF);
			return lFields;
		}

		static Type ListItem(Type pType)
		{
			return pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>) ? pType.GetGenericArguments()[0] : null;
		}

		static bool CanWrite(Type pType)
		{
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string)) return true;
			Type lItem = pType.IsArray ? pType.GetElementType() : ListItem(pType);
			if (lItem != null) return (!pType.IsArray || pType.GetArrayRank() == 1) && !lItem.IsArray && ListItem(lItem) == null && CanWrite(lItem);
			// A field whose type derives from UnityEngine.Object is skipped altogether in this
			// stub, unlike Unity, which writes such a reference as an instanceID.
			return !pType.IsGenericType && !typeof(Object).IsAssignableFrom(pType) && !typeof(Delegate).IsAssignableFrom(pType)
				&& pType.IsDefined(typeof(SerializableAttribute), false);
		}

		static void WriteObject(Utf8JsonWriter pW, Type pType, object pObj, int pDepth)
		{
			if (pObj == null) pObj = New(pType);
			pW.WriteStartObject();
			if (pDepth <= MaxDepth)
				foreach (FieldInfo lF in Fields(pType))
				{
					pW.WritePropertyName(lF.Name);
					WriteValue(pW, lF.FieldType, lF.GetValue(pObj), pDepth + 1);
				}
			pW.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter pW, Type pType, object pValue, int pDepth)
		{
			if (pType == typeof(string)) pW.WriteStringValue((string)pValue ?? "");
			else if (pType == typeof(bool)) pW.WriteBooleanValue((bool)pValue);
			else if (pType == typeof(float)) pW.WriteNumberValue((float)pValue);
			else if (pType == typeof(double)) pW.WriteNumberValue((double)pValue);
			else if (pType == typeof(char)) pW.WriteNumberValue((char)pValue);
			else if (pType == typeof(ulong)) pW.WriteNumberValue((ulong)pValue);
			else if (pType.IsPrimitive || pType.IsEnum) pW.WriteNumberValue(Convert.ToInt64(pValue));
			else if (pType.IsArray || ListItem(pType) != null)
			{
				Type lItem = pType.IsArray ? pType.GetElementType() : ListItem(pType);
				pW.WriteStartArray();
				if (pValue != null) foreach (object lValue in (IEnumerable)pValue) WriteValue(pW, lItem, lValue, pDepth);
				pW.WriteEndArray();
			}
			else WriteObject(pW, pType, pValue, pDepth);
		}

		static object New(Type pType)
		{
			if (pType.IsValueType) return Activator.CreateInstance(pType);
			return pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(pType, true) : RuntimeHelpers.GetUninitializedObject(pType);
		}

		static object ReadValue(JsonElement pE, Type pType, int pDepth)
		{
			if (pType == typeof(string)) return pE.ValueKind == JsonValueKind.String ? pE.GetString() : pE.GetRawText();
			if (pType == typeof(bool)) return pE.GetBoolean();
			if (pType == typeof(float)) return pE.GetSingle();
			if (pType == typeof(double)) return pE.GetDouble();
			if (pType == typeof(ulong)) return pE.GetUInt64();
			if (pType.IsEnum) return Enum.ToObject(pType, pE.GetInt64());
			if (pType.IsPrimitive) return Convert.ChangeType(pE.TryGetInt64(out long lWhole) ? lWhole : (long)pE.GetDouble(), pType);
			Type lItem = pType.IsArray ? pType.GetElementType() : ListItem(pType);
			if (lItem != null)
			{
				List<object> lValues = new List<object>();
				if (pE.ValueKind == JsonValueKind.Array) foreach (JsonElement lE in pE.EnumerateArray()) lValues.Add(ReadValue(lE, lItem, pDepth));
				IList lList = pType.IsArray ? Array.CreateInstance(lItem, lValues.Count) : (IList)Activator.CreateInstance(pType);
				for (int i = 0; i < lValues.Count; i++) if (pType.IsArray) lList[i] = lValues[i]; else lList.Add(lValues[i]);
				return lList;
			}
			object lObj = New(pType);
			if (pE.ValueKind != JsonValueKind.Object || pDepth > MaxDepth) return lObj;
			foreach (FieldInfo lF in Fields(pType))
			{
				JsonElement lValue;
				if (pE.TryGetProperty(lF.Name, out lValue) && lValue.ValueKind != JsonValueKind.Null)
					lF.SetValue(lObj, ReadValue(lValue, lF.FieldType, pDepth + 1));
			}
			return lObj;
		}
	}
}
