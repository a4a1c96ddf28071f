namespace Talrilia.IxriTix.Exceptions
{
	using System;
	/// <summary>
	/// Exception class to throw when a function parameter is invalid
	/// </summary>
	public class SolnovanInvalidParameterException : SolnovanException
	{
		/// <summary>
		/// Initializes a new instance of the exception class with the parameter name.
		/// </summary>
		/// <param name="parameterName">Name of the invalid parameter</param>
		/// <param name="parameterValue">invalid value of the parameter, can be null</param>
		/// <param name="callStack">call stack string</param>
		public SolnovanInvalidParameterException(string parameterName, object parameterValue, string callStack)
			: base(String.Format("Invalid value ({0}) for parameter '{1}'", (parameterValue == null ? "null" : parameterValue.ToString()), parameterName), callStack)
		{
		}
	}
}
