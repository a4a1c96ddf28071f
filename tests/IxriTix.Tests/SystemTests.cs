/*
 * Checks the file helpers in a temporary nested folder, a worker thread's start and stop, unique
 * random values in a range, the reversible string encryption, process lookup by name, and sending
 * a window message to a process by name. LoopWorker is the smallest possible worker: it polls the
 * stop flag every 10 milliseconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Talrilia.CALLAREL_GeneralSupport;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.IO;
using Talrilia.IxriTix.Processing;
using Talrilia.IxriTix.Security.Encryption;
using Talrilia.IxriTix.Win32;
using Xunit;

namespace Talrilia.IxriTix.Tests
{
	public class LoopWorker : WorkerBase
	{
		protected override void DoWork()
		{
			// Without this check of ShouldStopWorker, StopWorker could not end the loop.
			while (!ShouldStopWorker)
				Thread.Sleep(10);
		}
	}

	public class SystemTests
	{
		[Fact]
		public void DriveCreatesAppendsReadsRenamesAndDeletes()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "nested");
			string filePath = Path.Combine(folder, "data.txt");
			// ForceCreateFile creates the missing folders as well as the file.
			Drive.ForceCreateFile(filePath);
			Assert.True(File.Exists(filePath));
			Assert.True(Drive.DataDump(filePath, "first", false));
			Assert.True(Drive.DataDump(filePath, "second", false));
			// Each DataDump call appends one line, ended by the system newline.
			Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, Drive.ReadTextFileContent(filePath));

			File.WriteAllText(Path.Combine(folder, "taken.txt"), "");
			// Renaming to a name already used in the folder throws and leaves the source where it
			// was.
			Assert.Throws<SolnovanException>(() => Drive.RenameFile(filePath, "taken.txt"));
			Drive.RenameFile(filePath, "renamed.txt");
			string renamed = Path.Combine(folder, "renamed.txt");
			Assert.False(File.Exists(filePath));
			Assert.True(File.Exists(renamed));
			Drive.DeleteFile(renamed);
			Assert.False(File.Exists(renamed));

			string unreachable = Path.Combine(folder, "missing", "data.txt");
			// When the folder does not exist, the last argument chooses between returning false
			// and throwing.
			Assert.False(Drive.DataDump(unreachable, "data", true));
			Assert.Throws<SolnovanException>(() => Drive.DataDump(unreachable, "data", false));

			string bareName = Guid.NewGuid() + ".txt";
			// A bare file name is created relative to the working folder.
			Drive.ForceCreateFile(bareName);
			Assert.True(File.Exists(bareName));
			File.Delete(bareName);
		}

		[Fact]
		public void WorkerRunsUntilStopped()
		{
			LoopWorker worker = new LoopWorker();
			worker.StartWorker(50);
			Assert.True(worker.IsThreadRunning);
			worker.StopWorker(1000);
			Assert.False(worker.IsThreadRunning);
		}

		[Fact]
		public void UniqueRandomValuesStayInBoundsUntilUsedUp()
		{
			Randomization randomization = new Randomization(3);
			// The upper bound is exclusive: 10 to 15 yields five values, 10 through 14.
			randomization.Initialize(10, 15);
			int[] values = Enumerable.Range(0, 5).Select(i => randomization.Next(true)).ToArray();
			Assert.Equal(new[] { 10, 11, 12, 13, 14 }, values.OrderBy(v => v));
			// Asking for a sixth unique value after all five are used throws.
			Assert.Throws<SolnovanException>(() => randomization.Next(true));

			Randomization first = new Randomization(7), second = new Randomization(7);
			// Two instances built with the same argument produce the same non-unique sequence.
			Assert.Equal(Enumerable.Range(0, 10).Select(i => first.Next(false)), Enumerable.Range(0, 10).Select(i => second.Next(false)));
		}

		[Fact]
		public void SoftEncryptionRoundTripAndRefusals()
		{
			string sentence = "The quick brown fox jumps over the lazy dog.";
			SoftEncryptionValue encrypted = SoftEncryption.Encrypt(sentence);
			Assert.NotEqual(sentence, encrypted.EncryptedString);
			Assert.Equal(sentence, SoftEncryption.Decrypt(encrypted));

			Assert.Throws<SolnovanInvalidParameterException>(() => SoftEncryption.Encrypt(""));
			// A character above the single-byte range is refused.
			Assert.Throws<SolnovanException>(() => SoftEncryption.Encrypt("\u0101"));
			encrypted.SeedIndex = 128;
			// A seed index of 128 is refused when decrypting.
			Assert.Throws<SolnovanException>(() => SoftEncryption.Decrypt(encrypted));
		}

		[Fact]
		public void RunningProcessIsFoundByName()
		{
			string processName = Session.CurrentSession.ExecutingProcessName;
			Assert.True(ProcessInfo.IsProcessRunning(processName, null));
			Assert.True(new ApplicationInfo(processName).IsRunning(null));
			Assert.False(new ProcessInfo("no-such-process-" + Guid.NewGuid()).IsRunning(""));
			// An empty application name is refused at construction.
			Assert.Throws<SolnovanInvalidParameterException>(() => new ApplicationInfo(""));
		}

		[Fact]
		public void SendMessageReachesRunningProcessOnly()
		{
			// Sending to the running process must not throw, while an unknown process name must.
			Win32.Win32.SendMessage(Session.CurrentSession.ExecutingProcessName, 0x0010, 0, 0);
			Assert.Throws<SolnovanException>(() => Win32.Win32.SendMessage("no-such-process-" + Guid.NewGuid(), 0x0010, 0, 0));
		}
	}
}
