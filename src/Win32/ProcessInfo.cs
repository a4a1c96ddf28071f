using System;
using System.Diagnostics;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Win32
{
	/// <summary>
	/// Provides detailed information about a process executable file
	/// </summary>
	public class ProcessInfo
	{
		//
		// Non-object functions
		//
		#region Wrapper Functions

		/// <summary>
		/// Gets processes by their executable filename
		/// </summary>
		/// <param name="processName">Process (module) name to get</param>
		/// <returns>List of processes having the specified name</returns>
		public static Process[] GetProcessesByName( string processName, string machineName )
		{
			//
			// Assert validity
			//
			if( string.IsNullOrEmpty( processName ) )
			    throw new SolnovanInvalidParameterException( "processName", processName, Environment.StackTrace );

			if( string.IsNullOrEmpty( machineName ) )
				return Process.GetProcessesByName( processName );	// If the machine name is null, the local running processes will be returned

			//
			// Get the running process list
			//
			try { return Process.GetProcessesByName( processName, machineName ); }
			catch( Exception e ) { throw new SolnovanException( "Error getting running process list", e.Message, Environment.StackTrace ); }
		}//eom

		/// <summary>
		/// Returns true/false if a named process is running
		/// </summary>
		/// <param name="processName">Process name (usually the module name)</param>
		/// <returns>True/false if the process is running</returns>
		public static bool IsProcessRunning( string processName, string machineName )
		{
			//
			// Assert validity
			//
			if( string.IsNullOrEmpty( processName ) )
				throw new SolnovanInvalidParameterException( "processName", processName, Environment.StackTrace );

			//
			// Get the list of processes with this name from the OS
			//
			Process[] localProcesses = null;
			// The original exception is dropped in favour of the process name.
			try { localProcesses = GetProcessesByName( processName, machineName ); }
			catch { throw new SolnovanException( "Error loading process list", processName, Environment.StackTrace ); }

			//
			// Determine if process was found
			//
			foreach( Process process in localProcesses ) process.Dispose();
			return localProcesses.Length > 0;
		}//eom

		#endregion   // Wrapper Functions

		#region Object Definition

		protected readonly string _processName;
		public string ProcessName { get { return _processName; } }

		public ProcessInfo( string processName )
		{
			//
			// Assert validity
			//
			if( string.IsNullOrEmpty( processName ) )
				throw new SolnovanInvalidParameterException( "processName", processName, Environment.StackTrace );

			//
			// Assign process info
			//
			_processName = processName;
		}//eom

		/// <summary>
		/// Returns true/false if a process is currently running
		/// </summary>
		/// <param name="machineName">Name of computer machine to execute check for (blank for local machine)</param>
		/// <returns>True if the process is running</returns>
		public bool IsRunning( string machineName )
		{
			// An empty or null machine name checks the local machine.
			Process[] processes = GetProcesses( machineName );
			foreach( Process process in processes ) process.Dispose();
			return processes.Length > 0;
		}//eom

		/// <summary>
		/// Gets a list of running processes associated with the assigned process name
		/// </summary>
		/// <param name="machineName">Name of computer machine to execute check for (blank for local machine)</param>
		/// <returns>Array of running processes having this process name</returns>
		public Process[] GetProcesses( string machineName )
		{
			//
			// Some simple checks, if the machine name is null, the local running processes will be returned
			//
			if( string.IsNullOrEmpty( machineName ) )
				return Process.GetProcessesByName( _processName );

			//
			// Get the process list
			//
			try { return Process.GetProcessesByName( _processName, machineName ); }
			catch( Exception e ) { throw new SolnovanException( "Error getting running process list", e.Message, Environment.StackTrace ); }

		}//eom

		#endregion   // Object Definition
	}//eoc
}//eons
