/*
 * Converts loosely typed values, such as data-row fields, to int, string, DateTime or bool without
 * throwing. Each method maps null and DBNull to the caller's default, then keeps that default if
 * the System.Convert call throws, so ToInt32("abc", -1) gives -1.
 */
using System;

namespace Talrilia.IxriTix.CustomConvert
{
	public class SafeConvert
	{
		public static int ToInt32(object value, int defaultValue)
		{
			if (value == null ||
				value.GetType() == typeof(System.DBNull))
			{ return defaultValue; }

			int rvValue = defaultValue;

			try{ rvValue  = System.Convert.ToInt32(value); }
			catch{}

			return rvValue;
		}
		
		public static string ToString(object value, string defaultValue)
		{
			if (value == null ||
				value.GetType() == typeof(System.DBNull))
			{ return defaultValue; }

			string rvValue = defaultValue;

			try
			{ 
				rvValue  = System.Convert.ToString(value);
				// Whitespace is trimmed first and null characters second, so " ab\0" ends as "ab",
				// while "\0 ab" keeps its space and becomes " ab".
				rvValue  = rvValue.Trim().Trim('\0');
			}
			catch{}

			return rvValue;
		}

		public static DateTime ToDateTime(object value, DateTime defaultValue)
		{
			if (value == null ||
				value.GetType() == typeof(System.DBNull))
			{ return defaultValue; }

			DateTime rvValue = defaultValue;

			try{ rvValue  = System.Convert.ToDateTime(value); }
			catch{}

			return rvValue;
		}

		public static Boolean ToBoolean(object value, Boolean defaultValue)
		{
			if (value == null ||
				value.GetType() == typeof(System.DBNull))
			{ return defaultValue; }

			Boolean rvValue = defaultValue;

			try{ rvValue  = System.Convert.ToBoolean(value); }
			catch{}

			return rvValue;
		}
	}
}
