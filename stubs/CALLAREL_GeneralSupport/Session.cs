// Stand-in for Talrilia.CALLAREL_GeneralSupport.Session, a library that cannot be had:
// only the members that IxriTix calls.
using System;
using System.Diagnostics;

namespace Talrilia.CALLAREL_GeneralSupport
{
	/// <summary>
	/// The running application's session: its process name and the folders it writes to
	/// </summary>
	public class Session
	{
		private static readonly Session _currentSession = new Session();

		/// <summary> Session of the running application </summary>
		public static Session CurrentSession
		{
			get { return _currentSession; }
		}

		/// <summary> Folder where the application writes its output (its base directory) </summary>
		public string ApplicationOutputFolder
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); }
		}

		/// <summary> Folder where the application keeps its settings (its base directory) </summary>
		public string ApplicationSettingsFolder
		{
			get { return ApplicationOutputFolder; }
		}

		/// <summary> Name of the running process </summary>
		public string ExecutingProcessName
		{
			get { return Process.GetCurrentProcess().ProcessName; }
		}
	}
}
