using System.Xml;

namespace Talrilia.IxriTix.Serialize {
	/// <summary>
	/// Serialize takes the owner document because an XmlNode can only be created through the
	/// document it will belong to.
	/// </summary>
	public interface IXmlSerialize {
		///<summary>Serializes the object.</summary>
		XmlNode Serialize(XmlDocument ownerDocument);

		///<summary>Deserializes the object.</summary>
		void Deserialize(XmlNode xmlNode);
	}
}
