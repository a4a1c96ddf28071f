/*
 * Contract for reading and replacing an object's properties as one ObjectProperties value.
 */
namespace Talrilia.IxriTix.Serialize {
	public interface IObjectProperties {
		ObjectProperties GetProperties();
		void SetProperties(ObjectProperties properties);
	}
}
