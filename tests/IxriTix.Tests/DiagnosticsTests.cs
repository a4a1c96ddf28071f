/*
 * Checks the developer trace, the text log, the error report and the event log against the files
 * and entries they leave behind. Each test tags its output with a fresh GUID, because the trace
 * and log files are shared and entries from other tests must not satisfy its assertions. The trace
 * switches and the frequency are static, so tests that change them switch them off, or back to
 * daily, before returning.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Talrilia.CALLAREL_GeneralSupport;
using Talrilia.IxriTix.Diagnostics;
using Talrilia.IxriTix.Logging;
using Xunit;

namespace Talrilia.IxriTix.Tests
{
	public class DiagnosticsTests
	{
		[Fact]
		public void TraceTakesEntriesOnlyWhileEnabledAndStaysWellFormed()
		{
			string marker = Guid.NewGuid().ToString();
			TextFileLog log = new TextFileLog(true);
			log.StartLogging(null, false);
			DeveloperTrace.EnableTraceNotifications = true;
			DeveloperTrace.EnableTraceLogMessages = true;
			DeveloperTrace.TraceNotification("note on " + marker, "payload");
			TextFileLog.LogTextMessage("log on " + marker);
			DeveloperTrace.EnableTraceNotifications = false;
			DeveloperTrace.EnableTraceLogMessages = false;
			DeveloperTrace.TraceNotification("note off " + marker, null);
			TextFileLog.LogTextMessage("log off " + marker);
			log.StopLogging(false);

			XmlDocument trace = new XmlDocument();
			// XmlDocument.Load fails unless the trace file is still well-formed XML after the
			// writes above.
			trace.Load(DeveloperTrace.GetCurrentFilePath());
			// Each entry becomes "traceType:message"; notifications are expected as type 0 and log
			// messages as type 1.
			string[] entries = trace.DocumentElement.ChildNodes.Cast<XmlNode>()
				.Select(entry => entry.Attributes["traceType"].Value + ":" + entry["message"].InnerText).ToArray();
			Assert.Contains("0:note on " + marker, entries);
			Assert.Contains("1:log on " + marker, entries);
			// Nothing written while the switches were off may appear.
			Assert.DoesNotContain(entries, entry => entry.Contains(" off " + marker));
		}

		[Fact]
		public void TraceFileNamesFollowFrequency()
		{
			string prefix = string.Format("\\TRACE\\{0}_DEVTRACE_", Session.CurrentSession.ExecutingProcessName);
			// Daily frequency names the file after the date; hourly adds the hour and then "00",
			// so a file written at 14:37 ends in 1400.xml.
			Assert.EndsWith(prefix + DateTime.Now.ToString("yyyyMMdd") + ".xml", DeveloperTrace.GetCurrentFilePath());
			DeveloperTrace.TraceLogFrequency = TraceLogFrequency.Hourly;
			try { Assert.EndsWith(prefix + DateTime.Now.ToString("yyyyMMddHH") + "00.xml", DeveloperTrace.GetCurrentFilePath()); }
			finally { DeveloperTrace.TraceLogFrequency = TraceLogFrequency.Daily; }
		}

		[Fact]
		public void GlobalLogWritesProcessNamedFileInOutputFolder()
		{
			string marker = Guid.NewGuid().ToString();
			TextFileLog log = new TextFileLog(true);
			Assert.True(log.StartLogging(null, false));
			TextFileLog.LogTextMessage("line " + marker);
			log.StopLogging(false);

			// A null path puts the global log in the application output folder, named after the
			// process with a .log extension.
			string filePath = Path.Combine(Session.CurrentSession.ApplicationOutputFolder, Session.CurrentSession.ExecutingProcessName + ".log");
			Assert.Contains("] line " + marker, File.ReadAllText(filePath));
			// LogText on a log that was never started returns false instead of throwing.
			Assert.False(new TextFileLog().LogText("never started"));
		}

		[Fact]
		public void FullLogIsArchivedAndLoggingGoesOn()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			string filePath = Path.Combine(folder, "app.log");
			TextFileLog log = new TextFileLog();
			log.StartLogging(filePath, false);
			log.LogText("first");
			// A maximum size of zero makes the next write find the file full. The file is then
			// archived under a timestamped name, and a fresh file takes "second".
			log.MaximumLogFileSize = 0;
			Assert.True(log.LogText("second"));
			log.StopLogging(false);

			string archive = Directory.GetFiles(folder).Single(file => file != filePath);
			// The archive name is the original name, an underscore and a 14-digit timestamp.
			Assert.Matches(@"app_\d{14}\.log$", archive);
			Assert.Contains("] first", File.ReadAllText(archive));
			string current = File.ReadAllText(filePath);
			Assert.DoesNotContain("] first", current);
			Assert.Contains("] second", current);
		}

		[Fact]
		public void ErrorReportGathersItsPartsAndFlagsHideThem()
		{
			string marker = Guid.NewGuid().ToString();
			TextFileLog log = new TextFileLog(true);
			log.StartLogging(null, false);
			TextFileLog.LogTextMessage("report " + marker);
			DeveloperTrace.EnableTraceNotifications = true;
			DeveloperTrace.TraceNotification("report note " + marker, null);
			DeveloperTrace.EnableTraceNotifications = false;
			ErrorReport report;
			// The report is built while the log is still running, and finally stops the log even
			// if construction throws.
			try { report = new ErrorReport(); }
			finally { log.StopLogging(false); }

			Assert.Equal(Environment.OSVersion.Platform, report.SessionEnvironment.OperatingSystemInfo.Platform);
			// The screen capture is expected to cover the whole virtual screen.
			Assert.Equal(SystemInformation.VirtualScreen.Size, report.ScreenCapture.Size);
			Assert.Contains("report note " + marker, report.DeveloperTraceDocument.DocumentElement.InnerText);
			Assert.Contains(report.LogFileData.GetAsStringArray(), line => line.EndsWith("] report " + marker));

			// Turning off each flag makes its matching property read null, even though the data
			// had already been gathered.
			report.AllowSessionEnvironmentData = false;
			report.AllowScreenCapture = false;
			report.IncludeDeveloperTraceData = false;
			report.IncludeLogFileData = false;
			Assert.Null(report.SessionEnvironment);
			Assert.Null(report.ScreenCapture);
			Assert.Null(report.DeveloperTraceDocument);
			Assert.Null(report.LogFileData);
		}

		[Fact]
		public void ApplicationErrorReachesEventLogUnderProcessName()
		{
			string marker = Guid.NewGuid().ToString();
			// The variable keeps the event log in a new temporary folder, so the last Application
			// entry is the one written here.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			WindowsEventLog.LogEntryApplicationError("failure " + marker);

			EventLogEntry entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Last();
			// The entry's source is expected to be the running process name, and its type Error.
			Assert.Equal(Session.CurrentSession.ExecutingProcessName, entry.Source);
			Assert.Equal("failure " + marker, entry.Message);
			Assert.Equal(EventLogEntryType.Error, entry.EntryType);
		}
	}
}
