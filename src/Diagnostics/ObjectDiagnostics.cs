using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Talrilia.IxriTix.Serialize;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Diagnostics
{
	/// <summary>
	/// Class that defines object truth and validity support functionality
	/// </summary>
	public abstract class ObjectDiagnostics
	{
		/// <summary>
		/// Initializing constructor
		/// </summary>
		protected ObjectDiagnostics()
		{
		}
	}
	/// <summary>
	/// Collects the data for an error report when constructed. Each Include/Allow flag only hides
	/// its part from the getters, because everything is still gathered.
	/// </summary>
	public class ErrorReport
	{
		// Member Fields
		/// <summary> exception object property variable</summary>
		protected Exception _exception;
		/// <summary> session environment object property variable</summary>
		protected SessionEnvironment _sessionEnvironment;
		/// <summary> screen capture of desktop </summary>
		protected System.Drawing.Image _screenCapture;
		/// <summary> developer trace document property variable</summary>
		protected XmlDocument _developerTraceDocument;
		/// <summary> log file properties property variable</summary>
		protected Talrilia.IxriTix.CustomCollections.StringCollection _logFileData;
		/// <summary> error details property variable</summary>
		protected string _errorDetails = string.Empty;
		/// <summary> additional info details property variable</summary>
		protected string _additionalInformation = string.Empty;
		/// <summary> allow session environment data flag variable</summary>
		protected bool _allowSessionEnvironmentData = true;
		protected bool _allowScreenCapture = true;
		protected bool _includeDeveloperTraceData = true;
		protected bool _includeLogFileData = true;

		public string ErrorDetails 
		{
			get { return _errorDetails;}
			set { _errorDetails = value; }
		}

		public string AdditionalInformation
		{
			get { return _additionalInformation; }
			set { _additionalInformation = value; }
		}

		/// <summary>
		/// Gets/Sets the Exception Property
		/// </summary>
		public System.Exception Exception
		{
			get { return _exception; }
			set { _exception = value; }
		}

		/// <summary>
		/// Read Only Access to Session Environment Property
		/// </summary>
		public SessionEnvironment SessionEnvironment
		{
			// Returns null when the flag is off, even though the environment was gathered during
			// construction.
			get { if (!_allowSessionEnvironmentData) return null; else return _sessionEnvironment; }
		}

		/// <summary>
		/// Read Only Access to Screen Capture Property
		/// </summary>
		public Image ScreenCapture
		{
			get { if(!_allowScreenCapture) return null; else return _screenCapture; }
		}

		/// <summary>
		/// Read Only Access to Developer Trace Document Property
		/// </summary>
		public XmlDocument DeveloperTraceDocument
		{
			get { if(!_includeDeveloperTraceData) return null; else return _developerTraceDocument; }
		}

		/// <summary>
		/// Read Only Access to Log File Data Property
		/// </summary>
		public Talrilia.IxriTix.CustomCollections.StringCollection LogFileData
		{
			get { if(!_includeLogFileData) return null; else return _logFileData; }
		}

		/// <summary>
		/// Gets/Sets whether or not to generate session environment data 
		/// </summary>
		public bool AllowSessionEnvironmentData
		{
			get { return _allowSessionEnvironmentData; }
			set { _allowSessionEnvironmentData = value; }
		}

		/// <summary>
		/// Gets/Sets whether or not to capture the current screen
		/// </summary>
		public bool AllowScreenCapture
		{
			get { return _allowScreenCapture; }
			set { _allowScreenCapture = value; }
		}

		/// <summary>
		/// Gets/Sets whether or not to include Developer Trace data in the error report 
		/// </summary>
		public bool IncludeDeveloperTraceData
		{
			get { return _includeDeveloperTraceData; }
			set { _includeDeveloperTraceData = value; }
		}

		/// <summary>
		/// Gets/Sets whether or not to include log file data in the error report 
		/// </summary>
		public bool IncludeLogFileData
		{
			get { return _includeLogFileData; }
			set { _includeLogFileData = value; }
		}

		/// <summary>
		/// The constructor gathers everything at once, so it throws SolnovanException whenever any
		/// gathering step fails.
		/// </summary>
		public ErrorReport()
		{
			Generate();
		}

		/// <summary>
		/// Gathers the session environment, screen capture, developer trace document and log file data
		/// </summary>
		public void Generate()
		{
			// Steps run in order and the first failure aborts the rest. Its SolnovanException
			// replaces the original exception.
			try
			{
				// Gather System environment 
				UpdateSessionEnvironment();
			} 
			catch
			{
				throw new SolnovanException("Error updating system environment properties", System.Environment.StackTrace);
			}

			try
			{ 
				// Take a screen snap shot
				UpdateScreenCapture();
			}
			catch
			{
				throw new SolnovanException("Error updating screen capture", System.Environment.StackTrace);
			}

			try
			{
				// gather the developer document
				UpdateDeveloperTraceDocument();
			}
			catch
			{
				throw new SolnovanException("Error reloading developer trace document", System.Environment.StackTrace);
			}

			try
			{
				// gather the log file contents
				UpdateLogFileData();
			} 
			catch
			{
				throw new SolnovanException("Error reloading log file data", System.Environment.StackTrace);
			}
		}

		/// <summary>
		/// Calls the updating of the system environment properties 
		/// </summary>
		protected void UpdateSessionEnvironment()
		{
			// Create and initialize the System Information object
			_sessionEnvironment = new SessionEnvironment();
			_sessionEnvironment.Update();
		}

		/// <summary>
		/// Evaluates the screen capture property 
		/// </summary>
		protected void UpdateScreenCapture ()
		{
			// The desktop is captured on every Generate call regardless of AllowScreenCapture.
			_screenCapture=SessionEnvironment.CaptureDesktopImage();
		}

		/// <summary>
		/// Evaluates and loads the developer trace document property
		/// </summary>
		protected void UpdateDeveloperTraceDocument()
		{
			string fileName = DeveloperTrace.GetCurrentFilePath();
			// An empty path or a missing file leaves the previous document value unchanged instead
			// of clearing it.
			if(fileName.Length==0) return;
			FileInfo fi = new FileInfo(fileName);
			if(fi.Exists==false) return;
			try
			{
				// Passing false makes a missing file throw instead of creating a file with a
				// different root element.
				_developerTraceDocument = XmlSupport.OpenXmlDocument(fileName, false);
			}
			catch 
			{
				throw new SolnovanException("Error reading developer trace document", System.Environment.StackTrace);
			}
		}

		/// <summary>
		/// Updates the log file data property
		/// </summary>
		protected void UpdateLogFileData()
		{
			// As with the trace document, a missing log file leaves the previous data in place.
			string filePath = Logging.TextFileLog.GetFilePath();
			if(filePath.Length==0) return;
			FileInfo fi = new FileInfo(filePath);
			if(fi.Exists==false) return;

			_logFileData = new Talrilia.IxriTix.CustomCollections.StringCollection(false);

			StreamReader reader = null;
			try
			{
				// FileShare.ReadWrite allows reading while the logger still has the file open for
				// writing.
				FileStream fileStream = new FileStream(filePath,FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				reader = new StreamReader(fileStream);
				string lineBuffer = null;
				while((lineBuffer=reader.ReadLine())!=null)
				{
					_logFileData.Add(lineBuffer);
				}
			}
			catch 
			{
				throw new SolnovanException("Error reading log file contents", System.Environment.StackTrace);
			}
			finally
			{
				// Closing the reader also closes the underlying file stream.
				if(reader!=null) reader.Close();
			}
		}
	}
}
