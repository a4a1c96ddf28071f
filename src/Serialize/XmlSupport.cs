using System;
using System.IO;
using System.Xml;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.CustomConvert;
using Talrilia.IxriTix.Support.Classes;
using Talrilia.IxriTix.Diagnostics;

namespace Talrilia.IxriTix.Serialize
{
	/// <summary>
	/// Exposes Xml Operations Support Functionality
	/// </summary>
	public class XmlSupport
	{
		/// <summary>
		/// Creates an xml attribute node
		/// </summary>
		/// <param name="xmlNode">parent xml node</param>
		/// <param name="attributeName">name of the attribute</param>
		/// <param name="attributeValue">string attribute value</param>
		/// <returns>xml attribute object</returns>
		public static XmlAttribute CreateXmlNodeAttribute (XmlNode xmlNode, string attributeName, string attributeValue)
		{
			// Parameter checking
			if(xmlNode==null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(attributeName))
			{
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(attributeValue==null)
			{
				throw new SolnovanInvalidParameterException("attributeValue", null, System.Environment.StackTrace); 
			}

			// Insert attribute
			XmlAttribute xmlAttribute = xmlNode.OwnerDocument.CreateAttribute(attributeName);
			xmlAttribute.Value=attributeValue;
			// Append replaces any existing attribute of the same name on the node.
			return (XmlAttribute)xmlNode.Attributes.Append(xmlAttribute); 
		}

		/// <summary>
		/// Creates an xml node child element 
		/// </summary>
		/// <param name="xmlDocument">reference to xml document object to create node for</param>
		/// <param name="nodeName">string name of new xml node</param>
		/// <returns>xml node object</returns>
		public static XmlNode CreateXmlNode (XmlDocument xmlDocument, string nodeName)
		{
			if(xmlDocument==null)
			{
				throw new SolnovanInvalidParameterException("xmlDocument", null, System.Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(nodeName))
			{
				throw new SolnovanInvalidParameterException("nodeName", nodeName, System.Environment.StackTrace);
			}
			// The node is created but not attached, so the caller must insert it into the tree.
			return xmlDocument.CreateNode(XmlNodeType.Element, nodeName, string.Empty);
		}

		/// <summary> 
		/// Opens an xml document from file 
		/// </summary>
		/// <param name="filePath">file name to open</param>
		/// <param name="createDocument">flag that indicates whether the file should be created if it does not exist</param>
		/// <returns>xml document object reference</returns>
		public static XmlDocument OpenXmlDocument (string filePath, bool createDocument)
		{
			// Check for valid file path
			if(string.IsNullOrEmpty(filePath))
			{
				throw new SolnovanInvalidParameterException("filePath", filePath, System.Environment.StackTrace);
			}

			// Does document exist
            if (!File.Exists(filePath))
			{
                // A created document gets the root "docElement", not a caller-chosen name.
                if (createDocument) CreateEmptyXmlDocument(filePath, "docElement");
                else throw new SolnovanException("File does not exist", filePath, System.Environment.StackTrace);
			}								
		
			// Load the Xml Document
			XmlDocument xmlDocument = new XmlDocument();
			// A null resolver stops Load from fetching external DTDs or entities.
			xmlDocument.XmlResolver = null;

			try
			{
				xmlDocument.Load(filePath);
			} 
			catch (Exception ex)
			{
				throw new SolnovanException("Error loading xml document content", filePath, ex);
			}
			return xmlDocument;
		}

		/// <summary>
		/// Creates an empty xml document that includes the xml serialization version
		/// </summary>
		/// <param name="filePath">file path to create the xml document at</param>
		/// <param name="docElementName">name of the root xml element</param>
		public static void CreateEmptyXmlDocument(string filePath, string docElementName)
		{
			if(string.IsNullOrEmpty(filePath))
			{
				throw new SolnovanInvalidParameterException("filePath", filePath, System.Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(docElementName))
			{
				docElementName = "docElement";
			}

			// Delete existing file
			if(File.Exists(filePath)==true)
			{
				try 
				{
					// Any existing file is deleted, so calling this on an existing trace file
					// discards its entries.
					File.Delete(filePath);
				}
				catch(Exception ex)
				{
					throw new SolnovanException( "Error deleting existing file", ex);
				}
			}

			// Create new file
			try
			{
				Talrilia.IxriTix.IO.Drive.ForceCreateFile(filePath);
			}
			catch
			{
				throw new SolnovanException("Error creating file", System.Environment.StackTrace);
			}
			try
			{
				StreamWriter writer = new StreamWriter(filePath);
				// WriteLine ends each line with CRLF, so the file ends with "</root>\r\n".
				// DeveloperTrace relies on this layout for its 13-byte seek with the traceDoc
				// root.
				writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				writer.WriteLine(string.Format("<{0} assemblyVersion=\"{1}\">", docElementName, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version));
				writer.WriteLine(string.Format("</{0}>", docElementName));
				writer.Close();
			}
			catch(Exception ex)
			{
				throw new SolnovanException("Error writing to file", filePath, ex);
			}
		}

		/// <summary>
		/// Finds an xml node 
		/// </summary>
		/// <param name="rootNode">xml node to search the children of</param>
		/// <param name="nodeName">string xml node short name</param>
		/// <param name="rootOnly">boolean flag indicating whether child node checking is skipped</param>
		/// <returns>xml node object </returns>
		public static XmlNode FindNode(XmlNode rootNode, string nodeName, bool rootOnly)
		{
			if(rootNode == null)
			{
				throw new SolnovanInvalidParameterException("rootNode", null, System.Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(nodeName))
			{
				throw new SolnovanInvalidParameterException("nodeName", nodeName, System.Environment.StackTrace);
			}

			// Check the child nodes for needed serialization version
			foreach(XmlNode childNode in rootNode.ChildNodes)
			{
				// The comparison is case-sensitive. The search is depth-first, and the first match
				// in document order wins.
				if(string.Compare(childNode.Name, nodeName, false)==0)
					return childNode;

				// Check all children
				if(rootOnly==false)
				{
					XmlNode tempNode = FindNode(childNode, nodeName, rootOnly);
					if(tempNode!=null) return tempNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Replaces the xmlNode at the document location
		/// </summary>
		/// <param name="rootNode">root xml node container of node to replace</param>
		/// <param name="xmlNode">xml node object to set</param>
		/// <param name="nodeName">string name of the node to replace</param>
		public static void SetNode (XmlNode rootNode, XmlNode xmlNode, string nodeName)
		{
			if(rootNode == null)
			{
				throw new SolnovanInvalidParameterException("rootNode", null, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(nodeName))
			{
				throw new SolnovanInvalidParameterException("nodeName", nodeName, System.Environment.StackTrace);
			}
			
			// go through child nodes and replace the name that was found
			for(int index = 0; index < rootNode.ChildNodes.Count; index++)
			{
				XmlNode childNode = rootNode.ChildNodes[index];
				if(string.Compare(childNode.Name, nodeName, false)==0)
				{				
					try
					{		
						// Importing lets nodes from another document be placed here. Only the
						// first child with a matching name is replaced, and if none matches
						// nothing happens.
						xmlNode = rootNode.OwnerDocument.ImportNode(xmlNode, true);
						rootNode.ReplaceChild(xmlNode, childNode);
					}
					catch(Exception ex)
					{
						throw new SolnovanException("Error replacing node child element", ex.Message, System.Environment.StackTrace);
					}
					return;
				}

			}
		}

		/// <summary>
		/// Replaces the xmlNode at the childNodeIndex document location
		/// </summary>
		/// <param name="rootNode">root xml node container of node to replace</param>
		/// <param name="xmlNode">xml node object to set</param>
		/// <param name="childNodeIndex">int index of the node to replace</param>
		public static void SetNode (XmlNode rootNode, XmlNode xmlNode, int childNodeIndex)
		{
			if(rootNode == null)
			{
				throw new SolnovanInvalidParameterException("rootNode", null, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(childNodeIndex < 0 || childNodeIndex >= rootNode.ChildNodes.Count )
			{
				throw new SolnovanInvalidParameterException("childNodeIndex", childNodeIndex, System.Environment.StackTrace);
			}
			
			
			XmlNode childNode = rootNode.ChildNodes[childNodeIndex];
				
			try
			{		
				xmlNode = rootNode.OwnerDocument.ImportNode(xmlNode, true);
				rootNode.ReplaceChild(xmlNode, childNode);
			}
			catch(Exception ex)
			{
				throw new SolnovanException("Error replacing node child element", ex.Message, System.Environment.StackTrace);
			}
		}

		/// <summary>
		/// Reads int32 data type from xml node element
		/// </summary>
		/// <param name="attributeName">string name of the attribute field to read</param>
		/// <param name="xmlNode">xml node reference to extract attribute value from</param>
		/// <param name="defaultValue">int32 return value if conversion problems are encountered</param>
		/// <returns>extracted int32 value</returns>
		public static int ReadInt32NodeAttribute(string attributeName, XmlNode xmlNode, int defaultValue)
		{
			if(string.IsNullOrEmpty(attributeName))
			{
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			// A missing attribute logs a notification and returns the default instead of throwing.
			if(xmlNode.Attributes[attributeName] ==null) 
			{
				DeveloperTrace.TraceNotification("Attribute not found", attributeName);
				return defaultValue;
			}
			return SafeConvert.ToInt32(xmlNode.Attributes[attributeName].Value, defaultValue);
		}

		/// <summary>
		/// Reads string data type from xml node element
		/// </summary>
		/// <param name="attributeName">string name of the attribute field to read</param>
		/// <param name="xmlNode">xml node reference to extract attribute value from</param>
		/// <param name="defaultValue">string return value if conversion problems are encountered</param>
		/// <returns>extracted string value</returns>
		public static string ReadStringNodeAttribute(string attributeName, XmlNode xmlNode, string defaultValue)
		{
			if(string.IsNullOrEmpty(attributeName))
			{			
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(xmlNode.Attributes[attributeName] ==null) 
			{
				DeveloperTrace.TraceNotification("Attribute not found", attributeName);
				return defaultValue;
			}
			return SafeConvert.ToString(xmlNode.Attributes[attributeName].Value, defaultValue);
		}

		/// <summary>
		/// Reads System.Net.IPAddress data type from xml node element
		/// </summary>
		/// <param name="attributeName">string name of the attribute field to read</param>
		/// <param name="xmlNode">xml node reference to extract attribute value from</param>
		/// <param name="defaultValue">string return value if conversion problems are encountered</param>
		/// <returns>extracted System.Net.IPAddress value</returns>
		public static System.Net.IPAddress ReadIPAddressNodeAttribute(string attributeName, XmlNode xmlNode, System.Net.IPAddress defaultValue)
		{
			if(string.IsNullOrEmpty(attributeName))
			{			
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(xmlNode.Attributes[attributeName] ==null) 
			{
				DeveloperTrace.TraceNotification("Attribute not found", attributeName);
				return defaultValue;
			}
			string strIPAddress = SafeConvert.ToString(xmlNode.Attributes[attributeName].Value, string.Empty);
			if(strIPAddress.Length==0)
				return defaultValue;
			try
			{
				return System.Net.IPAddress.Parse(strIPAddress);
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Reads System.TimeSpan data type from xml node element
		/// </summary>
		/// <param name="attributeName">string name of the attribute field to read</param>
		/// <param name="xmlNode">xml node reference to extract attribute value from</param>
		/// <param name="defaultValue">string return value if conversion problems are encountered</param>
		/// <returns>extracted System.TimeSpan value</returns>
		public static TimeSpan ReadTimeSpanNodeAttribute(string attributeName, XmlNode xmlNode, TimeSpan defaultValue)
		{
			if(string.IsNullOrEmpty(attributeName))
			{			
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(xmlNode.Attributes[attributeName] ==null) 
			{
				DeveloperTrace.TraceNotification("Attribute not found", attributeName);
				return defaultValue;
			}
			string strTimeValue = SafeConvert.ToString(xmlNode.Attributes[attributeName].Value, string.Empty);
			if(strTimeValue.Length==0)
				return defaultValue;
			try
			{
				return TimeSpan.Parse(strTimeValue);
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Reads boolean data type from xml node element
		/// </summary>
		/// <param name="attributeName">string name of the attribute field to read</param>
		/// <param name="xmlNode">xml node reference to extract attribute value from</param>
		/// <param name="defaultValue">boolean return value if conversion problems are encountered</param>
		/// <returns>extracted boolean value</returns>
		public static bool ReadBooleanNodeAttribute(string attributeName, XmlNode xmlNode, bool defaultValue)
		{
			if(string.IsNullOrEmpty(attributeName))
			{			
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(xmlNode.Attributes[attributeName] ==null) 
			{
				DeveloperTrace.TraceNotification("Attribute not found", attributeName);
				return defaultValue;
			}
			string tempValue = SafeConvert.ToString(xmlNode.Attributes[attributeName].Value, string.Empty);
			if(tempValue.Length == 0)
				return defaultValue;
			bool resultValue = defaultValue;
			// Falls back to XmlConvert so "1" and "0" also parse. Any other unparsable text throws
			// instead of returning the default.
			if(Boolean.TryParse(tempValue, out resultValue))
				return resultValue;
			else
				return XmlConvert.ToBoolean(tempValue);
		}

		/// <summary>
		/// Reads datetime data type from xml node element
		/// </summary>
		/// <param name="attributeName">string name of the attribute field to read</param>
		/// <param name="xmlNode">xml node reference to extract attribute value from</param>
		/// <param name="defaultValue">DateTime return value if conversion problems are encountered</param>
		/// <returns>extracted datetime value</returns>
		public static DateTime ReadDateTimeNodeAttribute(string attributeName, XmlNode xmlNode, DateTime defaultValue)
		{
			if(string.IsNullOrEmpty(attributeName))
			{			
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			if(xmlNode.Attributes[attributeName] ==null) 
			{
				DeveloperTrace.TraceNotification("Attribute not found", attributeName);
				return defaultValue;
			}
			string tempValue = SafeConvert.ToString(xmlNode.Attributes[attributeName].Value, string.Empty);
			if(tempValue.Length==0)
			{
				return defaultValue;
			}
			// Malformed text throws FormatException here, unlike the IP and TimeSpan readers,
			// which return the default.
			return XmlConvert.ToDateTime(tempValue, XmlDateTimeSerializationMode.Unspecified);
		}

		/// <summary>
		/// Sets an attribute on a xml node element
		/// </summary>
		/// <param name="attributeName">string attribute name</param>
		/// <param name="xmlNode">xml node to set</param>
		/// <param name="value">value to set to the attribute value of</param>
		public static void SetNodeAttribute (string attributeName, XmlNode xmlNode, object value)
		{
			// Parameter checking
			if(string.IsNullOrEmpty(attributeName))
			{
				throw new SolnovanInvalidParameterException("attributeName", attributeName, System.Environment.StackTrace);
			}
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, System.Environment.StackTrace);
			}
			// Only existing attributes can be set. This method never creates one.
			if(xmlNode.Attributes[attributeName] ==null)
			{
				throw new SolnovanException("Attribute not found", attributeName, System.Environment.StackTrace);
			}
			try
			{
				xmlNode.Attributes[attributeName].Value = Convert.ToString(value);
			} 
			catch(Exception ex)
			{
				throw new SolnovanException("Error setting attibute value", ex.Message, System.Environment.StackTrace);
			}
		}

	}


}
