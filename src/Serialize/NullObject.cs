using System;
using System.Xml;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Serialize
{
	/// <summary>
	/// Class identifies a null object type for serialization.
	/// </summary>
	public class NullObject : IXmlSerialize
	{
		/// <summary>
		/// The <see cref="NullObject">XmlValue</see> defines a string representation of the null value.
		/// </summary>
		public static string XmlValue
		{ get { return typeof(NullObject).Name; } }

		/// <summary>
		/// Static method analyses <see cref="XmlNode"> xml node values </see> to determine if they imply a null object value.
		/// </summary>
		/// <param name="xmlValue">String XML node value.</param>
		/// <returns>True if implied null value, false otherwise.</returns>
		public static bool IsNullObjectXmlValue(string xmlValue)
		{
			if (string.IsNullOrEmpty(xmlValue))
			{ return false; }
			
			return string.Compare(xmlValue, XmlValue) == 0;
		}

		/// <summary>
		/// Method returns the <see cref="XmlNode"/> representation of the null object. Which is effectively an empty node void of child or attribute nodes, whose 
		/// only identifier is the class name of the null object as the XmlNode value.
		/// </summary>
		/// <param name="xmlDocument">Target <see cref="XmlDocument"/> <see cref="XmlSerialize"/>.</param>
		/// <returns>Empty identifier <see cref="XmlNode"/>.</returns>
		public XmlNode Serialize(XmlDocument xmlDocument)
		{
			if (xmlDocument == null)
			{ throw new SolnovanInvalidParameterException("xmlDocument", null, Environment.StackTrace); }

			return XmlSerialize.CreateObjectNode(xmlDocument, this.GetType(), null);
		}

		public void Deserialize(XmlNode xmlNode)
		{
			if (xmlNode == null)
			{ throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace); }

			if (!XmlSerialize.IsCompatibleNode(xmlNode, this.GetType()))
			{ throw new SolnovanException("Incompatible node", Environment.StackTrace); }
		}
	}
}
