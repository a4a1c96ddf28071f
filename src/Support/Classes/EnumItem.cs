namespace Talrilia.IxriTix.Support.Classes
{
	using System;
	using Talrilia.IxriTix;
    using Talrilia.IxriTix.Exceptions;
	/// <summary>
	/// Class that encapsulates an enum object for easy binding
	/// </summary>
	public class EnumItem
	{
		/// <summary> enum value property variable</summary>
		protected readonly object _enumValue;
		/// <summary> string description of enum item </summary>
		protected readonly string _description;
		/// <summary>
		/// Read-only access to enum member
		/// </summary>
		public object EnumValue
		{
			get { return _enumValue; }
		}
		/// <summary>
		/// Read only access to description property
		/// </summary>
		public string Description
		{
			get { return _description;}
		}

		/// <summary>
		/// Constructor that takes an enum value and a string description property
		/// </summary>
		/// <param name="enumValue">member of known enum type</param>
		/// <param name="description">displayable string description type</param>
		public EnumItem(object enumValue, string description)
		{
			// Input validation
			if(enumValue==null)
			{
				throw new SolnovanInvalidParameterException("enumValue", null, System.Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(description))
			{
				throw new SolnovanInvalidParameterException("description", description, System.Environment.StackTrace);
			}
			_enumValue=enumValue;
			_description = description;
		}

		/// <summary>
		/// Constructor that takes just an enum value
		/// </summary>
		/// <param name="enumValue">value of a known enum type</param>
		public EnumItem(object enumValue)
		{
			// Input validation
			if(enumValue==null)
			{
				throw new SolnovanInvalidParameterException("enumValue", null, System.Environment.StackTrace);
			}
			_enumValue=enumValue;
			_description=enumValue.ToString();
		}

		/// <summary>
		/// Return the displayable string name of the enum value
		/// </summary>
		/// <returns>string name of the enum value</returns>
		public override string ToString()
		{
			// An item built without a description displays the enum value's name.
			return _description;
		}

		/// <summary>
		/// Check the equality of the object and this object
		/// </summary>
		/// <param name="obj">object to check equality</param>
		/// <returns>boolean true or false</returns>
		public override bool Equals(object obj)
		{
			// check for a null reference
			if(obj==null) return false;
			// check if equal
			if(base.Equals(obj)) return true;
			// check for the same object
			if(obj.GetType()==_enumValue.GetType()) return _enumValue.Equals(obj);
			// check for equivalent value
			if(obj.GetType()==typeof(EnumItem) && _enumValue.Equals(((EnumItem)obj).EnumValue)) return true;
			return false;
		}

		/// <summary>
		/// Hashtable support
		/// </summary>
		/// <returns>object hashcode</returns>
		public override int GetHashCode()
		{
			// Uses the enum value's hash, so items that compare equal by value hash alike.
			return _enumValue.GetHashCode();
		}
	}
}
