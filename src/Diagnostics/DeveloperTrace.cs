using System;
using System.IO;
using System.Xml;
using Talrilia.IxriTix.CustomCollections;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.Support.Classes;
using Talrilia.IxriTix.Serialize;
using Talrilia.CALLAREL_GeneralSupport;

namespace Talrilia.IxriTix.Diagnostics
{
	/// <summary>	
	/// Trace support class, code debugging diagnostics
	/// </summary>
	public class DeveloperTrace
	{
		/// <summary> static trace setup instance </summary>
		private static DeveloperTrace _globalInstance = new DeveloperTrace();
		/// <summary> Quick Mutex object for synchronizing resources </summary>
		private static readonly Object _mutex = new Object();

		/// <summary> enable notification trace property variable</summary>
		protected bool _enableTraceNotifications;
		/// <summary> enable log message trace trace property variable</summary>
		protected bool _enableTraceLogMessages;
		/// <summary> enable exceptions trace property variable</summary>
		protected bool _enableTraceExceptions;
		/// <summary> log file frequency variable</summary>
		protected TraceLogFrequency _traceLogFrequency;

		/// <summary>
		/// Gets/Sets the ability to trace notifications 
		/// </summary>
		public static bool EnableTraceNotifications
		{
			// Reads and writes go to the one static instance without taking the lock, so every
			// caller in the process shares these flags.
			get { return _globalInstance._enableTraceNotifications; }
			set { _globalInstance._enableTraceNotifications = value; }
		}

		/// <summary>
		/// Gets/Sets the ability to trace log messages 
		/// </summary>
		public static bool EnableTraceLogMessages
		{
			get { return _globalInstance._enableTraceLogMessages; }
			set { _globalInstance._enableTraceLogMessages = value; }
		}

		/// <summary>
		/// Gets/Sets the ability to trace exceptions
		/// </summary>
		public static bool EnableTraceExceptions
		{
			get { return _globalInstance._enableTraceExceptions; }
			set { _globalInstance._enableTraceExceptions = value; }
		}

		/// <summary>
		/// Gets/Sets the trace file save frequency (hourly, daily)
		/// </summary>
		public static TraceLogFrequency TraceLogFrequency
		{
			get { return _globalInstance._traceLogFrequency; }
			set { _globalInstance._traceLogFrequency = value; }
		}

		/// <summary>
		/// Write a notification to the diagnostic trace.
		/// </summary>
		/// <param name="message">message string</param>
		/// <param name="data">generic data object</param>
		public static void TraceNotification(string message, object data)
		{
			// Notifications are dropped unless enabled, and an empty or null message writes
			// nothing.
			if(EnableTraceNotifications==false) return;
			if(string.IsNullOrEmpty(message)) return;
			// The lock serializes appends, because each entry rewrites the tail of the same file
			// and two writers at once would corrupt it.
			lock (_mutex)
			{
				_globalInstance.TraceMessage(DeveloperTraceType.Notification, message, data,System.Environment.StackTrace);
			}
		}

		/// <summary>
		/// Converts a DeveloperTraceType to a string
		/// </summary>
		/// <param name="traceType">type of development trace event enum</param>
		/// <returns>string representation of trace event type</returns>
		public static string ConvertToString(DeveloperTraceType traceType)
		{
			switch(traceType)
			{
				case DeveloperTraceType.Notification :return "Notification";
				case DeveloperTraceType.LogMessage : return "Log Message";
				case DeveloperTraceType.Exception : return "Exception";
			}
			// Any value outside the three known members, such as a cast integer, maps to "Unknown"
			// instead of throwing.
			return "Unknown";
		}

		/// <summary>
		/// Gets the current filepath used for the trace log file
		/// </summary>
		/// <returns>string trace log file path</returns>
		public static string GetCurrentFilePath()
		{
			switch(TraceLogFrequency)
			{
				case IxriTix.TraceLogFrequency.Hourly :
					return GetHourFilePath();
				case IxriTix.TraceLogFrequency.Daily :
					return GetTodayFilePath();
			}
			// An undefined frequency value yields an empty path, and callers such as the error
			// report treat an empty path as no trace file.
			return string.Empty;
		}

		/// <summary>
		/// Returns a file path to save diagnostics for today's day's worth of trace data
		/// </summary>
		/// <returns>string day's worth log file path</returns>
		protected static string GetTodayFilePath()
		{
			// The daily name ends in the date stamp alone, so all entries of one day share one
			// file per process.
			return string.Format("{0}\\TRACE\\{1}_DEVTRACE_{2}.xml", Session.CurrentSession.ApplicationOutputFolder, Session.CurrentSession.ExecutingProcessName,DateTimeSupport.GenerateTimestamp(DateTime.Now,true));
		}

		/// <summary>
		/// Returns a file path to save diagnostics for the current hours worth of trace data
		/// </summary>
		/// <returns>string hour's worth log file path</returns>
		protected static string GetHourFilePath()
		{
			// The hourly name appends the two digit hour and "00" to the date stamp, so 9 AM gives
			// "...{date}0900.xml".
			return string.Format("{0}\\TRACE\\{1}_DEVTRACE_{2}{3}00.xml", Session.CurrentSession.ApplicationOutputFolder, Session.CurrentSession.ExecutingProcessName,DateTimeSupport.GenerateTimestamp(DateTime.Now,true), StringSupport.AddLeadingZero(DateTime.Now.Hour));
		}

