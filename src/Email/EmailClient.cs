/*
 * Sends one HTML email through an SMTP server in a single static call, with up to three optional
 * file attachments. The method checks the required addresses and host, builds the message, and
 * attaches each non-empty path after confirming the file exists. It then sets up an SmtpClient
 * with either explicit or default credentials, sends, and disposes the message and client whether
 * or not the send succeeds. Missing required values raise SolnovanInvalidParameterException, and
 * bad attachment paths or send errors raise SolnovanException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;

using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Email
{
	/// <summary>
	/// Summary description for EmailClient.
	/// </summary>
	public class EmailClient
	{
		#region Methods
		
		/// <summary>
		/// toName and fromName are display names and may be null or empty, and the subject and body
		/// are not checked. Each attachment slot is independent: a null or empty path means no
		/// attachment there, so passing only attachmentPath3 is valid.
		/// </summary>
		public static void SendMailMessage(
			string toAddress,
			string toName,
			string fromAddress,
			string fromName,
			string smtpAuthUserName,
			string smtpAuthPassword,
			string smtpAuthDomain,
			string smtpHost,
			int smtpPort,
			string messageSubject,
			string messageBody,
			string attachmentPath1,
			string attachmentPath2,
			string attachmentPath3
			)
		{
			// Validate parameters
			if(string.IsNullOrEmpty(toAddress))
			{
				throw new SolnovanInvalidParameterException("toAddress", toAddress, Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(fromAddress))
			{
				throw new SolnovanInvalidParameterException("fromAddress", fromAddress, Environment.StackTrace);
			}
			if(string.IsNullOrEmpty(smtpHost))
			{
				throw new SolnovanInvalidParameterException("smtpHost", smtpHost, Environment.StackTrace);
			}

			// Create the mail message
			MailAddress from = new MailAddress(fromAddress, fromName);
			MailAddress to = new MailAddress(toAddress, toName);
			MailMessage message = new MailMessage(from, to);

			message.Subject = messageSubject;
			message.Body = messageBody;
			// The body is always marked as HTML, so plain text containing characters such as < or
			// & is read as markup.
			message.IsBodyHtml = true;

			if(!string.IsNullOrEmpty(attachmentPath1))
			{
				if(!File.Exists(attachmentPath1))
				{
					throw new SolnovanException(string.Format("Invalid attachment path: {0}", attachmentPath1), Environment.StackTrace);
				}

				message.Attachments.Add(new Attachment(attachmentPath1));
			}

			if(!string.IsNullOrEmpty(attachmentPath2))
			{
				if(!File.Exists(attachmentPath2))
				{
					// Disposing the message here releases the attachments already added from
					// earlier slots before the exception leaves the method.
					message.Dispose();
					throw new SolnovanException(string.Format("Invalid attachment path: {0}", attachmentPath2), Environment.StackTrace);
				}

				message.Attachments.Add(new Attachment(attachmentPath2));
			}

			if(!string.IsNullOrEmpty(attachmentPath3))
			{
				if(!File.Exists(attachmentPath3))
				{
					message.Dispose();
					throw new SolnovanException(string.Format("Invalid attachment path: {0}", attachmentPath3), Environment.StackTrace);
				}

				message.Attachments.Add(new Attachment(attachmentPath3));
			}

			SmtpClient client = new SmtpClient();
			client.Host = smtpHost;
			client.Port = smtpPort;

			// Create the credentials
			if(!string.IsNullOrEmpty(smtpAuthUserName)) 
			{
				// Credentials are set only when a user name is given, and an empty password or
				// domain is passed through as is.
				NetworkCredential credentials = new NetworkCredential(smtpAuthUserName, smtpAuthPassword);
				credentials.Domain = smtpAuthDomain;
				client.Credentials = credentials;
			}
			else 
			{
				// Mono does not implement SmtpClient.UseDefaultCredentials; the send goes on without the setting there.
				try { client.UseDefaultCredentials = true; }
				catch (NotImplementedException) { }
			}
			// Mono does not implement SmtpClient.ServicePoint; the send goes on without the setting there.
			try { client.ServicePoint.MaxIdleTime = 1000; }
			catch (NotImplementedException) { }

			// Send the message
			try
			{
				client.Send(message);
			}
			catch(Exception e)
			{
				// Any failure from Send is rewrapped, and only its Message text is carried into
				// the new exception.
				throw new SolnovanException(string.Format("Error sending mail: {0}", e.Message), Environment.StackTrace);
			}
			finally
			{
				// Clean up
				message.Dispose();
				client.Dispose();
			}
		}
		#endregion
	}
}
