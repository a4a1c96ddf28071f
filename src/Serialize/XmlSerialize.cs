/*
 * Static XML serialization helpers built around one element layout. The element is named after the
 * type's short name and carries objectType, objectAssembly and objectName attributes: the type's
 * full name, its assembly's full name and the member name it was stored under. Serialize and
 * Deserialize handle one value at a time, delegating to IXmlSerialize implementations and
 * otherwise converting through the type's TypeConverter with invariant culture; null is written as
 * a NullObject element and read back as null. ToXml, FromXml, ToXmlNode and FromXmlNode wrap these
 * for strings and detached nodes, and Save and Load add a file layer through XmlSupport. The
 * property methods read and write single attributes for XmlPropertySerializer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;

using System.ComponentModel;
using System.Xml;

using Talrilia.CALLAREL_GeneralSupport;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Serialize
{
	/// <summary>
	/// Summary description for XmlSerialize.
	/// </summary>
	public class XmlSerialize
	{
		#region Fields
		
		/// <summary>
		/// These are the names of the information attributes. IsObjectInformationAttribute uses
		/// them to tell these apart from property attributes, so a property with one of these names
		/// would clash with them.
		/// </summary>
		protected const string InfoAttributeObjectType = "objectType";
		protected const string InfoAttributeObjectAssembly = "objectAssembly";
		protected const string InfoAttributeObjectName = "objectName";

		#endregion
		#region Object Instantiation
		
		/// <summary>
		/// Activator resolves the type from the assembly display name and the type name and returns
		/// an ObjectHandle, and Unwrap yields the actual object. Failures in creation and in
		/// unwrapping are reported separately, each with the type name.
		/// </summary>
		public static object CreateObjectInstance(string assemblyName, string typeName)
		{
			if(string.IsNullOrEmpty(assemblyName))
			{
				throw new SolnovanInvalidParameterException("assemblyName", assemblyName, Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(typeName))
			{
				throw new SolnovanInvalidParameterException("typeName", typeName, Environment.StackTrace);
			}

			// Create an instance of the object
			ObjectHandle objHandle = null;
			try
			{
				objHandle = Activator.CreateInstance(assemblyName, typeName);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error creating object instance", typeName, e);
			}

			// Unwrap the object
			try
			{
				return objHandle.Unwrap();
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error unwrapping object instance", typeName, e);
			}
		}

		/// <summary>
		/// Deserialize uses this for IXmlSerialize types, so such types need a public parameterless
		/// constructor. Activator failures, including a missing constructor, come back wrapped with
		/// the type's full name.
		/// </summary>
		public static object CreateObjectInstance(Type objectType)
		{
			if(objectType == null)
			{
				throw new SolnovanInvalidParameterException("objectType", null, Environment.StackTrace);
			}
			
			try
			{
				return Activator.CreateInstance(objectType);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error creating object instance", objectType.FullName, e);
			}
		}
		#endregion
		#region Serialization Methods
		
		public static XmlNode Serialize(XmlDocument xmlDocument, object obj, string objName)
		{
			if(xmlDocument == null)
			{
				xmlDocument = new XmlDocument();
			}
			if(obj == null)
			{
				obj = new NullObject();
			}

			// If the object is an IXmlSerialize do that
			XmlNode objNode = null;
			// In this branch the object builds its own element in the given document. The
			// objectName attribute is then overwritten, which relies on the returned element
			// already having one, as CreateObjectNode provides.
			if(typeof(IXmlSerialize).IsAssignableFrom(obj.GetType()))
			{
				try
				{
					objNode = (obj as IXmlSerialize).Serialize(xmlDocument);	
				}
				catch
				{
					throw new SolnovanException("Error performing object serialization", obj.GetType().Name, Environment.StackTrace);
				}

				if(!string.IsNullOrEmpty(objName))
				{
					objNode.Attributes[InfoAttributeObjectName].Value = objName;
				}

				return objNode;
			}

			// If not, create an object node
			try
			{
				objNode = CreateObjectNode(xmlDocument, obj.GetType(), objName);
			}
			catch
			{
				throw new SolnovanException("Error creating object Xml node", Environment.StackTrace);
			}

			// Perform the default serialization using the TypeConverter
			TypeConverter converter = TypeDescriptor.GetConverter(obj.GetType());
			if(converter == null)
			{
				throw new SolnovanException("No type converter found for object type", obj.GetType().FullName, Environment.StackTrace);
			}
			try
			{
				// The whole value becomes the element text. For example, the int 42 with objName
				// "Count" gives an element named Int32 with objectType System.Int32,
				// objectAssembly set to its assembly's full name, objectName Count and inner text
				// 42.
				objNode.InnerText = converter.ConvertToInvariantString(obj);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error converting object to string", obj.GetType().Name, e);
			}

			
			// Return the node
			return objNode;
		}

		public static object Deserialize(XmlNode xmlNode)
		{
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace);
			}

			// Get the object type
			Type objType = null;
			try
			{
				objType = GetObjectNodeObjectType(xmlNode);
			}
			catch
			{
				throw new SolnovanException("Error reading object node object data type", Environment.StackTrace);
			}

			// If the object is a NullObject, return null
			if(objType == typeof(NullObject))
			{
				// The NullObject check comes first, so a stored null returns null without creating
				// any instance or using a converter.
				return null;
			}

			// If the object implements IXmlSerialize, create an instance, and call deserialize
			object obj;
			// The type comes from the element's own attributes, so the caller does not state what
			// to expect. An IXmlSerialize type is created through its parameterless constructor
			// and then fills itself from the same element.
			if(typeof(IXmlSerialize).IsAssignableFrom(objType))
			{
				obj = null;
				try
				{
					obj = XmlSerialize.CreateObjectInstance(objType);
				}
				catch
				{
					throw new SolnovanException("Error creating object instance", Environment.StackTrace);
				}

				try
				{
					(obj as IXmlSerialize).Deserialize(xmlNode);
				}
				catch
				{
					throw new SolnovanException("Error performing object deserialization", Environment.StackTrace);
				}
				
				return obj;
			}

			// If not, perform default deserialization using type converter
			TypeConverter converter = TypeDescriptor.GetConverter(objType);
			if(converter == null)
			{
				throw new SolnovanException("No type converter found for object type", objType.FullName, Environment.StackTrace);
			}
				
			try
			{
				// The element text is parsed with invariant culture, mirroring
				// ConvertToInvariantString in Serialize, so values such as decimals read back the
				// same under any current culture.
				return converter.ConvertFromInvariantString(xmlNode.InnerText);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error converting string to object", objType.Name, e);
			}
		}

		public static string ToXml(object obj)
		{
			XmlDocument xmlDoc = new XmlDocument();

			XmlNode objNode = null;
			try
			{
				objNode = Serialize(xmlDoc, obj, null);

			}
			catch
			{
				throw new SolnovanException("Error performing object serialization", Environment.StackTrace);
			}

			// Serialize created the element in xmlDoc, so it can become that document's root.
			// InnerXml then yields just the element's markup, with no XML declaration.
			xmlDoc.AppendChild(objNode);

			return xmlDoc.InnerXml;
		}

		public static object FromXml(string xml)
		{
			if(string.IsNullOrEmpty(xml))
			{
				throw new SolnovanInvalidParameterException("xml", xml, Environment.StackTrace);
			}

			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities referenced
			// in the text. The text is parsed outside the try below, so malformed XML surfaces as
			// the parser's own XmlException rather than a SolnovanException.
			xmlDoc.XmlResolver = null;
			xmlDoc.InnerXml = xml;

			object obj = null;
			try
			{
				obj = Deserialize(xmlDoc.DocumentElement);
			}
			catch
			{
				throw new SolnovanException("Error performing object deserialization", Environment.StackTrace);
			}

			return obj;
		}

		public static XmlNode ToXmlNode(object obj)
		{
			string objXml = string.Empty;
			try
			{
				objXml = ToXml(obj);
			}
			catch
			{
				throw new SolnovanException("Error performing object serialization", Environment.StackTrace);
			}
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.InnerXml = objXml;

			// The object is round-tripped through its XML string into a new document, and that
			// document's root element is returned.
			return xmlDoc.ChildNodes[0];
		}

		public static object FromXmlNode(XmlNode xmlNode)
		{
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace);
			}
			
			try
			{
				// Using OuterXml copies the node's markup, so the node may belong to any document
				// and is not changed.
				return FromXml(xmlNode.OuterXml);
			}
			catch
			{
				throw new SolnovanException("Error performing object deserialization", Environment.StackTrace);
			}
		}

		public static string Save(object obj, string fileName)
		{
			// Validate params
			if(obj == null)
			{
				throw new SolnovanInvalidParameterException("obj", null, Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(fileName))
			{
				throw new SolnovanInvalidParameterException("fileName", null, Environment.StackTrace);
			}

			// Set up the file path
			FileInfo fi = new FileInfo(fileName);
			string dir = string.Empty;
			try
			{
				dir = fi.DirectoryName;
			}
			catch
			{
				dir = string.Empty;
			}
			// The path is redirected into Session.CurrentSession.ApplicationSettingsFolder, joined
			// with a backslash, when it has no usable folder or is a relative name that resolves
			// to the current directory. For example, "prefs" becomes the settings folder plus
			// \prefs, while C:\data\prefs.cfg and a relative sub\prefs are kept as given.
			if(string.IsNullOrEmpty(dir) || (string.Compare(dir, Environment.CurrentDirectory, true) == 0 && !Path.IsPathRooted(fileName)))
			{
				fileName = string.Format("{0}\\{1}", Session.CurrentSession.ApplicationSettingsFolder, fileName);
			}
			string ext = string.Empty;
			try
			{
				ext = fi.Extension;
			}
			catch
			{
				ext = string.Empty;
			}
			// The extension is taken from the name as first given, and .xml is added only when it
			// has none, so prefs becomes prefs.xml while prefs.cfg is kept.
			if(string.IsNullOrEmpty(ext))
			{
				fileName = string.Format("{0}.xml", fileName);
			}
			
			// Open the XmlDocument file
			XmlDocument xmlDoc = null;
			try
			{
				xmlDoc = XmlSupport.OpenXmlDocument(fileName, true);
			}
			catch
			{
				throw new SolnovanException("Error opening XmlDocument file", fileName, Environment.StackTrace);
			}

			// Fill the XmlDocument with the serialized object
			try
			{
				// Setting InnerXml replaces the whole content of the opened document, so nothing
				// read from an existing file survives the save.
				xmlDoc.InnerXml = XmlSerialize.ToXml(obj);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error converting object to Xml", e.Message, Environment.StackTrace);
			}

			// Save the XmlDocument file
			try
			{
				xmlDoc.Save(fileName);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error saving XmlDocument file", fileName, e);
			}

			// The final path is returned because it can differ from the argument. Load applies
			// none of these path rules, so this returned path is the one to pass to Load.
			return fileName;
		}

		public static object Load(string fileName)
		{
			if(string.IsNullOrEmpty(fileName))
			{
				throw new SolnovanInvalidParameterException("fileName", fileName, Environment.StackTrace);
			}
			if(!File.Exists(fileName))
			{
				throw new SolnovanException("File does not exist", fileName, Environment.StackTrace);
			}

			// Open the XmlDocument file
			XmlDocument xmlDoc = null;
			try
			{
				xmlDoc = XmlSupport.OpenXmlDocument(fileName, false);
			}
			catch
			{
				throw new SolnovanException("Error opening XmlDocument file", fileName, Environment.StackTrace);
			}

			// Deserialize the object
			try
			{
				// The document's markup is parsed again by FromXml, so the object type comes from
				// the root element's information attributes.
				return XmlSerialize.FromXml(xmlDoc.InnerXml);
			}
			catch
			{
				throw new SolnovanException("Error converting object from Xml", fileName, Environment.StackTrace);
			}
		}
		#endregion
		#region Node Methods
		
		/// <summary>
		/// A null objName is stored as an empty objectName, so the attribute is always present. The
		/// element name is only the short type name; Deserialize relies on the full name and
		/// assembly attributes instead.
		/// </summary>
		public static XmlNode CreateObjectNode(XmlDocument xmlDocument, Type objType, string objName)
		{
			if(xmlDocument == null)
			{
				xmlDocument = new XmlDocument();
			}
			if(objType == null)
			{
				throw new SolnovanInvalidParameterException("objType", null, Environment.StackTrace);
			}
			if(objName == null)
			{
				objName = string.Empty;
			}

			// Create the object node
			XmlNode objNode = XmlSupport.CreateXmlNode(xmlDocument, objType.Name);

			// Add the object info attributes
			XmlSupport.CreateXmlNodeAttribute(objNode, XmlSerialize.InfoAttributeObjectType, objType.FullName);
			XmlSupport.CreateXmlNodeAttribute(objNode, XmlSerialize.InfoAttributeObjectAssembly, objType.Assembly.FullName);
			XmlSupport.CreateXmlNodeAttribute(objNode, XmlSerialize.InfoAttributeObjectName, objName);

			return objNode;
		}

		/// <summary>
		/// objectName must exist but any value passes, and objectType must equal the type's full
		/// name under a case-sensitive comparison. objectAssembly must exist, but its value is not
		/// compared, so an element from a different assembly holding a type with the same full name
		/// also passes.
		/// </summary>
		public static bool IsCompatibleNode(XmlNode xmlNode, Type objType)
		{
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace);
			}
			if(objType == null)
			{
				throw new SolnovanInvalidParameterException("objType", null, Environment.StackTrace);
			}

			// Check for presence of all information attributes
			if(xmlNode.Attributes[XmlSerialize.InfoAttributeObjectName] == null)
			{
				return false;
			}
			if(xmlNode.Attributes[XmlSerialize.InfoAttributeObjectType] == null)
			{
				return false;
			}
			// Check for object type
			if(string.Compare(objType.FullName, xmlNode.Attributes[XmlSerialize.InfoAttributeObjectType].Value, false) != 0)
			{
				return false;
			}
			if(xmlNode.Attributes[XmlSerialize.InfoAttributeObjectAssembly] == null)
			{
				return false;
			}

			return true;
		}

		public static Type GetObjectNodeObjectType(XmlNode xmlNode)
		{
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace);
			}

			XmlAttribute typeAttribute = xmlNode.Attributes[XmlSerialize.InfoAttributeObjectType];
			if(typeAttribute == null)
			{
				throw new SolnovanException("Object type information attribute not found", Environment.StackTrace); 
			}

			XmlAttribute assemblyAttribute = xmlNode.Attributes[XmlSerialize.InfoAttributeObjectAssembly];
			if(assemblyAttribute == null)
			{
				throw new SolnovanException("Object assembly information attribute not found", Environment.StackTrace); 
			}

			// Building an assembly-qualified name lets Type.GetType find types outside the calling
			// assembly, for example "System.Int32, " followed by the stored assembly name. With
			// throwOnError set to true, an unknown type raises an exception rather than returning
			// null.
			string typeName = string.Format("{0}, {1}", typeAttribute.Value, assemblyAttribute.Value);

			Type objType = null;
			try
			{
				objType = Type.GetType(typeName, true);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error resolving object type", typeName, e);
			}
		
			return objType;
		}

		public static string GetObjectNodeObjectName(XmlNode xmlNode)
		{
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace);
			}

			XmlAttribute nameAttribute = xmlNode.Attributes[XmlSerialize.InfoAttributeObjectName];
			if(nameAttribute == null)
			{
				throw new SolnovanException("Object name information attribute not found", Environment.StackTrace); 
			}

			// The value is an empty string for a top-level object, since CreateObjectNode stores a
			// null name as empty.
			return nameAttribute.Value;
		}
		#endregion
		#region Property Methods
		
		public static XmlAttribute CreatePropertyAttribute(XmlNode objectNode, string propertyName, object propertyValue)
		{
			if(objectNode == null)
			{
				throw new SolnovanInvalidParameterException("objectNode", null, Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(propertyName))
			{
				throw new SolnovanInvalidParameterException("propertyName", propertyName, Environment.StackTrace);
			}

			// Get or create the attribute
			XmlAttribute attr = objectNode.Attributes[propertyName];
			// An existing attribute is reused and overwritten, so writing the same property twice
			// leaves a single attribute holding the latest value.
			if(attr == null)
			{
				attr = XmlSupport.CreateXmlNodeAttribute(objectNode, propertyName, string.Empty);
			}

			// Set the value
			if(propertyValue != null)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(propertyValue.GetType());
				if(converter == null)
				{
					throw new SolnovanException("No type converter found for object type", propertyValue.GetType().FullName, Environment.StackTrace);
				}
				try
				{
					attr.Value = converter.ConvertToInvariantString(propertyValue);
				}
				catch(Exception e)
				{
					throw new SolnovanException("Error converting property value to string", propertyValue.GetType().FullName, e);
				}
			}
			else
			{
				// Null is marked with NullObject.XmlValue, which ReadPropertyAttribute recognizes
				// and turns back into null.
				attr.Value = NullObject.XmlValue;
			}

			return attr;
		}
		
		public static XmlAttribute CreatePropertyAttribute(XmlNode objectNode, PropertyInfo propertyInfo, object obj)
		{
			if(objectNode == null)
			{
				throw new SolnovanInvalidParameterException("objectNode", null, Environment.StackTrace);
			}
			if(propertyInfo == null)
			{
				throw new SolnovanInvalidParameterException("propertyInfo", null, Environment.StackTrace);
			}
			if(obj == null)
			{
				throw new SolnovanInvalidParameterException("obj", null, Environment.StackTrace);
			}

			// Retrieve the property value
			object propVal = null;
			try
			{
				propVal = propertyInfo.GetValue(obj, null);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error reading property value", propertyInfo.Name, e);
			}

			// Handle enum objects
			if(propertyInfo.PropertyType.IsEnum)
			{
				// Enum values are stored as their Int32 number, so a member with value 2 is
				// written as "2" rather than by name, and the value must fit in Int32. On the read
				// side, the enum's converter accepts such numeric strings.
				propVal = Convert.ToInt32(propVal);
			}

			// Create the attribute
			return CreatePropertyAttribute(objectNode, propertyInfo.Name, propVal);
		}

		public static object ReadPropertyAttribute(XmlNode objectNode, string propertyName, Type propertyType)
		{
			if(objectNode == null)
			{
				throw new SolnovanInvalidParameterException("objectNode", null, Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(propertyName))
			{
				throw new SolnovanInvalidParameterException("propertyName", propertyName, Environment.StackTrace);
			}
			if(propertyType == null)
			{
				throw new SolnovanInvalidParameterException("propertyType", null, Environment.StackTrace);
			}

			// Retrieve the node attribute
			XmlAttribute attr = objectNode.Attributes[propertyName];
			if(attr == null)
			{
				throw new SolnovanException("Node attribute not present", propertyName, Environment.StackTrace);
			}

			// Check for a NullObject Xml value
			if(NullObject.IsNullObjectXmlValue(attr.Value))
			{
				// The null marker is checked before conversion, so it is never handed to the
				// property type's converter.
				return null;
			}
			
			// Perform the default conversion using the TypeConverter
			TypeConverter converter = TypeDescriptor.GetConverter(propertyType);
			if(converter == null)
			{
				throw new SolnovanException("No type converter found for object type", propertyType.FullName, Environment.StackTrace);
			}
			
			try
			{
				return converter.ConvertFromInvariantString(attr.Value);
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error converting property value from string", propertyType.FullName, e);
			}
		}

		public static object ReadPropertyAttribute(XmlNode objectNode, PropertyInfo propertyInfo)
		{
			if(objectNode == null)
			{
				throw new SolnovanInvalidParameterException("objectNode", null, Environment.StackTrace);
			}
			if(propertyInfo == null)
			{
				throw new SolnovanInvalidParameterException("propertyInfo", null, Environment.StackTrace);
			}
			
			// Read the property value
			object propertyValue = null;
			try
			{
				// Reads the attribute named after the property and converts it to the property's
				// declared type. Any failure, including a missing attribute, is rewrapped with the
				// property name.
				propertyValue = ReadPropertyAttribute(objectNode, propertyInfo.Name, propertyInfo.PropertyType);
			}
			catch
			{
				throw new SolnovanException("Error reading property attribute value", propertyInfo.Name, Environment.StackTrace);
			}

			return propertyValue;
		}
		#endregion
		#region Utility Methods
		
		public static bool IsObjectInformationAttribute(XmlAttribute xmlAttribute)
		{
			if(xmlAttribute == null)
			{
				throw new SolnovanInvalidParameterException("xmlAttribute", null, Environment.StackTrace);
			}

			// Matching is case-sensitive, so an attribute named ObjectType counts as a property
			// attribute.
			if(
				(string.Compare(xmlAttribute.Name, XmlSerialize.InfoAttributeObjectName, false) == 0) ||
				(string.Compare(xmlAttribute.Name, XmlSerialize.InfoAttributeObjectType, false) == 0) ||
				(string.Compare(xmlAttribute.Name, XmlSerialize.InfoAttributeObjectAssembly, false) == 0))
			{
				return true;
			}

			return false;
		}
		#endregion
	}
}
