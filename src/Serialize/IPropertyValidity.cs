namespace Talrilia.IxriTix.Serialize {
	/// <summary>
	/// Provides a series of assertions to validate the current state of the Object. 
	/// </summary>

	public interface IPropertyValidity {
		/// <summary>
		/// Returns nothing, so an object in an invalid state has to be reported by throwing.
		/// </summary>
		void AssertValidity();
	}
}
