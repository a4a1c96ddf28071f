using System;
using System.IO;
using Talrilia.CALLAREL_GeneralSupport;
using Talrilia.IxriTix.Diagnostics;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Logging
{
	/// <summary>
	/// Foundation text file logging class
	/// </summary>
	public class TextFileLog
	{
		#region Variables

		/// <summary>
		/// Global application logging instance
		/// </summary>
		/// <remarks>
		/// An application may only have one primary logger. There may be additional loggers instantiated, but they
		/// must be instantiated as normal instances and not marked as the global logger. This variable points to the
		/// primary application object for logging.
		/// </remarks>
		private static TextFileLog globalInstance = null; 

		/// <summary>
		/// Lock object for log file access
		/// </summary>
		private static object _mutex = new object();

		/// <summary>
		/// Stream writer for the log file
		/// </summary>
        protected StreamWriter _streamWriter = null;

		/// <summary>
		/// Log file path and name
		/// </summary>
		protected string _filePath	    = "";

		/// <summary>
		/// Maximum allowable log file size (kb) before it gets archived.
		/// </summary>
		protected int _maxLogFileSize   = 100; // 100 kilobytes

		#endregion   // Variables

		#region Properties

        public int MaximumLogFileSize
        {
            get { return _maxLogFileSize; }
            set
            {
                // Only the setter takes the lock; ArchiveLogFile reads the value without it.
                lock ( _mutex ) { _maxLogFileSize = value; }
            }
        }

		/// <summary>
		/// File path and name for the current log file
		/// </summary>
		public string FilePath
		{
			get { return _filePath; }
		}

		#endregion   // Properties

		#region Constructors

        public TextFileLog()
            : base() { }

        public TextFileLog( bool makeGlobalInstance )
            : base()
        {
            if( makeGlobalInstance )
                MakeGlobalApplicationLogger();
        }

		#endregion   // Constructors

        #region Definitions

        public void MakeGlobalApplicationLogger()
        {
            // The last instance to call this replaces any earlier global logger.
            globalInstance = this;
        }

        public static void LogTextMessage( string text )
        {
            lock( _mutex )
            {
                if( globalInstance == null )
                    return;

                // LogText locks _mutex again; this works because C# locks are re-entrant on the
                // same thread.
                globalInstance.LogText( text );
            }
        }

        #endregion

		#region Functions

		#region Log Operations

		public static string GetFilePath()
		{
			// Returns an empty string when no global logger has been set.
			if( globalInstance == null ) return "";
			return globalInstance.FilePath;
		}//eom

		/// <summary>
		/// Open and save a logging file
		/// </summary>
		/// <param name="filePath">File path and name to save to</param>
		/// <param name="logOperation">True to make a log file entry about starting logging</param>
		public bool StartLogging( string filePath, bool logOperation )
		{
			//
			// If the file is already open, there's nothing more to do
			//
			if( _streamWriter != null )
				return true;	// Already open

			//
			// If the new file path is blank or null, there is no new file to open
			//
			if( string.IsNullOrEmpty( filePath ) )
			{
                // If this is the global application logger, give it a default filePath
                if( globalInstance == this )
                    _filePath = string.Format( "{0}\\{1}.log", Session.CurrentSession.ApplicationOutputFolder, Session.CurrentSession.ExecutingProcessName );
                else
				    return false;
			}
			else
				_filePath = filePath;

			//
			// Open log file
			//
			lock( _mutex)
			{
				try
				{
					// The file is opened in append mode and others may read it while it is being
					// written.
					_streamWriter = new StreamWriter( new FileStream( _filePath, FileMode.Append, FileAccess.Write, FileShare.Read ) );
				    // Each line is flushed right away, so no log text is lost if the process
				    // exits.
				    _streamWriter.AutoFlush = true; // Always write a full block of data to the file as it arrives
				}
				catch
				{
					_streamWriter = null;
					return false;
				}
			}//eo lock

			//
			// log entry
			//
            if( logOperation )
			    LogText( "Logging session opened..." );

			return true;
		}//eom

		/// <summary>
		/// Close a logging file
		/// </summary>
		public void StopLogging( bool logOperation )
		{
			// Only perform if a file is already open
			if( _streamWriter == null )
				return;

			//
			// log entry
			//
            if( logOperation )
			    LogText( "Closing Logging session..." );

			//
			// Close the log file
			//
			lock( _mutex )
			{
				_streamWriter.Close();
			}//eo lock
			_streamWriter = null;

			//
			// Clear internal variables
			//
			_filePath = "";
		}//eom

		/// <summary>
		/// Log a text message to disk
		/// </summary>
		/// <param name="text">Text to log</param>
		public bool LogText( string text )
		{
			// Null or empty text counts as logged, and nothing is written.
			if( string.IsNullOrEmpty( text ) )
				return true;

            // Write to the global application log, if applicable
            if( globalInstance == this )
                DeveloperTrace.Trace_LogMessage(text);

			//
			// Archive log now, if needed
			//
			bool bArchived = true;
			// Archiving runs before every write, so the size limit is checked on each line.
			try { ArchiveLogFile(); }
			catch { bArchived = false; }
			if( !bArchived )
				return bArchived;	// We will not log to a file that we could not archive

			//
			// Log text
			//
			lock( _mutex )
			{
				// If logging never started, _streamWriter is null; the exception is caught and
				// false is returned.
				try { _streamWriter.WriteLine( string.Format( "[{0} | {1}] {2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString(), text ) ); }
				catch { return false; }
			}//eot

			return true;
		}//eom

		/// <summary>
		/// Checks and archives the current log file if appropriate
		/// </summary>
		protected void ArchiveLogFile()
		{
            FileInfo fileInfo = new FileInfo( _filePath );
			try
			{
				// Check the size of the current logging file
				if( fileInfo.Length <= _maxLogFileSize * 1000 )
					return;

				// The writer has to be closed before the file can be moved.
				StopLogging(false);
				lock( _mutex )
				{
					// Archive the current log file
					File.Move( fileInfo.FullName, FileSupport.CreateTimestampFilePath( fileInfo.FullName, false ) );
					// This Delete runs only after Move succeeded; if Move threw, the catch below
					// reopens the old file instead.
					File.Delete( fileInfo.FullName );	// In case the copy wasn't possible because the file was already there
				}

				// Start logging again
                StartLogging( fileInfo.FullName, false );
			}
			catch
			{
				// I don't want unsuccessful archiving to bubble up >>> it 
				// would generate tons of uneccessary processing
                if( _streamWriter == null )
                    StartLogging( fileInfo.FullName, false );	// If the log file is closed, we still want log logging available
				// Rollover failures are swallowed so a log write is never blocked; the log reopens
				// if it had been closed.
				return; // Error rolling over the log file
			}
		}//eom

		#endregion   // Log Operations

		#endregion   // Functions			
	}
}
