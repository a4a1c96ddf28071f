using System;
using System.Collections;
using System.Xml;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.Serialize;

namespace Talrilia.IxriTix.CustomCollections
{
	/// <summary>
	/// Specialized collection
	/// </summary>
	public class ItemCollection : CollectionBase, IEnumerator, IXmlSerialize, IPropertyValidity
	{
		#region Variables

		/// <summary>
		/// Specific type of item in the colleciton (or a base type or implemented interface)
		/// </summary>
		/// <remarks>
		/// Only item types of this type (or inherited types or implemented interfaces) can be added. A null value
		/// indicates that no type checking is required
		/// </remarks>
		protected Type _itemType = null;

		/// <summary>
		/// Duplicate items not allowed flag
		/// </summary>
		/// <remarks>
		/// If set to true, then duplicates in the list are not allowed
		/// </remarks>
		protected bool _uniqueItems = false;

		#endregion   // Variables

		#region Properties

		/// <summary>
		/// Specific item type (or base type) accepted for the collection
		/// </summary>
		public Type ItemType
		{
			// Null means any item type is accepted; otherwise Add and Insert demand an exact
			// runtime type match, so subclasses of this type are refused.
			get { return _itemType; }
			private set { _itemType = value; }
		}

		/// <summary>
		/// Unique items flag
		/// </summary>
		public bool UniqueItems
		{
			get { return _uniqueItems; }
			private set { _uniqueItems = value; }
		}

		/// <summary>
		/// Gets or sets the item at the specified list index
		/// </summary>
		public object this[int index]
		{
			get { return GetItem( index ); }
			// The setter writes straight to the list, so it skips the null, item type and
			// uniqueness checks that Add and Insert apply.
			set { List[index] = value; }
		}

		#endregion   // Properties

		#region Constructors

		// Default constructor
		public ItemCollection()
			: base()
		{}

        public ItemCollection( Type itemType )
            : base()
        {
            _itemType = itemType;
        }

        public ItemCollection( bool uniqueItems )
            : base()
        {
            _uniqueItems = uniqueItems;
        }

		public ItemCollection( Type itemType, bool uniqueItems )
			: base()
		{
			_itemType = itemType;
			_uniqueItems = uniqueItems;
		}

		#endregion   // Constructors

		#region Functions

		/// <summary>
		/// Gets the item at the specified list index
		/// </summary>
		/// <param name="index">Item list index</param>
		/// <returns>Item at the index</returns>
		public object GetItem( int index )
		{
			// Out-of-range indexes raise the library exception instead of the framework's
			// ArgumentOutOfRangeException.
			if( index < 0 || index >= Count )
				throw new SolnovanException( "Invalid list index", index, Environment.StackTrace );

			return List[index];
		}

		#region Add/Remove

		/// <summary>
		/// Add item to the collection
		/// </summary>
		/// <param name="item">Item to add</param>
		/// <remarks>
		/// Duplicates can be added if the unique items propery is set to false.
		/// </remarks>
		public virtual void Add( object item )
		{
			// Assert validity
			if( item == null )
				throw new SolnovanInvalidParameterException( "item", null, Environment.StackTrace );
			
			// Assert types are equal, as an object may be derived from another type that could be accepted by IndexOf
			if( _itemType != null && item.GetType() != _itemType )
				throw new SolnovanException( "Invalid item type", item.GetType().ToString(), Environment.StackTrace );

			// Get the duplicate detection flag
			bool duplicate = false;
			// Contains runs even when duplicates are allowed, so an item whose Equals throws can
			// never be added.
			try { duplicate = Contains( item ); }
			catch { throw new SolnovanException( "Error during item duplication detection", item.ToString(), Environment.StackTrace ); }

			// Check for duplicates
			if( _uniqueItems && duplicate )
				throw new SolnovanException( "Item already in collection", item.ToString(), Environment.StackTrace );

			// Add item
			try { List.Add(item); }
			catch( Exception e ) { throw new SolnovanException( "Error adding item to collection", item.ToString(), e ); }
		}

		/// <summary>
		/// Add items from another collection
		/// </summary>
		/// <param name="collection">Item colleciton to add</param>
		/// <remarks>
		/// Just calls the Add function with all the items in the supplied item collection
		/// </remarks>
		public void AppendCollection( ItemCollection collection )
		{
			foreach( object o in collection )
			{
				// The original exception is dropped here, and items added before the failing one
				// stay in the collection.
				try { Add( o ); }
				catch { throw new SolnovanException( "Error adding item to collection", Environment.StackTrace ); }
			}

		}

