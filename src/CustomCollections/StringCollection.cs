using System;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.CustomCollections
{
	public class StringCollection : ItemCollection
	{
		public bool AllowEmptyValues
		{ get { return _allowEmtyValues; } }

		protected bool _allowEmtyValues = true;

		public StringCollection() : base(typeof(string))
		{}

		public StringCollection(bool uniqueItems) : base(typeof(string), uniqueItems)
		{}

		public StringCollection(bool uniqueItems, bool allowEmptyValues) : base(typeof(string), uniqueItems)
		{ _allowEmtyValues = allowEmptyValues; }

		/// <summary>
		/// Overrides base item insertion integrity check to assert the correct object type derivation.
		/// </summary>
		/// <param name="item">Input object</param>
		public override void Add(object item)
		{
			if (item == null)
			{ throw new SolnovanInvalidParameterException("item", null, Environment.StackTrace); }

			if (item.GetType() != typeof(string))
			{ throw new SolnovanException("Invalid item type", item.GetType(), Environment.StackTrace); }

			if (!_allowEmtyValues &&
				((string)item).Length == 0)
			{ throw new SolnovanException("Empty item string value", Environment.StackTrace); }

			base.Add(item);
		}

		public void AddStringArray(string[] array)
		{
			foreach (string val in array)
			{ Add(val); }
		}

		/// <summary>
		/// Method concatenates string collection values into a comma seperated string.
		/// </summary>
		/// <returns>string of comma separated values.</returns>
		public string GetAsCommaSeperatedString()
		{
			string sVal = "";
			foreach (string val in this)
			{ sVal += string.Format("{0},",val); }

			int lastComma = sVal.LastIndexOf(',');
			if (lastComma >= 0)
				sVal = sVal.Remove(lastComma);

			return sVal;
		}

		public string[] GetAsStringArray()
		{
			string[] sVal = new string[this.Count];
			
			int i=0;
			foreach(string val in this)
			{ sVal[i++] = val; }

			return sVal;
		}

		/// <summary>
		/// Method overrides the base generic <see cref="object.ToString"/> method call and restructures output per item-type specification.
		/// </summary>
		/// <returns>Salient identifier for the class instance.</returns>
		public override string ToString()
		{
			string rvString = string.Empty;

			int i;
			for (i=0; i<Math.Min(Count,3); i++)
			{ rvString += string.Format("{0},", this[i]); }

			return rvString.TrimEnd(',') + @"...";
		}

		/// <summary>
		/// Overrides base validity method to test for empty value collections when this property is disabled.
		/// </summary>
		public override void AssertValidity()
		{
			if (_allowEmtyValues)
			{ return; }
		
			foreach (string strValue in this)
			{
				if (string.IsNullOrEmpty(strValue))
				{ throw new SolnovanInvalidPropertyValueException("Item", strValue, "Empty items not allowed"); }
			}

			base.AssertValidity();
		}
	}
}
