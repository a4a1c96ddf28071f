using System;

namespace Talrilia.IxriTix
{
	/// <summary>
	/// Trace Log File Save Frequency Enum
	/// </summary>
	public enum TraceLogFrequency
	{
		/// <summary>Day trace data saved in one file</summary>
		Daily,
		/// <summary>Hourly trace data saved in one file</summary>
		Hourly
	}
}
