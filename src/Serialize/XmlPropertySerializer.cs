/*
 * Base class that gives derived types reflection-driven XML serialization of their public
 * properties, using the XmlSerialize helpers for element layout and value conversion. Serialize
 * writes one element carrying the type information attributes. Each readable, non-indexed property
 * becomes an attribute, or a child element named through objectName when the property's type
 * implements IXmlSerialize. Deserialize first checks that the element matches this type, then
 * fills properties from the child elements and afterwards from the non-information attributes,
 * passing over read-only properties.
 */
using System;
using System.Reflection;
using System.Xml;

using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Serialize
{
	/// <summary>
	/// Summary description for XmlPropertySerializer.
	/// </summary>
	public abstract class XmlPropertySerializer : IXmlSerialize
	{
		#region Serialization Methods
		
		public virtual XmlNode Serialize(XmlDocument xmlDocument)
		{
			if(xmlDocument == null)
			{
				xmlDocument = new XmlDocument();
			}
			
			// The element starts with an empty objectName, which XmlSerialize.Serialize fills in
			// when this object is stored as a property of another object.
			XmlNode objNode = XmlSerialize.CreateObjectNode(xmlDocument, this.GetType(), null);

			PropertyInfo[] pa = this.GetType().GetProperties();

			object val;
			XmlNode newNode;
			
			foreach(PropertyInfo p in pa)
			{
				if(p.CanRead && p.GetIndexParameters().Length == 0)
				{
					val = null;
					try
					{
						val = p.GetValue(this, null);
					}
					catch(Exception e)
					{
						throw new SolnovanException("Error reading property value", p.Name, e);
					}

					// The choice rests on the declared property type, not the runtime value. A
					// null in such a property still becomes a child element, because
					// XmlSerialize.Serialize substitutes a NullObject for it.
					if(typeof(IXmlSerialize).IsAssignableFrom(p.PropertyType))
					{
						newNode = null;
						try
						{
							newNode = XmlSerialize.Serialize(xmlDocument, val, p.Name);
						}
						catch
						{
							throw new SolnovanException("Error serializing property value", p.Name, Environment.StackTrace);
						}

						objNode.AppendChild(newNode);
					}
					else
					{
						try
						{
							XmlSerialize.CreatePropertyAttribute(objNode, p, this);
						}
						catch
						{
							throw new SolnovanException("Error creating property attribute", p.Name, Environment.StackTrace);
						}
					}
				}
			}

			return objNode;
		}

		public virtual void Deserialize(XmlNode xmlNode)
		{
			if(xmlNode == null)
			{
				throw new SolnovanInvalidParameterException("xmlNode", null, Environment.StackTrace);
			}

			if(!XmlSerialize.IsCompatibleNode(xmlNode, this.GetType()))
			{
				throw new SolnovanException("Incompatible node", Environment.StackTrace);
			}

			string nodeObjName;
			PropertyInfo pi;
			object obj; 

			foreach(XmlNode node in xmlNode.ChildNodes)
			{
				nodeObjName = string.Empty;
				try
				{
					nodeObjName = XmlSerialize.GetObjectNodeObjectName(node);
				}
				catch
				{
					throw new SolnovanException("Error reading object node object name", Environment.StackTrace);
				}

				pi = null;
				try
				{
					// The first lookup takes only public instance properties declared on the most
					// derived type, so a property redeclared with new resolves to the derived one;
					// inherited properties are searched only when that finds nothing. Every child
					// node must carry an objectName naming a property, or an exception is thrown.
					if((pi = this.GetType().GetProperty(nodeObjName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) == null)
					{
						pi = this.GetType().GetProperty(nodeObjName);
					}
				}
				catch(Exception e)
				{
					throw new SolnovanException("Error loading property information", nodeObjName, e);
				}

				if(pi == null)
				{
					throw new SolnovanException("Invalid property name for object", nodeObjName, Environment.StackTrace);
				}

				// A read-only property's child element is skipped without being deserialized.
				if(pi.CanWrite)
				{
					obj = null;
					try
					{
						obj = XmlSerialize.Deserialize(node);
					}
					catch
					{
						throw new SolnovanException("Error performing object deserialization", nodeObjName, Environment.StackTrace);
					}

					try
					{
						pi.SetValue(this, obj, null);
					}
					catch(Exception e)
					{
						throw new SolnovanException("Error setting object property value", nodeObjName, e);
					}
				}
			}

			PropertyInfo pi2;
			object o;

			foreach(XmlAttribute attr in xmlNode.Attributes)
			{
				if(!XmlSerialize.IsObjectInformationAttribute(attr))
				{
					pi2 = null;
					try
					{
						pi2 = this.GetType().GetProperty(attr.Name);
					}
					catch(Exception e)
					{
						throw new SolnovanException("Error loading property information", attr.Name, e);
					}

					o = null;
					try
					{
						// The value is converted before CanWrite is checked, so an attribute for a
						// read-only property must still parse as that property's type. An
						// attribute naming no property reaches this call with null and ends in the
						// read-error exception.
						o = XmlSerialize.ReadPropertyAttribute(xmlNode, pi2);
					}
					catch
					{
						throw new SolnovanException("Error reading property attribute value", attr.Name, Environment.StackTrace);
					}

					if(pi2.CanWrite)
					{
						try
						{
							pi2.SetValue(this, o, null);
						}
						catch(Exception e)
						{
							throw new SolnovanException("Error applying property attribute value ", attr.Name, e);
						}
					}
				}
			}
		}
		#endregion
	}
}
