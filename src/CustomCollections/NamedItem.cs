using System;

namespace Talrilia.IxriTix.CustomCollections
{
	/// <summary>
	/// Represents a simple name/data object pair
	/// </summary>
	public class NamedItem
	{
		#region Variables

		/// <summary>
		/// Name of the object
		/// </summary>
		protected string _name = "";
		/// <summary>
		/// Object instance reference
		/// </summary>
		protected object _data;

		#endregion   // Variables

		#region Properties

		/// <summary>
		/// Name of the Data
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Data (object) reference
		/// </summary>
		public object Data
		{
			get { return _data; }
			set { _data = value; }
		}

		#endregion   // Properties

		#region Constructors

		// Default constructor
		public NamedItem()
		{}

		/// <summary>
		/// Name/Data constructor
		/// </summary>
		/// <param name="name">Name (string) of the object</param>
		/// <param name="data">Object reference</param>
		public NamedItem( string name, object data )
		{
			_name = name;
			_data = data;
		}

		#endregion   // Constructors

		#region Functions

		#region Overrides

		public override string ToString()
		{
			// Only the name is shown, so list displays show item names.
			return _name;
		}

		#endregion   // Overrides

		#endregion   // Functions
	}
}
