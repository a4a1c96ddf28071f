/*
 * Builds an HTML email body in a string buffer and sends it over SMTP. Callers call
 * InitBodyContent to reset the buffer and open the page, table and font wrappers, then any mix of
 * the Write methods, then FinalBodyContent to close the wrappers, and last SendMessage, which
 * copies the buffer into Body. The buffer is the only state these methods share, so anything
 * written before InitBodyContent is discarded.
 */
using System;
using System.Data;
using System.Net;
using System.Text;
using System.Net.Mail;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.CustomConvert;

namespace Talrilia.IxriTix.CustomMail
{
	public class HtmlMailMessage : MailMessage
	{
		protected StringBuilder _htmlContentBuilder = new StringBuilder();

		/// <summary>
		/// defaults is html class
		/// </summary>
		public HtmlMailMessage() : base()
		{
			this.IsBodyHtml = true;
		}
	
		public void InitBodyContent()
		{
			// Clearing both the buffer and Body lets one message instance be reused for a new
			// body.
			_htmlContentBuilder.Remove(0,_htmlContentBuilder.Length);
			this.Body = string.Empty;
	
			_htmlContentBuilder.Append(@"<html><head><title></title><body>");
			
			_htmlContentBuilder.Append(@"<table cellpadding=""0"" cellspacing=""0"" border=""0"" width=""100%"">");
			_htmlContentBuilder.Append(@"<tr><td>");

			_htmlContentBuilder.Append("<style type=\"text/css\">table.custom { border-width: 1px 1px 1px 1px;\t" +
									   "border-spacing: 2px; border-style: solid solid solid solid;\t" +
									   "border-color: gray gray gray gray; border-collapse: collapse; background-color: white; font-family: Arial; font-size: 10pt; } " +
									   "table.custom th { border-width: 1px 1px 1px 1px; padding: 1px 1px 1px 1px; " +
									   "border-style: inset inset inset inset; border-color: gray gray gray gray; " +
									   "background-color: white; -moz-border-radius: 0px 0px 0px 0px; } " +
									   "table.custom td { border-width: 1px 1px 1px 1px; padding: 1px 1px 1px 1px; " +
									   "border-style: inset inset inset inset; border-color: gray gray gray gray; " +
			                           "background-color: white; -moz-border-radius: 0px 0px 0px 0px; } </style>");

			// This font element stays open until FinalBodyContent; skipping that call leaves it
			// and the outer table unclosed in the sent body.
			_htmlContentBuilder.Append(@"<font size=""3"" face=""Arial"">");
		}

		public void FinalBodyContent()
		{
			_htmlContentBuilder.Append(@"</font>");
			_htmlContentBuilder.Append(@"</td></tr></table>");
			_htmlContentBuilder.Append(@"</body></html>");
		}

		public void WriteText(string text)
		{
			if (text == null)
			{ throw new SolnovanInvalidParameterException("text", null, Environment.StackTrace); }

			// Text is appended without HTML encoding, so it may carry markup of its own.
			_htmlContentBuilder.Append(text); 
		}

		public void WriteText(string text, bool bold, bool italic)
		{
			if (text == null)
			{ throw new SolnovanInvalidParameterException("text", null, Environment.StackTrace); }

			// Tags open bold then italic and close in reverse, so setting both flags gives
			// <b><i>text</i></b>.
			if (bold)
			{ _htmlContentBuilder.Append(@"<b>"); }
			if (italic)
			{ _htmlContentBuilder.Append(@"<i>"); }

			_htmlContentBuilder.Append(text);

			if (italic)
			{ _htmlContentBuilder.Append(@"</i>"); }
			if (bold)
			{ _htmlContentBuilder.Append(@"</b>"); }
		}

		public void WriteNewLine()
		{ _htmlContentBuilder.Append(@"<br>"); }
		
		/// <summary>
		/// Writes a new paragraph to the output content.
		/// </summary>
		public void WriteNewParagraph()
		{ _htmlContentBuilder.Append(@"<p>");}

		public void WriteDataTable(DataTable dataTable)
		{
			if (dataTable == null)
			{ throw new SolnovanInvalidParameterException("dataTable", null, Environment.StackTrace); }

			// The table uses the custom class styled in InitBodyContent; column names and cell
			// values are HTML-encoded, and null or DBNull cells print as empty cells.
			_htmlContentBuilder.Append("<table class=\"custom\">");
			_htmlContentBuilder.Append("<tr>");
			foreach (DataColumn dataColumn in dataTable.Columns)
			{ _htmlContentBuilder.Append(string.Format("<th>{0}</th>", WebUtility.HtmlEncode(dataColumn.ColumnName))); }
			_htmlContentBuilder.Append("</tr>");

			foreach (DataRow dataRow in dataTable.Rows)
			{
				_htmlContentBuilder.Append("<tr>");
				foreach (DataColumn dataColumn in dataTable.Columns)
				{ _htmlContentBuilder.Append(string.Format("<td>{0}</td>",WebUtility.HtmlEncode(SafeConvert.ToString(dataRow[dataColumn], string.Empty)))); }
				_htmlContentBuilder.Append("</tr>");
			}

			_htmlContentBuilder.Append("</table>");
		}

		public void SendMessage(string smtpServerName)
		{
			// Body is taken from the buffer only here, so writes made after SendMessage are not
			// sent unless it is called again.
			this.Body = _htmlContentBuilder.ToString();

			SmtpClient smtpClient = null;

			// The port is fixed at 25.
			try
			{ smtpClient = new SmtpClient(smtpServerName, 25); }
			catch (Exception ex)
			{ throw new SolnovanException("Error creating SMTP server client", ex); }

			// The client is disposed in finally whether or not Send succeeds; a failure in either
			// step is rethrown wrapped, with the original as the inner exception.
			try
			{ smtpClient.Send(this); }
			catch (Exception ex)
			{ throw new SolnovanException("Error sending email message", ex); }
			finally
			{ smtpClient.Dispose(); }
		}
	}
}