		/// <summary>
		/// Write a log message to the diagnostic trace.
		/// </summary>
		/// <param name="message">message string</param>
		internal static void Trace_LogMessage(string message)
		{
			if(EnableTraceLogMessages==false) return;
			if(string.IsNullOrEmpty(message)) return;
			lock (_mutex)
			{
		        // Log messages carry no data and an empty stack trace, so no stackEntry elements
		        // are written for them.
		        _globalInstance.TraceMessage(DeveloperTraceType.LogMessage, message, null,"");
			}
		}

		/// <summary>
		/// Write an exception to the diagnostic trace.
		/// </summary>
		/// <param name="exception">exception object reference</param>
		internal static void Trace_Exception(SolnovanException exception)
		{
			if(EnableTraceExceptions==false) return;
			if(exception==null) return;
			lock (_mutex)
			{
				// Exceptions are traced only when they are SolnovanException instances, whose own
				// call stack is recorded in place of the current one.
				_globalInstance.TraceMessage(DeveloperTraceType.Exception, exception.Message, exception.ExceptionData, exception.CallStack);
			}
		}

		/// <summary>
		/// Initializing Instance Constructor
		/// </summary>
		private DeveloperTrace()
		{
		}

		/// <summary>
		/// Write a trace message.
		/// </summary>
		/// <param name="type">developer trace type enum</param>
		/// <param name="message">message parameter</param>
		/// <param name="data">exception data parameter</param>
		/// <param name="stackTrace">stack trace string</param>
		private void TraceMessage(DeveloperTraceType type, string message, object data, string stackTrace)
		{
			if(string.IsNullOrEmpty(message)) return;
			string exceptionData= "";
			try 
			{
				// A data object whose conversion to string throws still produces an entry, with a
				// fixed placeholder text.
				exceptionData= (data==null?string.Empty:Convert.ToString(data));
			} 
			catch
			{
				exceptionData = "Error converting to string";
			}
			string filePath = "";
			try 
			{
				filePath = GetCurrentFilePath();
			}
			catch
			{
				// Tracing must never throw into the caller, so a failure to build the path
				// silently drops the entry.
				return;
			}

			// create base document
			try
			{
				// A new file holds just the declaration and an empty traceDoc root, so the
				// backward seek below lands on its closing tag.
				if (!File.Exists(filePath)) XmlSupport.CreateEmptyXmlDocument(filePath, "traceDoc");
			}
			catch 
			{
				return;
			}
			
			FileStream fileStream = null;
			try
			{
				// FileShare.Read lets the error report open the file for reading while an entry is
				// being appended.
				fileStream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
				// Seeks back 13 bytes from the end, which spans the closing "</traceDoc>" (11
				// bytes) plus its trailing CRLF (2 bytes), so the new entry overwrites the closing
				// tag. This only holds while the file ends exactly that way.
				fileStream.Seek(-13, SeekOrigin.End);

				StreamWriter streamWriter = new StreamWriter(fileStream);
				streamWriter.Write(FileSupport.CRLF);

				XmlTextWriter xmlTextWriter = new XmlTextWriter(streamWriter);
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.Indentation=4;

				xmlTextWriter.WriteStartElement("traceEntry");
				// Unspecified mode writes local time with no offset, matching how
				// ReadDateTimeNodeAttribute parses it back.
				xmlTextWriter.WriteAttributeString("dateTime", XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Unspecified));
				// The trace type is stored as its integer value, so reordering the enum members
				// changes the meaning of older files.
				xmlTextWriter.WriteAttributeString("traceType",XmlConvert.ToString((int)type));
				xmlTextWriter.WriteStartElement("message");
				xmlTextWriter.WriteString(message);
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement("data");
				xmlTextWriter.WriteString(exceptionData);
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement("stackTrace");
				WriteStackTraceElements(stackTrace,xmlTextWriter);
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteEndElement();

				xmlTextWriter.Flush();
				// Re-writes the root closing tag that the seek overwrote, so the file stays
				// well-formed XML after each append.
				streamWriter.Write(string.Format("{0}{1}", FileSupport.CRLF, "</traceDoc>"));
				streamWriter.Flush();
				streamWriter.Close();
			}
			catch {
				// On failure the stream is closed and the entry is lost, and no exception leaves
				// this method.
				try {
					if (fileStream!=null) fileStream.Close();
				} catch { }
			}
		}


		/// <summary>
		/// Writes dehumanized stack trace format to xml
		/// </summary>
		/// <param name="stackTrace">string stack trace</param>
		/// <param name="xmlTextWriter">reference to xml text writer object to output trace to</param>
		private void WriteStackTraceElements(string stackTrace, XmlTextWriter xmlTextWriter )
		{
			if(string.IsNullOrEmpty(stackTrace)) return;
			if(xmlTextWriter==null) return;
			// Removes the leading indent the runtime puts before each frame.
			stackTrace = stackTrace.Replace("   at","at");
			int index = -1;
			// Each CRLF-separated frame becomes its own stackEntry element. The text after the
			// last CRLF becomes the final element, even when it is empty.
			while((index = stackTrace.IndexOf("\r\n"))>=0)
			{
				xmlTextWriter.WriteStartElement("stackEntry");
				xmlTextWriter.WriteString(stackTrace.Substring(0,index));
				xmlTextWriter.WriteEndElement();
				stackTrace = stackTrace.Remove(0,index+2);
			}
			xmlTextWriter.WriteStartElement("stackEntry");
			xmlTextWriter.WriteString(stackTrace);
			xmlTextWriter.WriteEndElement();
		}
	}
}
