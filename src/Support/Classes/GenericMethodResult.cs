/*
 * Carries either a method's return value or the exception it raised; GetResult rethrows a stored
 * exception, otherwise returns the value, null by default.
 */
using System;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Support.Classes
{
	public class GenericMethodResult
	{
		protected object _result;
		protected Exception _exception;

		public GenericMethodResult() 
		{ }
			
		public GenericMethodResult(object result)
		{ _result = result; }
		
		public GenericMethodResult(Exception exception)
		{ _exception = exception; }

		public object GetResult()
		{
			if (_exception != null)
			{ throw _exception; }
			
			return _result;
		}
	}
}
