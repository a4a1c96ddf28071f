/*
 * Checks XmlSerialize on a simple value, on null and on an object that serializes itself, and its
 * saving into the settings folder. It also checks the two property-based bases: ObjectProperties
 * for saving to a file, loading, duplication and value equality, and XmlPropertySerializer for an
 * enum and a nested object. The two helper classes give those bases a nested object to handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Talrilia.CALLAREL_GeneralSupport;
using Talrilia.IxriTix.Email;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.Serialize;
using Xunit;

namespace Talrilia.IxriTix.Tests
{
	public class ServiceSettings : ObjectProperties
	{
		public string Title { get; set; }
		public EmailServerProperties Mail { get; set; } = new EmailServerProperties();
	}

	public class TraceOptions : XmlPropertySerializer
	{
		public TraceLogFrequency Frequency { get; set; }
		public EmailServerProperties Server { get; set; }
		/// <summary>
		/// A write-only property and an indexer sit beside the readable ones, and the round trip
		/// below must still succeed with them present.
		/// </summary>
		public string Password { set { } }
		public string this[int index] { get { return Server.SmtpHost; } }
	}

	public class SerializeTests
	{
		[Fact]
		public void XmlSerializeConvertsValuesNullAndIXmlSerializeObjects()
		{
			Assert.Equal(12.5m, XmlSerialize.FromXml(XmlSerialize.ToXml(12.5m)));
			// Null is written as a marker element and read back as null.
			Assert.Contains("NullObject", XmlSerialize.ToXml(null));
			Assert.Null(XmlSerialize.FromXml(XmlSerialize.ToXml(null)));

			EmailServerProperties server = new EmailServerProperties();
			server.SmtpPort = 2525;
			XmlNode node = XmlSerialize.ToXmlNode(server);
			// The node is named after the object's class.
			Assert.Equal("EmailServerProperties", node.Name);
			Assert.Equal(server, XmlSerialize.FromXmlNode(node));
		}

		[Fact]
		public void XmlSerializeSavesIntoSettingsFolderAndLoadsBack()
		{
			string name = "saved-" + Guid.NewGuid().ToString("N");
			// Given just a name, Save writes name.xml into the settings folder and returns its
			// path.
			string filePath = XmlSerialize.Save(new DateTime(2024, 5, 6, 7, 8, 9), name);
			Assert.StartsWith(Session.CurrentSession.ApplicationSettingsFolder, filePath);
			Assert.EndsWith(name + ".xml", filePath);
			Assert.True(File.Exists(Path.Combine(Session.CurrentSession.ApplicationSettingsFolder, name + ".xml")));
			Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), XmlSerialize.Load(filePath));

			// Loading a file that does not exist throws.
			Assert.Throws<SolnovanException>(() => XmlSerialize.Load(filePath + ".missing"));
		}

		[Fact]
		public void ObjectPropertiesSaveLoadDuplicateAndEquals()
		{
			ServiceSettings settings = new ServiceSettings();
			settings.Title = "Night shift";
			settings.Mail.SmtpHost = "mail.example.org";
			string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			settings.Save(filePath);

			ServiceSettings loaded = new ServiceSettings();
			loaded.Load(filePath);
			Assert.Equal("mail.example.org", loaded.Mail.SmtpHost);
			// Equality compares property values, the nested mail settings included.
			Assert.Equal(settings, loaded);

			ServiceSettings copy = (ServiceSettings)ObjectProperties.DuplicateObjectProperties(settings);
			Assert.Equal(settings, copy);
			// Equal objects hash alike, so the set keeps only one of the three.
			Assert.Single(new HashSet<ServiceSettings> { settings, loaded, copy });
			copy.Mail.SmtpPort = 2525;
			// Changing a nested value breaks equality, so the duplicate does not share the
			// original's Mail object.
			Assert.NotEqual(settings, copy);
		}

		[Fact]
		public void XmlPropertySerializerKeepsEnumAndNestedObject()
		{
			TraceOptions options = new TraceOptions();
			options.Frequency = TraceLogFrequency.Hourly;
			options.Server = new EmailServerProperties();
			options.Server.SmtpHost = "relay.example.org";

			TraceOptions back = (TraceOptions)XmlSerialize.FromXml(XmlSerialize.ToXml(options));
			Assert.Equal(TraceLogFrequency.Hourly, back.Frequency);
			// The nested server object comes back equal by value.
			Assert.Equal(options.Server, back.Server);
		}
	}
}
