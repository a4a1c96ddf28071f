/*
 * Tests XmlSupport's file opening, node lookup and replacement, attribute writing and typed
 * attribute reading against small in-memory documents. Each test builds its own document and
 * checks both successful results and the exceptions or defaults expected for bad input.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.Serialize;
using Xunit;

namespace Talrilia.IxriTix.Tests
{
	public class XmlSupportTests
	{
		[Fact]
		public void OpenXmlDocumentCreatesMissingFileOnlyWhenAsked()
		{
			// A fresh GUID folder under the temp path means neither the folder nor the file exists
			// before the test.
			string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "settings.xml");
			// The order matters: the call without creation must throw before the creating call
			// makes the file.
			Assert.Throws<SolnovanException>(() => XmlSupport.OpenXmlDocument(filePath, false));
			XmlDocument document = XmlSupport.OpenXmlDocument(filePath, true);
			Assert.Equal("docElement", document.DocumentElement.Name);
			Assert.True(File.Exists(filePath));
		}

		[Fact]
		public void NodesAreCreatedFoundAndReplaced()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<root><group><leaf /></group><other /></root>");
			XmlNode root = document.DocumentElement;
			Assert.Same(root.FirstChild.FirstChild, XmlSupport.FindNode(root, "leaf", false));
			// The same name yields null when the third argument is true, though leaf exists one
			// level down inside group.
			Assert.Null(XmlSupport.FindNode(root, "leaf", true));

			XmlNode item = XmlSupport.CreateXmlNode(document, "item");
			XmlSupport.CreateXmlNodeAttribute(item, "count", "5");
			// Replacing by name swaps the group element for item, so item becomes the first child.
			XmlSupport.SetNode(root, item, "group");
			Assert.Equal("<item count=\"5\" />", root.FirstChild.OuterXml);
			// Index 1 replaces the second child, other; index 2 is past the two children and
			// throws.
			XmlSupport.SetNode(root, XmlSupport.CreateXmlNode(document, "last"), 1);
			Assert.Equal("last", root.LastChild.Name);
			Assert.Throws<SolnovanInvalidParameterException>(() => XmlSupport.SetNode(root, item, 2));

			XmlSupport.SetNodeAttribute("count", root.FirstChild, 6);
			Assert.Equal("6", root.FirstChild.Attributes["count"].Value);
			// An absent attribute is not added; writing to it throws instead.
			Assert.Throws<SolnovanException>(() => XmlSupport.SetNodeAttribute("missing", root.FirstChild, 1));
		}

		[Fact]
		public void TypedAttributeReadersConvertOrGiveDefault()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<n int=\"42\" text=\" words \" ip=\"127.0.0.1\" span=\"01:02:03\" flag=\"1\" word=\"true\" when=\"2024-05-06T07:08:09\" blank=\"\" />");
			XmlNode node = document.DocumentElement;

			Assert.Equal(42, XmlSupport.ReadInt32NodeAttribute("int", node, -1));
			// Surrounding spaces are trimmed from the string value.
			Assert.Equal("words", XmlSupport.ReadStringNodeAttribute("text", node, "default"));
			Assert.Equal(IPAddress.Loopback, XmlSupport.ReadIPAddressNodeAttribute("ip", node, IPAddress.None));
			Assert.Equal(new TimeSpan(1, 2, 3), XmlSupport.ReadTimeSpanNodeAttribute("span", node, TimeSpan.Zero));
			// Both "1" and "true" read as true.
			Assert.True(XmlSupport.ReadBooleanNodeAttribute("flag", node, false));
			Assert.True(XmlSupport.ReadBooleanNodeAttribute("word", node, false));
			Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), XmlSupport.ReadDateTimeNodeAttribute("when", node, DateTime.MinValue));

			// Missing or empty attributes return the supplied default, including true for the
			// blank flag.
			Assert.Equal(-1, XmlSupport.ReadInt32NodeAttribute("missing", node, -1));
			Assert.Equal("default", XmlSupport.ReadStringNodeAttribute("missing", node, "default"));
			Assert.Equal(IPAddress.None, XmlSupport.ReadIPAddressNodeAttribute("blank", node, IPAddress.None));
			Assert.Equal(TimeSpan.Zero, XmlSupport.ReadTimeSpanNodeAttribute("blank", node, TimeSpan.Zero));
			Assert.True(XmlSupport.ReadBooleanNodeAttribute("blank", node, true));
			Assert.Equal(DateTime.MinValue, XmlSupport.ReadDateTimeNodeAttribute("blank", node, DateTime.MinValue));
		}
	}
}
