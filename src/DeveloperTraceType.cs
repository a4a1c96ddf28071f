using System;

namespace Talrilia.IxriTix
{
	/// <summary>
	/// Development Trace Event Type Enum
	/// </summary>
	public enum DeveloperTraceType
	{
		/// <summary> notification type enum </summary>
		Notification,
		// LogMessage type enum
		LogMessage,
		/// <summary> exception type enum </summary>
		Exception
	}
}
