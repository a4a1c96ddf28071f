/*
 * Tests the mail code against local SMTP endpoints. A small listener records the raw client
 * dialogue to check authentication, subject and attachment. An SMTP test server on port 25
 * receives an HTML message with a rendered table and a send that uses the default server
 * properties. A last test saves server settings to a file and loads them back. The listener test
 * reuses one socket, so each send that reaches it needs a fresh recording task.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using netDumbster.smtp;
using Talrilia.IxriTix.CustomMail;
using Talrilia.IxriTix.Email;
using Talrilia.IxriTix.Exceptions;
using Xunit;

namespace Talrilia.IxriTix.Tests
{
	public class EmailTests
	{
		/// <summary>
		/// netDumbster cannot take a message with an attachment under Mono (its parser reads the
		/// attachment's ContentId, which Mono leaves null), so this test records the SMTP dialogue
		/// with a plain listener on localhost.
		/// </summary>
		[Fact]
		public void SendMailMessageDeliversSubjectAttachmentAndCredentialsWhenGiven()
		{
			string attachment = Path.Combine(Path.GetTempPath(), "ixritix-attachment.txt");
			File.WriteAllText(attachment, "attached text");
			// Port 0 lets the system pick a free port, which is read back on the next line.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			// The recorder runs on a pool thread because SendMailMessage blocks until the dialogue
			// ends.
			Task<string> dialogue = Task.Run(() => RecordSmtpDialogue(listener));

			EmailClient.SendMailMessage("to@example.org", "To Name", "from@example.org", "From Name", "user", "secret", "domain",
				"localhost", port, "Monthly report", "<p>Hello</p>", attachment, null, null);
			// Result waits until the recorder has seen QUIT or the client has closed.
			string received = dialogue.Result;

			// AUTH PLAIN carries an empty authorization name, the user and the password, separated
			// by zero bytes and base64-encoded.
			Assert.Contains("AUTH PLAIN " + Convert.ToBase64String(Encoding.ASCII.GetBytes("\0user\0secret")), received);
			Assert.Contains("Subject: Monthly report", received);
			Assert.Contains("filename=ixritix-attachment.txt", received);
			// The attachment body is expected to be base64-encoded, so its plain text would not
			// match.
			Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("attached text")), received);

			dialogue = Task.Run(() => RecordSmtpDialogue(listener));
			EmailClient.SendMailMessage("to@example.org", null, "from@example.org", null, null, null, null,
				"localhost", port, "Open relay", "plain body", null, null, null);
			received = dialogue.Result;
			Assert.Contains("Subject: Open relay", received);
			// With a null user name no AUTH command is sent.
			Assert.DoesNotContain("AUTH", received);

			// A missing attachment file makes the send throw before any connection is made, as the
			// Pending check below confirms.
			Assert.Throws<SolnovanException>(() => EmailClient.SendMailMessage("to@example.org", null, "from@example.org", null, "user", "secret", null,
				"localhost", port, "Missing", "body", attachment + ".missing", null, null));
			Assert.False(listener.Pending());
			listener.Stop();
		}

		private static string RecordSmtpDialogue(TcpListener listener)
		{
			// Sends a greeting, then gives each command just enough of a reply to keep the client
			// going, and records every line it reads, the message body included.
			StringBuilder dialogue = new StringBuilder();
			using (TcpClient client = listener.AcceptTcpClient())
			using (StreamReader reader = new StreamReader(client.GetStream()))
			using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
			{
				writer.WriteLine("220 localhost");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					dialogue.AppendLine(line);
					// The EHLO reply has two lines, and only the last has a space after 250, which
					// ends a multi-line reply; it offers AUTH PLAIN so the client can log in.
					if (line.StartsWith("EHLO")) writer.WriteLine("250-localhost\r\n250 AUTH PLAIN");
					else if (line.StartsWith("AUTH")) writer.WriteLine("235 OK");
					else if (line == "DATA") writer.WriteLine("354 Go on");
					// The client may close right after QUIT, without waiting for the reply.
					else if (line == "QUIT") { try { writer.WriteLine("221 Bye"); } catch (IOException) { } break; }
					else writer.WriteLine("250 OK");
				}
			}
			return dialogue.ToString();
		}

		[Fact]
		public void HtmlMailMessageAndDefaultServerPropertiesSendToPort25()
		{
			// One row has a null cell and another has markup characters, to check empty cells and
			// HTML encoding.
			DataTable table = new DataTable();
			table.Columns.Add("Name");
			table.Columns.Add("Amount");
			table.Rows.Add("Widget", "12");
			table.Rows.Add("Gadget", DBNull.Value);
			table.Rows.Add("<b>Tools</b> & parts", "3");

			HtmlMailMessage message = new HtmlMailMessage();
			message.From = new System.Net.Mail.MailAddress("from@example.org");
			message.To.Add("to@example.org");
			message.Subject = "Table";
			// Writes go between InitBodyContent and FinalBodyContent; the expected body below
			// shows pieces of text joined without a separator.
			message.InitBodyContent();
			message.WriteText("Plain words");
			// These flag values are expected to give bold text, as the <b> tag in the body shows.
			message.WriteText("Bold words", true, false);
			message.WriteNewLine();
			message.WriteDataTable(table);
			message.FinalBodyContent();
			// A null text is refused, even after the body is finished.
			Assert.Throws<SolnovanInvalidParameterException>(() => message.WriteText(null));

			// Port 25 is fixed because the default server properties send there, as the second
			// send checks.
			using (SimpleSmtpServer server = SimpleSmtpServer.Start(25))
			{
				message.SendMessage("localhost");
				Assert.Equal(1, server.ReceivedEmailCount);
				string body = server.ReceivedEmail[0].MessageParts[0].BodyData;
				Assert.Contains("Plain words<b>Bold words</b><br>", body);
				// A DBNull value renders as an empty cell.
				Assert.Contains("<tr><td>Widget</td><td>12</td></tr><tr><td>Gadget</td><td></td></tr>", body);
				// Cell text is HTML-encoded, so markup in the data shows as text.
				Assert.Contains("<tr><td>&lt;b&gt;Tools&lt;/b&gt; &amp; parts</td><td>3</td></tr>", body);

				EmailServerProperties defaults = new EmailServerProperties();
				EmailClient.SendMailMessage("to@example.org", null, "from@example.org", null, null, null, null,
					defaults.SmtpHost, defaults.SmtpPort, "Default port", "body", null, null, null);
				Assert.Equal(2, server.ReceivedEmailCount);
			}
		}

		[Fact]
		public void EmailServerPropertiesSaveAndLoadBack()
		{
			string filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			EmailServerProperties saved = new EmailServerProperties();
			saved.SmtpHost = "mail.example.org";
			saved.SmtpPort = 587;
			saved.SmtpAuthUserName = "user";
			saved.Save(filePath);

			EmailServerProperties loaded = new EmailServerProperties();
			loaded.Load(filePath);
			// The two instances are separate, so this equality compares their values.
			Assert.Equal(saved, loaded);
			// ToString gives the host, a colon, a space and the port.
			Assert.Equal("mail.example.org: 587", loaded.ToString());
		}
	}
}
