using System;
using Talrilia.IxriTix.Diagnostics;
using Talrilia.IxriTix.Exceptions;
using System.Reflection;
using Talrilia.IxriTix.Support.Classes;
using Talrilia.IxriTix.Serialize;

namespace Talrilia.IxriTix
{
	/// <summary>
	/// Exposes Operations library support functionality
	/// </summary>
	public class OperationSupport
	{
		/// <summary>
		/// Invokes the IPropertyValidity.AssertValidity() function
		/// </summary>
		/// <param name="obj">Must Inherit From IPropertyValidity interface</param>
		public static void InvokeIPropertyValidityAssertValidity (object obj)
		{
			if(obj==null) return;
			// Objects that do not implement IPropertyValidity are ignored without error.
			if(typeof(IPropertyValidity).IsAssignableFrom(obj.GetType())==false) return;

			MethodInfo methodInfo= obj.GetType().GetMethod("AssertValidity");
			if(methodInfo==null)
			{
				// no such method implementation exception
				throw new SolnovanException("Error getting AssertValidity method information", obj.GetType().Name, System.Environment.StackTrace);
			}
			try
			{
				// Invoke the method with no parameters
				methodInfo.Invoke(obj, null);
			}
			catch (TargetInvocationException ex)
			{
				// Rethrows the exception that AssertValidity threw so callers see it instead of
				// the reflection wrapper, though its original stack trace is reset.
				throw ex.InnerException;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
