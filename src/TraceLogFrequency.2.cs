namespace Talrilia.IxriTix {
	/// <summary>
	/// Daily is the first member and so has value zero, making it the default for an unset field.
	/// </summary>
	public enum TraceLogFrequency { Daily, Hourly }
}
