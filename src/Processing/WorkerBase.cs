using System;
using System.Threading;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Processing
{
	/// <summary>
	/// Foundation class for a parent worker class running in parallel threads
	/// </summary>
	public abstract class WorkerBase
	{
		#region Variables

		// Thread management variables
		protected Thread _workerThread;

		/// <summary>
		/// Flag to stop the worker thread
		/// </summary>
		private bool _stopWorker = false;

		/// <summary>
		/// Lock object for the stop worker flag
		/// </summary>
		private object _mutex = new object();

		#endregion   // Variables

		#region Properties

		/// <summary>
		/// False both before the first start and after StopWorker, since StopWorker sets the thread
		/// to null.
		/// </summary>
		public bool IsThreadRunning
		{
			get
			{
				if( _workerThread == null )
					return false;

				// IsAlive goes false once DoWork returns, so this also reports a worker that
				// finished by itself.
				return _workerThread.IsAlive;
			}
		}

		/// <summary>
		/// Mutally-exclusive access to stopWorker flag
		/// </summary>
		/// <param name="status">Value to set flag to</param>
		protected void SetStopWorker( bool status )
		{
			// The lock keeps reads and writes of the stop flag between the worker and the
			// controlling thread in order.
			lock( _mutex )
			{
				_stopWorker = status;
			}
		}

		// Mutally-exclusive available of threads flag
		protected bool ShouldStopWorker
		{
			get
			{
				bool status = false;

				lock( _mutex )
				{
					status = _stopWorker;
				}

				return status;
			}
		}

		#endregion   // Properties

		#region Constructors

		// Default constructor (required to invoke assembly/interface creation)
		protected WorkerBase()
		{
			_workerThread = null;
		}

		#endregion   // Constructors

		#region Functions

		#region Functions

		/// <summary>
		/// Inheritable worker function
		/// </summary>
		/// <remarks>Place your worker functionality here in inheriting class</remarks>
		protected virtual void DoWork()
		{
			// Virtual function
			throw new SolnovanVirtualFunctionException( Environment.StackTrace );

		}//eom

		#endregion   // Functions

		#region Public functions

		/// <summary>
		/// Startup a worker thread
		/// </summary>
		/// <param name="startWait">Mandatory interval to wait to verify successful thread start</param>
		public virtual void StartWorker( int startWait )
		{
			//
			// Start the worker thread
			//
			try
			{
				// The flag is cleared before the new thread starts, so a stop request left from an
				// earlier run does not end the new one at once.
				SetStopWorker( false );
				// A running thread is not checked for; calling this twice loses the reference to
				// the first thread.
				_workerThread = new Thread( DoWork );
				_workerThread.Start();
			}
			catch( Exception e )
			{
				throw new SolnovanException( "Error starting worker thread", e, Environment.StackTrace);
			}

			//
			// Verify running state
			//
			if( startWait > 0 )
			{
				// A short DoWork can finish within startWait, and that is then reported as a
				// failed start.
				Thread.Sleep( startWait );	// Give thread a chance to start, if it's going to run in multiple time slices

				if( !IsThreadRunning )
					throw new SolnovanException( "Thread did not start in time", Environment.StackTrace);
			}
		}//eom

		/// <summary>
		/// Shutdown the worker thread
		/// </summary>
		/// <param name="waitPeriod">Maximum allowed interval to wait for the worker thread to stop; milliseconds. Wait forever if 0</param>
		public virtual void StopWorker( int waitPeriod)
		{
			// This function only has something to do if the thread is running
			if( _workerThread == null ) return;

			// Set stop worker flag
			SetStopWorker( true );

			// Wait for the thread to stop
			if( waitPeriod > 0 )
				_workerThread.Join( waitPeriod );
			else
				_workerThread.Join();

			// If it didn't stop, forcibly kill it
			if( _workerThread.IsAlive )
				_workerThread.Abort();

			// Null thread object to force the next thread start to create a new thread
			_workerThread = null;
		}//eom

		#endregion   // Public functions

		#endregion   // Functions
	}
}
