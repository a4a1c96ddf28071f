using System;
using System.Reflection;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Support.Classes
{
	/// <summary>
	/// Class provides static support for creating <see cref="GenericMethodDelegate"/> references to instance or static methods located by name.
	/// </summary>
	public class AsyncMethod
	{
		/// <summary>
		/// Static convenience method creates a <see cref="GenericMethodDelegate"/> from a method name and class instance owner.
		/// </summary>
		/// <param name="methodName">Method name associated with the target class.</param>
		/// <param name="ownerClass">Target class instance containing the designated method.</param>
		/// <returns>Reference to the newly created <see cref="GenericMethodDelegate"/>.</returns>
		public static GenericMethodDelegate CreateGenericDelegate(string methodName, object ownerClass)
		{
			if (string.IsNullOrEmpty(methodName))
			{ throw new SolnovanInvalidParameterException("methodName", methodName, Environment.StackTrace); }

			if (ownerClass == null)
			{ throw new SolnovanInvalidParameterException("ownerClass", null, Environment.StackTrace); }

			MethodInfo methodInfo = null;
			try
			{ methodInfo = ownerClass.GetType().GetMethod(methodName); }
			catch (Exception ex)
			{ throw new SolnovanException("Error extracting method information", methodName, ex); }

			Delegate delegateObj = null;
			try
			{ delegateObj = Delegate.CreateDelegate(typeof(GenericMethodDelegate), ownerClass, methodInfo); }
			catch (Exception ex)
			{ throw new SolnovanException("Error creating method delegate", methodName, ex); }

			return (GenericMethodDelegate)delegateObj;
		}

		/// <summary>
		/// Static convenience method creates a <see cref="GenericMethodDelegate"/> from a static method name and its declaring type.
		/// </summary>
		/// <param name="methodName">Static method name associated with the target type.</param>
		/// <param name="targetType">Type declaring the designated method.</param>
		/// <returns>Reference to the newly created <see cref="GenericMethodDelegate"/>.</returns>
		public static GenericMethodDelegate CreateGenericDelegate(string methodName, Type targetType)
		{
			if (string.IsNullOrEmpty(methodName))
			{ throw new SolnovanInvalidParameterException("methodName", methodName, Environment.StackTrace); }

			if (targetType == null)
			{ throw new SolnovanInvalidParameterException("targetType", null, Environment.StackTrace); }

			MethodInfo methodInfo = null;
			try
			{ methodInfo = targetType.GetMethod(methodName); }
			catch (Exception ex)
			{ throw new SolnovanException("Error extracting method information", methodName, ex); }

			Delegate delegateObj = null;
			try
			{ delegateObj = Delegate.CreateDelegate(typeof(GenericMethodDelegate), null, methodInfo); }
			catch (Exception ex)
			{ throw new SolnovanException("Error creating method delegate", methodName, ex); }

			return (GenericMethodDelegate)delegateObj;
		}

		public AsyncMethod() 
		{ }
	}
}
