namespace Talrilia.IxriTix.Exceptions
{
	using System;
	/// <summary>
	/// Exception class to throw when a virtual function has no override
	/// </summary>
	public class SolnovanVirtualFunctionException : SolnovanException
	{
		/// <summary>
		/// Appropriate exception thrown to indicate that an abstract function cannot be used
		/// </summary>
		/// <param name="callStack">call stack string</param>
		public SolnovanVirtualFunctionException(string callStack)
			: base( "No override for pure virtual function", callStack )
		{
		}
	}
}
