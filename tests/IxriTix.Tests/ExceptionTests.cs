/*
 * Checks that constructing a library exception writes it to the developer trace only while
 * exception tracing is on, and that a fault exception keeps its reason and traces it. The assembly
 * attribute turns off parallel test runs, because all test classes share the static trace switches
 * and the same log and trace files.
 */
using System;
using System.IO;
using Talrilia.IxriTix.Diagnostics;
using Talrilia.IxriTix.Exceptions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talrilia.IxriTix.Tests
{
	public class ExceptionTests
	{
		[Fact]
		public void SolnovanExceptionLandsInTraceOnlyWhileEnabled()
		{
			string marker = Guid.NewGuid().ToString();
			DeveloperTrace.EnableTraceExceptions = true;
			try { new SolnovanException("traced " + marker, "data " + marker, Environment.StackTrace); }
			finally { DeveloperTrace.EnableTraceExceptions = false; }
			// Construction alone writes the trace entry; none of these exceptions is thrown.
			new SolnovanException("untraced " + marker, "data", Environment.StackTrace);

			string trace = File.ReadAllText(DeveloperTrace.GetCurrentFilePath());
			Assert.Contains("traced " + marker, trace);
			Assert.Contains("data " + marker, trace);
			Assert.DoesNotContain("untraced " + marker, trace);
		}

		[Fact]
		public void SolnovanFaultExceptionKeepsAndTracesItsReason()
		{
			string reason = "fault " + Guid.NewGuid();
			DeveloperTrace.EnableTraceExceptions = true;
			try { Assert.Equal(reason, new SolnovanFaultException(reason).Reason); }
			finally { DeveloperTrace.EnableTraceExceptions = false; }
			// The reason is expected in the data element of the traced entry.
			Assert.Contains("<data>" + reason + "</data>", File.ReadAllText(DeveloperTrace.GetCurrentFilePath()));
		}
	}
}
