/*
 * SaveDict keeps one savable's values by key, whether they were put in live with Add or read as
 * plain values from a save. ToSaveData runs each value through ToSaveValue, which flattens enums,
 * DateTime, the obscured numbers, BossInfo, dictionaries and lists into strings, numbers, bools,
 * lists and string-keyed dictionaries. The getters go the other way through ConvertValue and
 * FromSaveValue, rebuilding the requested type. A value that fails to convert is logged, and the
 * caller gets the default or an empty value instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The save data of one ISavable: values by key, written as plain JSON values (enums by name). Reading
/// converts back to the type asked for, whether the values are fresh or read from the save file.
/// </summary>
public class SaveDict
{
	/// <summary>
	/// May mix live objects from Add with plain values from a loaded save, so every read must
	/// convert.
	/// </summary>
	private Dictionary<string, object> values;

	public SaveDict()
	{
		values = new Dictionary<string, object>();
	}

	public SaveDict(Dictionary<string, object> savedValues)
	{
		if (savedValues != null)
		{
			// A copy, so Adds here do not change the caller's dictionary.
			values = new Dictionary<string, object>(savedValues);
		}
		else
		{
			values = new Dictionary<string, object>();
		}
	}

	public void Add(string key, object value)
	{
		// A repeated key overwrites the old value.
		values[key] = value;
	}

	/// <summary>
	/// defaultValue also when the stored value cannot be read as T (that is logged).
	/// </summary>
	public T GetValueOrDefault<T>(string key, T defaultValue)
	{
		object value;
		if (!values.TryGetValue(key, out value) || value == null)
		{
			return defaultValue;
		}

		try
		{
			return (T)ConvertValue(value, typeof(T));
		}
		catch (Exception e)
		{
			Debug.LogError("Saved value \"" + key + "\" cannot be read as " + typeof(T).Name + ": " + e.Message);
			return defaultValue;
		}
	}

	/// <summary>
	/// A missing value gives a new empty T: an empty list or dictionary, 0, an empty string.
	/// </summary>
	public T GetValueOrEmpty<T>(string key)
	{
		object value;
		if (values.TryGetValue(key, out value) && value != null)
		{
			try
			{
				return (T)ConvertValue(value, typeof(T));
			}
			catch (Exception e)
			{
				Debug.LogError("Saved value \"" + key + "\" cannot be read as " + typeof(T).Name + ": " + e.Message);
			}
		}

		// Reached both when the key is missing and when conversion failed; a type with no public
		// parameterless constructor gives null here.
		return (T)CreateEmpty(typeof(T));
	}

	public Dictionary<string, object> ToSaveData()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		foreach (KeyValuePair<string, object> pair in values)
		{
			saveData[pair.Key] = ToSaveValue(pair.Value);
		}
		return saveData;
	}

	private static object ConvertValue(object value, Type type)
	{
		if (type.IsInstanceOfType(value))
		{
			return value;
		}
		// Anything not already a T is flattened first and then rebuilt. For example, a long 5
		// asked for as ObscuredInt passes through ToSaveValue unchanged, and FromSaveValue turns
		// it into ObscuredInt 5.
		return FromSaveValue(ToSaveValue(value), type);
	}

	private static object CreateEmpty(Type type)
	{
		if (type == typeof(string))
		{
			return string.Empty;
		}
		// GetConstructor with Type.EmptyTypes finds only a public parameterless constructor.
		if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null)
		{
			return Activator.CreateInstance(type);
		}
		return null;
	}

	private static object ToSaveValue(object value)
	{
		if (value == null || value is string || value is bool)
		{
			return value;
		}
		if (value is Enum)
		{
			return value.ToString();
		}
		if (value is DateTime)
		{
			// ToBinary keeps the DateTimeKind, so UTC times come back as UTC.
			return ((DateTime)value).ToBinary();
		}
		if (value is ObscuredInt)
		{
			return (int)(ObscuredInt)value;
		}
		if (value is ObscuredLong)
		{
			return (long)(ObscuredLong)value;
		}
		if (value is ObscuredFloat)
		{
			return (float)(ObscuredFloat)value;
		}
		if (value is BossInfo)
		{
			// The BossInfo's dictionary is itself flattened, so its values end up plain too.
			return ToSaveValue(((BossInfo)value).GetDict());
		}
		if (value is IDictionary)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				// Keys become strings for JSON. An enum key is written by name, and an int key 3
				// becomes "3".
				dict[KeyToString(entry.Key)] = ToSaveValue(entry.Value);
			}
			return dict;
		}
		if (value is IList)
		{
			List<object> list = new List<object>();
			foreach (object item in (IList)value)
			{
				list.Add(ToSaveValue(item));
			}
			return list;
		}
		// Numbers and any other type pass through unchanged.
		return value;
	}

	private static string KeyToString(object key)
	{
		if (key is Enum)
		{
			return key.ToString();
		}
		return Convert.ToString(key, CultureInfo.InvariantCulture);
	}

	private static object FromSaveValue(object saved, Type type)
	{
		if (saved == null)
		{
			// A missing value becomes the type's default, such as 0 or false, rather than failing
			// a cast.
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
		if (type == typeof(object))
		{
			return saved;
		}
		if (type.IsEnum)
		{
			string name = saved as string;
			if (name != null)
			{
				// Enum.Parse takes member names and numbers alike.
				return Enum.Parse(type, name);
			}
			// Covers an enum stored as a number, for example 2, which becomes the member whose
			// value is 2.
			return Enum.ToObject(type, Convert.ToInt64(saved, CultureInfo.InvariantCulture));
		}
		if (type == typeof(string))
		{
			return Convert.ToString(saved, CultureInfo.InvariantCulture);
		}
		if (type == typeof(DateTime))
		{
			// Reverses the ToBinary in ToSaveValue, so the DateTimeKind is kept.
			return DateTime.FromBinary(Convert.ToInt64(saved, CultureInfo.InvariantCulture));
		}
		if (type == typeof(ObscuredInt))
		{
			return (ObscuredInt)Convert.ToInt32(saved, CultureInfo.InvariantCulture);
		}
		if (type == typeof(ObscuredLong))
		{
			return (ObscuredLong)Convert.ToInt64(saved, CultureInfo.InvariantCulture);
		}
		if (type == typeof(ObscuredFloat))
		{
			return (ObscuredFloat)Convert.ToSingle(saved, CultureInfo.InvariantCulture);
		}
		if (type == typeof(BossInfo))
		{
			return new BossInfo((Dictionary<string, object>)saved);
		}
		if (type.IsGenericType)
		{
			Type definition = type.GetGenericTypeDefinition();
			Type[] arguments = type.GetGenericArguments();
			if (definition == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)saved)
				{
					// An entry that no longer converts (e.g. a renamed enum member) is dropped, not
					// the whole list.
					try
					{
						list.Add(FromSaveValue(item, arguments[0]));
					}
					catch (Exception e)
					{
						Debug.LogError("List entry " + item + " dropped: " + e.Message);
					}
				}
				return list;
			}
			if (definition == typeof(Dictionary<,>))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in (IDictionary)saved)
				{
					try
					{
						// Keys come back from their strings, for example "3" becomes int 3 through
						// the IConvertible branch below.
						dict[FromSaveValue(entry.Key, arguments[0])] = FromSaveValue(entry.Value, arguments[1]);
					}
					catch (Exception e)
					{
						Debug.LogError("Dictionary entry " + entry.Key + " dropped: " + e.Message);
					}
				}
				return dict;
			}
		}
		if (typeof(IConvertible).IsAssignableFrom(type))
		{
			// Covers JSON numbers read into int or float, and text parsed with the invariant
			// culture.
			return Convert.ChangeType(saved, type, CultureInfo.InvariantCulture);
		}
		// Every getter catches this throw, logs it and falls back.
		throw new InvalidCastException("no conversion from " + saved.GetType().Name + " to " + type.Name);
	}
}
