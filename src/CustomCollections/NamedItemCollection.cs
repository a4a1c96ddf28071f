using System;
using System.Collections;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.CustomCollections
{
	/// <summary>
	/// Specialized named item collection
	/// </summary>
	public class NamedItemCollection : ItemCollection
	{
		#region Variables

		/// <summary>
		/// Item name collection
		/// </summary>
		/// <remarks>
		/// The item names must be in the same order as their associated items
		/// </remarks>
		protected ArrayList _itemNames = new ArrayList();

		#endregion   // Variables

		#region Constructors

		// Default constructor
		public NamedItemCollection()
			: base()
		{}

		public NamedItemCollection( Type itemType )
			: base( itemType )
		{}

		public NamedItemCollection( bool uniqueItems )
			: base( uniqueItems )
		{}

		public NamedItemCollection( Type itemType, bool uniqueItems )
			: base( itemType, uniqueItems )
		{
		}

		#endregion   // Constructors

		#region Functions

		// Indexers
		public object this[string itemName]
		{
			// Reading an unknown name gives null, but writing to one throws.
			get { return GetItem( itemName ); }
			set { SetItem( itemName, value ); }
		}

		/// <summary>
		/// Gets the item with the specified name
		/// </summary>
		/// <param name="itemName">Name of item to get</param>
		/// <returns>Object instance for the named item, or null if not found</returns>
		public object GetItem( string itemName )
		{
			// Validate item name
			if( string.IsNullOrEmpty( itemName ) )
				throw new SolnovanInvalidParameterException( "itemName", itemName, Environment.StackTrace );

			// Get index number
			int index = IndexOf( itemName );

			// Return named item
			if( index >= 0 )
				return this[index];

			else
				return null;
		}

		/// <summary>
		/// Gets the name associated with an item
		/// </summary>
		/// <param name="item">Item to find the name for</param>
		/// <returns>Associated name, or empty string if not found</returns>
		public string GetItemName( object item )
		{
			if( item == null )
				throw new SolnovanInvalidParameterException( "item", null, Environment.StackTrace);
	
			// This looks up the item itself rather than a name; the name list shares its index,
			// which is why both lists have to stay in step.
			int index = base.IndexOf( item );
			if( index < 0 )
				return string.Empty;

			// Relies on _itemNames running parallel to the item list.
			return (string) _itemNames[index];
		}

		/// <summary>
		/// Sets the item with the specificed name
		/// </summary>
		/// <param name="itemName">Name of item to set</param>
		/// <param name="item">Object instance to set</param>
		public void SetItem( string itemName, object item )
		{
			// Validate item name
			if( string.IsNullOrEmpty( itemName ) )
				throw new SolnovanInvalidParameterException( "itemName", itemName, Environment.StackTrace );

			// Get index number
			int index = IndexOf( itemName );
			// SetItem only replaces an existing entry and never adds a new name.
			if( index < 0 )
				throw new SolnovanException( "Item name not found", itemName, Environment.StackTrace );

			// Set named item
			try { this[index] = item;  }
			catch { throw new SolnovanException( "Error setting item value", Environment.StackTrace ); }
		}

		 // Restrict the non-named Add method
		public new void Add( object item )
		{
			// This hides the base Add only when called through this type; a call made through an
			// ItemCollection reference still reaches the base Add, which adds no name.
			throw new SolnovanException( "Function not available for this class", Environment.StackTrace );
		}

		/// <summary>
		/// The name check comes before the add, and the name is stored only after base.Add
		/// succeeds, which keeps the two lists the same length.
		/// </summary>
		public void Add( object item, string itemName )
		{
			if( string.IsNullOrEmpty( itemName ) )
				throw new SolnovanInvalidParameterException( "itemName", itemName, Environment.StackTrace);
			
			// Assert no duplicate item name
			if( Contains( itemName ) )
				throw new SolnovanException( "Duplicate item name", itemName, Environment.StackTrace );

			// Add the item
			try { base.Add( item ); }
			catch { throw new SolnovanException( "Error adding item to collection", Environment.StackTrace ); }

			// Add the item name
			_itemNames.Add( itemName );
		}

		// Restrict the non-named Insert method
		public new void Insert( int index, object item )
		{
			// The same hiding as Add: only calls made through this type are blocked.
			throw new SolnovanException( "Function not available for this class", Environment.StackTrace );
		}

		/// <summary>
		/// Removes the item from the collection
		/// </summary>
		/// <param name="item">Item to remove</param>
		/// <returns>True if the item was in the collection and was removed, or false if it was not a part of the collection</returns>
		public bool Remove( object item )
		{
			if( item == null )
				throw new SolnovanInvalidParameterException( "item", null, Environment.StackTrace );
			
			// Get the index
			int index = base.IndexOf( item );
			// The index is taken before removal so the name at the same position can be dropped
			// afterwards.
			if( index < 0 )
				return false;

			// Remove from the item collection
			try { base.Remove( item ); }
			catch { throw new SolnovanException( "Error removing item from collection", Environment.StackTrace ); }

			// Remove the item name as well
			_itemNames.RemoveAt( index );

			// base.Remove deletes the first Equals match, which is also the index found above.
			return true;
		}

		/// <summary>
		/// Removes the item from the collection using it's name
		/// </summary>
		/// <param name="itemName">Name of the item to remove</param>
		/// <returns>True if the item was in the collection and was removed, or false if not found</returns>
		public bool Remove( string itemName )
		{
			// Assert validity
			if( string.IsNullOrEmpty( itemName ) )
				throw new SolnovanInvalidParameterException( "itemName", itemName, Environment.StackTrace );

			// Get the item's index by name, so the lookup runs once
			int index = IndexOf( itemName );
			if ( index < 0 )
				return false;

			// Remove the item and the name at the name's own index; the same item may also be
			// stored under an earlier name.
			RemoveAt( index );
			_itemNames.RemoveAt( index );
			return true;
		}

		/// <summary>
		/// Names are compared without regard to case, so "Item" and "item" count as duplicates.
		/// </summary>
		public int IndexOf( string itemName )
		{
			if( string.IsNullOrEmpty( itemName ) )
				throw new SolnovanInvalidParameterException( "itemName", itemName, Environment.StackTrace);
	
			// Find and return the index of the requested item
			for( int i = 0; i < _itemNames.Count; i++ )
				if( string.Compare( (string) _itemNames[ i ], itemName, true ) == 0 )
					return i;

			// Item not in the name collection
			return -1;
		}

		public bool Contains( string itemName )
		{
			if( string.IsNullOrEmpty( itemName ) )
				throw new SolnovanInvalidParameterException( "itemName", itemName, Environment.StackTrace );
	
			// With a string argument this overload picks the name check, not the base item check.
			return IndexOf( itemName ) >= 0 ? true : false;
		}

		// Restrict use of ItemCollection's CopyFrom collection
		public new void CopyFrom( ItemCollection itemCollection )
		{
			// Blocked because copying without names would break the parallel name list.
			throw new SolnovanException( "Function not available for this class", Environment.StackTrace );
		}

		/// <summary>
		/// Clears all the item from the collection
		/// </summary>
		public void Clear()
		{
			// This hides the base Clear, not overrides it; a clear made through a base reference
			// leaves the names behind.
			base.Clear();
			_itemNames.Clear();
		}

		/// <summary>
		/// Returns a list of text names for all collection items
		/// </summary>
		/// <returns>String array of text item names</returns>
		public string[] GetItemNames()
		{
			string[] itemNames = new string[_itemNames.Count];

			int itemIndex = 0;
			foreach( string name in _itemNames )
				itemNames[itemIndex++] = name;

			return itemNames;
		}

		/// <summary>
		/// Returns an array of all stored item names & objects
		/// </summary>
		/// <returns>Named item array element holding item name and object reference</returns>
		/// <remarks>
		/// This function is useful when needing to return both the item & it's name in 1 array
		/// </remarks>
		public NamedItem[] GetNamedItemArray()
		{
			// Each entry pairs the name and item found at the same index.
			NamedItem[] itemArray = new NamedItem[this.Count];

			for( int i = 0; i < Count; i++ )
				itemArray[i] = new NamedItem( (string) _itemNames[i], this[i] );

			return itemArray;
		}
	
		#endregion   // Functions
	}
}
