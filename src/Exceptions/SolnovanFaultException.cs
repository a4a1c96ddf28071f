using System;
using System.Runtime.Serialization;

namespace Talrilia.IxriTix.Exceptions
{
	/// <summary>
	/// Solnovan standard fault exception
	/// </summary>
	/// <remarks>
	/// The intent of this class is to provide a standard fault exception object for service operations
	/// to be accessed remotedly (across AppDomains)
	/// </remarks>
	[DataContract]
    public class SolnovanFaultException
    {
        // Variables
        protected string _reason;

        // Properties
        [DataMember]
        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }//eop

		// Constructors
        public SolnovanFaultException(string reason)
        {
            // The exception is thrown and caught right away only so its constructor runs and
            // records the stack trace; the exception itself is thrown away.
            try { throw new SolnovanException( "SolnovanFaultException", reason, Environment.StackTrace); }	// We need to throw a fake local exception in order for our stack track prop to update/execute
            catch {}

            _reason = reason;
        }//eom
    }//eoc
}//eons
