namespace Talrilia.IxriTix.Support.Classes {
	/// <summary>
	/// This delegate can be used to encapsulate an operation that many methods may need 
	/// to perform, but would like to define the operation only once.
	/// </summary>

	public delegate GenericMethodResult GenericMethodDelegate(params object[] parameters);
}