		/// <summary>
		/// Insert item into the collection
		/// </summary>
		/// <param name="index">Index in item list to insert at</param>
		/// <param name="item">Item to insert</param>
		public void Insert( int index, object item )
		{
			// Assert validity
			if( item == null )
				throw new SolnovanInvalidParameterException( "item", null, Environment.StackTrace );

			// Index equal to Count is refused, so Insert can never append to the end and can never
			// be used on an empty collection; use Add for that.
			if( index < 0 || index >= Count )
				throw new SolnovanException( "Invalid list index", index, Environment.StackTrace );

			// Assert types are equal, as an object may be derived from another type that could be accepted by IndexOf
			if( _itemType != null && item.GetType() != _itemType )
				throw new SolnovanException( "Invalid item type", item.GetType().ToString(), Environment.StackTrace );

			// Unlike Add, an exception from Contains here reaches the caller unwrapped.
			if( _uniqueItems && Contains( item ) )
				throw new SolnovanException( "Item already in collection", item.ToString(), Environment.StackTrace );

			// Insert item
			try { List.Insert( index, item ); }
			catch( Exception e ) { throw new SolnovanException( "Error inserting item into collection", item.ToString(), e ); }
		}

		/// <summary>
		/// Remove item from the collection
		/// </summary>
		/// <param name="item">Item to remove</param>
		/// <returns>True if the item was in the collection and was removed, or false if it wasn't a part of the collection</returns>
		public bool Remove( object item )
		{
			// Assert validity
			if( item == null )
				throw new SolnovanInvalidParameterException( "item", null, Environment.StackTrace );
			
			// If the item is not in the collection, there's nothing to do
			if( !Contains( item ) )
				return false;

			// Remove from the collection
			try { List.Remove( item ); }
			catch( Exception e ) { throw new SolnovanException( "Error removing item from collection", item.ToString(), e ); }

			return true;
		}

		#endregion   // Add/Remove

		#region Search

		/// <summary>
		/// Gets the collection list index of the specified item
		/// </summary>
		/// <param name="item">Item to get the index</param>
		/// <returns>
		/// Item collection list index number for the item, or -1 if not in the collection
		/// </returns>
		/// <remarks>
		/// If duplicates are notallowed, this check is equivalent to a membership check in the collection
		/// </remarks>
		public int IndexOf( object item )
		{
			// List.IndexOf compares with Equals, so the match is by value for types that override
			// it.
			try { return List.IndexOf( item ); }
			catch( Exception e ) { throw new SolnovanException( "Error getting item list index", e ); }
		}

		/// <summary>
		/// Determines if an item is contained in the collection
		/// </summary>
		/// <param name="item">Item to locate</param>
		/// <returns>True if this item is contained in the collection</returns>
		/// <remarks>
		/// Membership is determined with the IndexOf call, so the comparison is by the .Equals method.
		/// </remarks>
		public bool Contains( object item )
		{
			// Assert validity
			if( item == null )
				throw new SolnovanInvalidParameterException( "item", null, Environment.StackTrace );
			
			// The .Equals method is first checked for all items in the collection
			if( IndexOf( item ) >= 0 )
				return true;

			// If still here, not found
			return false;
		}

		#endregion   // Search

		#region Overrides

		/// <summary>
		/// Copy items from a source item collection
		/// </summary>
		/// <param name="itemCollection">Source item collecton to copy</param>
		/// <remarks>
		/// This function is a replacement for the .NET framework CollectionBase.CopyTo function as that function
		/// requires knowing how many items are in the collection that's being copied from.
		/// </remarks>
		public void CopyFrom( ItemCollection itemCollection )
		{
			if( itemCollection == null )
				throw new SolnovanInvalidParameterException( "itemCollection", null, Environment.StackTrace );

			// The collection is cleared first, so a failure part way through leaves only the items
			// copied so far.
			Clear();

			foreach( object o in itemCollection )
			  Add( o );
		}

		/// <summary>
		/// Returns a text preview of the first few items in the collection
		/// </summary>
		/// <returns>Text string</returns>
		public override string ToString()
		{
			string display = string.Empty;

			// At most three items are shown; with an empty collection the result is just "...".
			for( int i = 0; i < System.Math.Min( Count, 3 ); i++ )
				display += string.Format( "{0}," , this[i].ToString() );
			return display.TrimEnd( new char[]{','} ) + "...";
		}

		#endregion   // Overrides

		#region IEnumerator Members

		/// <summary>
		/// The collection is its own enumerator, so it keeps a single shared position; nested or
		/// concurrent loops over one instance through this interface would move each other's
		/// position.
		/// </summary>
		int _enumPosition = -1;

