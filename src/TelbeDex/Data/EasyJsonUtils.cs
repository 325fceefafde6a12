using System;
using UnityEngine;

namespace Obbera.TelbeDex.Data
{
	public static class EasyJsonUtils
	{
		// This is for supporting Pretty Print Enums.
		// Change "propertyName": 17 to a name like "propertyName": "Foo"
		public static string WithPrettyEnums<T>(this string json, string propertyName)
		{
			// Assumes enum values run 0, 1, 2 and so on, because the index i is written as the
			// number; for an enum whose values are 1, 2, 4, the index would not match the stored
			// numbers.
			T[] values = (T[])System.Enum.GetValues(typeof(T));
			// Runs from the highest index down, so "propertyName": 1 never matches the start of 12.
			for (int i = values.Length - 1; i >= 0; i--)
			{
				// Matches only the exact spacing that pretty printing gives, one space after the
				// colon.
				string original = $"\"{propertyName}\": {i}";
				string modified = $"\"{propertyName}\": \"{values[i].ToString()}\"";

				json = json.Replace(original, modified);
			}
			return json;
		}

		// This is for supporting Pretty Print Enums.
		// Change "propertyName": "Foo" to a number like "propertyName": 17
		public static string FromPrettyEnums<T>(this string json, string propertyName)
		{
			T[] values = (T[])System.Enum.GetValues(typeof(T));
			for (int i = 0; i < values.Length; i++)
			{
				string original = $"\"{propertyName}\": {i}";
				string modified = $"\"{propertyName}\": \"{values[i].ToString()}\"";

				// Reverse of WithPrettyEnums; the replacement pair is swapped, so "Foo" is turned
				// back into its index.
				json = json.Replace(modified, original);
			}
			return json;
		}
	}
}
