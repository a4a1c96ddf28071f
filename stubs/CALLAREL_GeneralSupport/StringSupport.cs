// Stand-in for Talrilia.CALLAREL_GeneralSupport.StringSupport, a library that cannot be had:
// only the members that IxriTix calls.
namespace Talrilia.CALLAREL_GeneralSupport
{
	public class StringSupport
	{
		/// <summary>
		/// Two digit text of a number below ten: 9 gives "09"
		/// </summary>
		public static string AddLeadingZero(int value)
		{
			return value.ToString("00");
		}
	}
}
