/*
 * Merges one dictionary into another: source entries overwrite matching keys, and a null source
 * changes nothing.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
	public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
	{
		if (source == null)
		{
			return;
		}
		foreach (KeyValuePair<TKey, TValue> entry in source)
		{
			target[entry.Key] = entry.Value;
		}
	}
}
