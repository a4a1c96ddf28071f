namespace Talrilia.IxriTix.Win32
{
	/// <summary>
	/// Process information for an application
	/// </summary>
	public class ApplicationInfo : ProcessInfo
	{
		/// <summary>
		/// Adds nothing to ProcessInfo.
		/// </summary>
		public ApplicationInfo( string processName )
			: base( processName )
		{
		}//eom
	}//eoc
}//eons