		public void Reset()
		{
			_enumPosition = -1;
		}

		public bool MoveNext()
		{
			// The position keeps growing after the end is reached; Reset is the only way back to
			// -1.
			return ++_enumPosition < Count;
		}

		public object Current
		{
			// Reading Current before MoveNext or after the end throws through GetItem's index
			// check.
			get { return this[_enumPosition]; }
		}

		#endregion   // IEnumerator Members

		#region IXmlSerialize Members

		public XmlNode Serialize( XmlDocument xmlDocument )
		{
			// Create xml document if one is not supplied
			if( xmlDocument == null )
				xmlDocument = new XmlDocument();

			// The item type must be known, because its assembly-qualified name is written out so
			// Deserialize can resolve it again.
			if( _itemType == null )
				throw new SolnovanException( "No item type specified (no available type converter)", Environment.StackTrace );

			// Create the top-level node
			XmlNode itemCollectionNode = XmlSerialize.CreateObjectNode( xmlDocument, GetType(), null );

			// Create the object properties
			XmlSerialize.CreatePropertyAttribute( itemCollectionNode, "ItemType", string.Format( "{0}, {1}", ItemType.FullName, ItemType.Assembly.FullName ) );
			XmlSerialize.CreatePropertyAttribute( itemCollectionNode, "UniqueItems", UniqueItems );

			// Go through all the available items
			foreach( object o in this )
			{
				// Serialize the item object
				XmlNode itemNode = null;

				// The nested exception is dropped; only the failing item's type name is reported.
				try { itemNode = XmlSerialize.Serialize( xmlDocument, o, null ); }
				catch { throw new SolnovanException( "Error performing object serialization", o.GetType().Name, Environment.StackTrace ); }

				// Write the configuration options to the return node
				itemCollectionNode.AppendChild( itemNode );
			}

			return itemCollectionNode;
		}

		public void Deserialize( XmlNode xmlNode )
		{
			// Assert validity
			if( xmlNode == null ) throw new SolnovanInvalidParameterException( "xmlNode", null, Environment.StackTrace );
			// The node has to match this collection's own type.
			if( !XmlSerialize.IsCompatibleNode( xmlNode, GetType() ) ) throw new SolnovanException( "Incompatible node", Environment.StackTrace );

			// Read serialized data
			string itemTypeString = null;
			try { itemTypeString = (string) XmlSerialize.ReadPropertyAttribute( xmlNode, "ItemType", typeof(string) ); }
			catch { throw new SolnovanException( "Error reading property attribute value", "ItemType", Environment.StackTrace ); }
			// Type.GetType returns null when the type cannot be resolved; the check below then
			// refuses the node.
			Type objectType = Type.GetType( itemTypeString );

			// A collection built without an item type adopts the stored one; otherwise the stored
			// type has to match exactly.
			if( _itemType == null )
				_itemType = objectType;
			if( objectType == null || !_itemType.Equals( objectType ) )
				throw new SolnovanException( "Incompatible item types", itemTypeString, Environment.StackTrace );

			// Get the unique items flag
			try { _uniqueItems = (bool) XmlSerialize.ReadPropertyAttribute( xmlNode, "UniqueItems", typeof(bool) ); }
			catch { throw new SolnovanException( "Error reading property attribute value", "UniqueItems", Environment.StackTrace ); }

			// Go through all the saved items
			foreach( XmlNode itemNode in xmlNode.ChildNodes )
			{
				// Deserialize the item back into the collection
				object item = null;
				// Stored string items have surrounding whitespace trimmed when they are loaded
				// back.
				try
				{
					item = XmlSerialize.Deserialize( itemNode );

					// Clean up
					if( item.GetType() == typeof( string ) )
						item = ((string) item).Trim();
				}
				catch { throw new SolnovanException( "Error performing object deserialization", Environment.StackTrace ); }

				// Items are appended to whatever the collection already holds, and the Add checks
				// for type and uniqueness still apply.
				Add( item );
			}
		}

		#endregion   // IXmlSerialize Members

		#region IPropertyValidity Members

		public virtual void AssertValidity()
		{
			// Check all items in the collections
			foreach( object o in this )
			{
				// Validity exceptions are rethrown as they are, so callers can tell a bad property
				// value from other failures.
				try { OperationSupport.InvokeIPropertyValidityAssertValidity( o ); }
				catch( SolnovanInvalidPropertyValueException e ) { throw e; }
				catch( Exception e ) { throw new SolnovanException( "Error asserting item validity", o.GetType(), e ); }
			}
		}

		#endregion   // IPropertyValidity Members

		#endregion   // Functions
	}
}
