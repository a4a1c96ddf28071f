// Stand-in for Talrilia.CALLAREL_GeneralSupport.DateTimeSupport, a library that cannot be had:
// only the members that IxriTix calls.
using System;

namespace Talrilia.CALLAREL_GeneralSupport
{
	public class DateTimeSupport
	{
		/// <summary>
		/// Time stamp for file names: "yyyyMMdd", or "yyyyMMddHHmmss" unless the date part alone is asked for
		/// </summary>
		public static string GenerateTimestamp(DateTime dateTime, bool dateOnly)
		{
			return dateTime.ToString(dateOnly ? "yyyyMMdd" : "yyyyMMddHHmmss");
		}
	}
}
