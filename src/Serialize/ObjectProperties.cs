using System;
using System.IO;
using System.Xml;
using System.Reflection;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Serialize
{
	/// <summary>
	/// Class defines a base implementation of an <see cref="IXmlSerialize"/> custom data object with partial <see cref="ICloneable"/> functionality.
	/// Viewable properties in the auto-generated object windows are enumerated by their declaration in the child class executable. Where object 
	/// properties have an associated type that is also defined in the child class executable, their dispayed properties are similarly 
	/// inherited in the display window. Derived classes should define their validity logic with the <see cref="ObjectProperties"/> declaration
	/// of the <see cref="AssertValidity"/> virtual method.
	/// </summary>
	public abstract class ObjectProperties : IXmlSerialize, IPropertyValidity
	{
		/// <summary>
		/// Staic method creates a duplicate <see cref="ObjectProperties"/> object without knowledge of the specific object type.
		/// </summary>
		/// <param name="obj">Child type of the abstract <see cref="ObjectProperties"/> class.</param>
		/// <returns>Duplicate <see cref="ObjectProperties"/> child type.</returns>		
		public static ObjectProperties DuplicateObjectProperties(ObjectProperties obj)
		{
			if (obj == null)
			{ throw new SolnovanInvalidParameterException("obj", null, Environment.StackTrace); }

			ObjectProperties objInstance = null;
			try
			{ objInstance = (ObjectProperties)XmlSerialize.CreateObjectInstance(obj.GetType()); }
			catch
			{ throw new SolnovanException("Error creating object instance for duplicate object", obj.GetType().FullName, Environment.StackTrace); }

			try
			{ objInstance.Duplicate(obj); }
			catch
			{ throw new SolnovanException("Error performing object duplication", obj.GetType().FullName, Environment.StackTrace); }

			return objInstance;
		}

		/// <summary>
		/// Method clones object property values on the target object from a source <see cref="ObjectProperties"/> child type.
		/// </summary>
		/// <param name="obj"><see cref="ObjectProperties"/> child type of the same type as the target object.</param>
		public void Duplicate(ObjectProperties obj)
		{
			if (obj == null)
			{ throw new SolnovanInvalidParameterException("obj", null, Environment.StackTrace); }

			if (GetType() != obj.GetType())
			{ throw new SolnovanException("Incompatible object types", obj.GetType().Name, Environment.StackTrace); }

			System.Xml.XmlNode objectNode = null;
			try 
			{ objectNode = obj.Serialize(null); }
			catch 
			{ throw new SolnovanException("Error performing object serialization", Environment.StackTrace); }

			try 
			{ Deserialize(objectNode); }
			catch 
			{ throw new SolnovanException("Error performing object deserialization", Environment.StackTrace); }
		}

		/// <summary>
		/// Method writes object property values to a <see cref="XmlDocument"/> XML resource file.
		/// </summary>
		/// <param name="filePath">Full path to the XML resource file.</param>
		public void Save(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{ throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace); }

			XmlDocument xmlDocument = null;
			try
			{ xmlDocument = XmlSupport.OpenXmlDocument(filePath, true); }
			catch
			{ throw new SolnovanException("Error opening XmlDocument", filePath, Environment.StackTrace); }

			xmlDocument.DocumentElement.RemoveAll();
			xmlDocument.DocumentElement.AppendChild(Serialize(xmlDocument));

			xmlDocument.Save(filePath);
		}

		/// <summary>
		/// Method reads object property values from an <see cref="XmlDocument"/> XML resource file.
		/// </summary>
		/// <param name="filePath">Full path to the XML resource file.</param>
		public void Load(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{ throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace); }

			if (!File.Exists(filePath))
			{ throw new SolnovanException("File does not exist", filePath, Environment.StackTrace); }

			XmlDocument xmlDocument = null;
			try
			{ xmlDocument = XmlSupport.OpenXmlDocument(filePath, false); }
			catch
			{ throw new SolnovanException("Error opening XmlDocument", filePath, Environment.StackTrace); }

			try
			{ Deserialize(xmlDocument.DocumentElement.ChildNodes[0]); }
			catch
			{ throw new SolnovanException("Error reading XmlDocument data", filePath, Environment.StackTrace); }
		}

		/// <summary>
		/// Method provides a string identifier for display. Child classes that override this functionality should guarantee uniqueness when used in relevant <see cref="IPropertyValidity"/> enforcing collections.
		/// </summary>
		/// <returns>String identifier for the current instance.</returns>
		public override string ToString()
		{
			return string.Empty;
		}

		/// <summary>
		/// Method determines equivalence where serialization data values equal serialization data values of this <see cref="ObjectProperties"/> instance.
		/// </summary>
		/// <param name="obj">Target object to compare.</param>
		/// <returns>True if the input object is logicaly equivalent to this object, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{ return false; }

			// Performance optimization
			if (Object.ReferenceEquals(this, obj))
			{ return true; }

			if (GetType() != obj.GetType())
			{ return false; }

			ObjectProperties objectProperties = null;
			try
			{ objectProperties = (ObjectProperties)obj; }
			catch (Exception ex)
			{ throw new SolnovanException("Unable to perform object type-cast", ex); }

			PropertyInfo[] propertyInfoList = GetType().GetProperties();
			
			foreach (PropertyInfo propertyInfo in propertyInfoList)
			{
				object currentPropertyObj = null;
				try
				{ currentPropertyObj = propertyInfo.GetValue(this, null); }
				catch (Exception ex)
				{ throw new SolnovanException("Error loading local object property value", propertyInfo.Name, ex); }

				object parameterPropertyObj = null;
				try
				{ parameterPropertyObj = propertyInfo.GetValue(objectProperties, null); }
				catch (Exception ex)
				{ throw new SolnovanException("Error loading parameter object property value", propertyInfo.Name, ex); }

				if (!Object.Equals(currentPropertyObj, parameterPropertyObj))
				{ return false; }
			}

			return true;
		}

		/// <summary>
		/// Method combines the property value hash codes, so instances that <see cref="Equals"/> finds equal hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = GetType().GetHashCode();
			foreach (PropertyInfo propertyInfo in GetType().GetProperties())
			{
				object propertyObj = propertyInfo.GetValue(this, null);
				if (propertyObj != null)
				{ hashCode ^= propertyObj.GetHashCode(); }
			}
			return hashCode;
		}

		/// <summary>
		/// Method creates an serialize comprehensive <see cref="XmlNode"/> object representation. Child classes can add 
		/// additional nodes as approperiate but should not override this method.
		/// </summary>
		/// <param name="xmlDocument">Target <see cref="XmlDocument"/> reference whose file path associated with an external resource.</param>
		/// <returns>Serialized <see cref="XmlNode"/> object representation.</returns>
		public XmlNode Serialize(XmlDocument xmlDocument)
		{
			if (xmlDocument == null)
			{ xmlDocument = new XmlDocument(); }

			XmlNode xmlNode = XmlSerialize.CreateObjectNode(xmlDocument, GetType(), null);

			PropertyInfo[] propertyInfoList = GetType().GetProperties();
			foreach (PropertyInfo propertyInfo in propertyInfoList)
			{ 
				object propertyValue = null;
				try 
				{ propertyValue = propertyInfo.GetValue(this, null); }
				catch (Exception ex)
				{ throw new SolnovanException("Error reading property value", propertyInfo.Name, ex); } 
 
				if (typeof(IXmlSerialize).IsAssignableFrom(propertyInfo.PropertyType))
				{
					XmlNode childNode = null;
					try 
					{ childNode = XmlSerialize.Serialize(xmlDocument, propertyValue, propertyInfo.Name); }
					catch 
					{ throw new SolnovanException("Error serializing property value", propertyInfo.Name, Environment.StackTrace); }

					xmlNode.AppendChild(childNode);
				}
				else
				{ 
					try 
					{ XmlSerialize.CreatePropertyAttribute(xmlNode, propertyInfo, this); }
					catch
					{ throw new SolnovanException("Error creating property attribute", propertyInfo.Name, Environment.StackTrace); }
				}
			}

			return xmlNode;
		}

		/// <summary>
		/// Method populates the <see cref="ObjectProperties"> object property values with <see cref="XmlNode"/> attributes and child node deserialization. Child classes may 
		/// override this method to perform additional property deserialization and/or initialization.
		/// </summary>
		/// <param name="xmlNode">Input <see cref="XmlNode"/> representation.</param>
		public virtual void Deserialize(XmlNode xmlNode)
		{
			if (xmlNode == null)
			{ throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace); }

			if (!XmlSerialize.IsCompatibleNode(xmlNode, GetType()))
			{ throw new SolnovanException("Incompatible node", Environment.StackTrace); }

			// Child nodes define properties of objects with associated types
			foreach (XmlNode childNode in xmlNode.ChildNodes)
			{
				string propertyName = string.Empty;
				try 
				{ propertyName = XmlSerialize.GetObjectNodeObjectName(childNode); }
				catch 
				{ throw new SolnovanException("Error reading object node object name", Environment.StackTrace); }

				PropertyInfo propertyInfo = null;
				try 
				{ 
					if ((propertyInfo = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) == null)
					{ propertyInfo = GetType().GetProperty(propertyName); }
				}
				catch (Exception ex)
				{ throw new SolnovanException("Error loading property information", propertyName, ex); }

				if (propertyInfo == null)
				{ throw new SolnovanException("Invalid property name for object", propertyName, Environment.StackTrace); }

				object propertyValue = null;
				try
				{ propertyValue = XmlSerialize.Deserialize(childNode); }
				catch
				{ throw new SolnovanException("Error performing object deserialization", propertyName, Environment.StackTrace); }

				try
				{ propertyInfo.SetValue(this, propertyValue, null); }
				catch (Exception ex)
				{ throw new SolnovanException("Error setting object property value", propertyName, ex); }
			}

			// Attributes define simple properties with intrinsic typing
			foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
			{
				if (XmlSerialize.IsObjectInformationAttribute(xmlAttribute))
				{ continue; }

				PropertyInfo propertyInfo = null;
				try 
				{ propertyInfo = GetType().GetProperty(xmlAttribute.Name); }
				catch (Exception ex)
				{ throw new SolnovanException("Error loading property information", xmlAttribute.Name, ex); }

				object attributeValue = null;
				try 
				{ attributeValue = XmlSerialize.ReadPropertyAttribute(xmlNode, propertyInfo); }
				catch
				{ throw new SolnovanException("Error reading property attribute value", xmlAttribute.Name, Environment.StackTrace); }

				try 
				{ propertyInfo.SetValue(this, attributeValue, null); }
				catch (Exception ex)
				{ throw new SolnovanException("Error applying property attribute value ", xmlAttribute.Name, ex); }
			}
		}

		/// <summary>
		/// Virtual method should be overridden in child classes to define data validity logic where properties should be type water-tight. Inherited method simply returns.
		/// </summary>
		public virtual void AssertValidity() { return; }
	}
}
