/*
 * Converts loosely typed values, such as database fields, into int, long, float, DateTime, string
 * or bool, returning a caller-supplied default instead of throwing. IsNum screens the integer
 * overloads, the others catch conversion exceptions, and the generic GetValue dispatches on the
 * target type to the matching overload or else falls back to Convert.ChangeType.
 */
using System;
namespace Zalbevo.Model
{
	public class Utility
	{
		#region 基本数据转换
		/// <summary>
		/// 判断是否为数字
		/// </summary>
		public static bool IsNum(object num)
		{
			if (num == null || num == System.DBNull.Value || (string.IsNullOrEmpty(num.ToString())))
				return false; //空值 非数值;
			// Minus signs are removed before the pattern searches for any non-digit, so "-12"
			// passes while "1.5", "12a" or " 12" fail.
			if (System.Text.RegularExpressions.Regex.IsMatch(num.ToString().Replace("-", ""), @"[^\d]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
				return false; //非数值;
			return true;
		}
		/// <summary>
		/// 根据目标类型返回值
		/// </summary>
		public static long GetValue(object obj, long defaultValue)
		{
			if (IsNum(obj))
				return Convert.ToInt64(obj);
			return defaultValue;
		}

		public static float GetValue(object obj, double defaultValue)
		{
			try { return (float)Convert.ToDouble(obj); }
			catch { return (float)defaultValue; }
		}

		/// <summary>
		/// Null returns the default directly; DBNull or unparsable text make Convert.ToDateTime
		/// throw, which also yields the default.
		/// </summary>
		public static DateTime GetValue(object time, DateTime defaultValue)
		{
			if (time == null)
				return defaultValue;
			try { return Convert.ToDateTime(time); }
			catch { return defaultValue; }
		}

		/// <summary>
		/// 根据目标类型返回值
		/// </summary>
		public static int GetValue(object obj, int defaultValue)
		{
			// Only text shorter than the ten characters of Int32.MaxValue converts, e.g.
			// "123456789" gives 123456789 but "2000000000" gives the default; a minus sign counts
			// toward the length.
			if (IsNum(obj) && obj.ToString().Length < System.Int32.MaxValue.ToString().Length)
				return Convert.ToInt32(obj);
			return defaultValue;
		}

		/// <summary>
		/// 根据目标类型返回值
		/// </summary>
		public static string GetValue(object obj, string defaultValue)
		{
			// Null, DBNull and anything whose text is empty give the default; whitespace-only text
			// is returned unchanged.
			if (obj == null || obj == System.DBNull.Value || (string.IsNullOrEmpty(obj.ToString())))
				return defaultValue;
			return obj.ToString();
		}

		public static Boolean GetValue(Object obj, Boolean defaultValue)
		{
			// Convert.ToBoolean accepts "True" or "False" in any case and numbers, nonzero being
			// true; null gives false, and other text throws and yields the default.
			try { return Convert.ToBoolean(obj); }
			catch { return defaultValue; }
		}

		/// <summary>
		/// 根据目标类型返回值: the overload above for the type of the default; another type is
		/// converted with Convert.ChangeType, the default where that fails.
		/// </summary>
		public static T GetValue<T>(object obj, T defaultValue)
		{
			object value;
			// Each branch casts the default through object to reach the exact non-generic
			// overload; float and every other type go to ChangeType.
			if (typeof(T) == typeof(int))
				value = GetValue(obj, (int)(object)defaultValue);
			else if (typeof(T) == typeof(long))
				value = GetValue(obj, (long)(object)defaultValue);
			else if (typeof(T) == typeof(string))
				value = GetValue(obj, (string)(object)defaultValue);
			else if (typeof(T) == typeof(DateTime))
				value = GetValue(obj, (DateTime)(object)defaultValue);
			else if (typeof(T) == typeof(bool))
				value = GetValue(obj, (bool)(object)defaultValue);
			else
			{
				// Any exception from ChangeType, such as for null into a value type or unparsable
				// text, gives the default.
				try { value = Convert.ChangeType(obj, typeof(T)); }
				catch { value = defaultValue; }
			}
			return (T)value;
		}
		#endregion
	}
}
