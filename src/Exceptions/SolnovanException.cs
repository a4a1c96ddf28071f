namespace Talrilia.IxriTix.Exceptions
{
	using System;
	using Talrilia.IxriTix.Diagnostics;
	/// <summary>
	/// Base exception class of the library; each new instance is handed to the developer trace
	/// </summary>
	public class SolnovanException : Exception
	{
		/// <summary> exception data property variable</summary>
		protected readonly object _exceptionData;
		/// <summary> call stack property variable</summary>
		protected readonly string _callStack;

		/// <summary>
		/// Data object describing what the exception is about, can be null
		/// </summary>
		public object ExceptionData
		{
			get { return _exceptionData; }
		}

		/// <summary>
		/// Call stack string where the exception was raised
		/// </summary>
		public string CallStack
		{
			get { return _callStack; }
		}

		/// <param name="message">message describing the problem</param>
		/// <param name="callStack">call stack string</param>
		public SolnovanException(string message, string callStack)
			: this(message, null, callStack)
		{
		}

		/// <param name="message">message describing the problem</param>
		/// <param name="innerException">exception that caused this one</param>
		public SolnovanException(string message, Exception innerException)
			: this(message, null, innerException)
		{
		}

		/// <param name="message">message describing the problem</param>
		/// <param name="exceptionData">data object describing the problem, can be null</param>
		/// <param name="callStack">call stack string</param>
		public SolnovanException(string message, object exceptionData, string callStack)
			: base(message)
		{
			_exceptionData = exceptionData;
			_callStack = callStack;
			DeveloperTrace.Trace_Exception(this);
		}

		/// <param name="message">message describing the problem</param>
		/// <param name="exceptionData">data object describing the problem, can be null</param>
		/// <param name="innerException">exception that caused this one</param>
		public SolnovanException(string message, object exceptionData, Exception innerException)
			: base(message, innerException)
		{
			_exceptionData = exceptionData;
			_callStack = Environment.StackTrace;
			DeveloperTrace.Trace_Exception(this);
		}
	}
}
