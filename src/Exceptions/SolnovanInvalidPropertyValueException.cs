namespace Talrilia.IxriTix.Exceptions
{
	using System;
	/// <summary>
	/// Exception class to throw when a class member or property is out of range
	/// </summary>
	public class SolnovanInvalidPropertyValueException : SolnovanException
	{
		/// <summary>
		/// Initializes a new instance of the exception class with the property name.
		/// </summary>
		/// <param name="propertyName">Name of the invalid parameter, can be null</param>
		/// <param name="propertyValue">invalid value of the property, can be null</param>
		/// <param name="message">message describing the problem</param>
		public SolnovanInvalidPropertyValueException(string propertyName, object propertyValue, string message)
			: base(String.Format("Invalid value ({0}) for '{1}': {2}", (propertyValue == null ? "null" : propertyValue.ToString()), propertyName, message), string.Empty)
		{
		}
	}
}
