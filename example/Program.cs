/*
 * Runs the library end to end from a console. It switches on all three developer-trace categories
 * first, so the log message, the notification and any library exception raised later reach the
 * trace. It then starts the global text log and saves a three-item named string collection to an
 * XML file and loads it back. Next it encrypts a string and decrypts it again. Finally it prints
 * where the log and trace files went and stops the log.
 */
using System;
using Talrilia.IxriTix.CustomCollections;
using Talrilia.IxriTix.Diagnostics;
using Talrilia.IxriTix.Logging;
using Talrilia.IxriTix.Security.Encryption;
using Talrilia.IxriTix.Serialize;

namespace Talrilia.IxriTix.Example
{
	/// <summary>
	/// Uses the library as a caller would: a global log with the developer trace on, a named
	/// collection saved to XML and loaded back, and a string through SoftEncryption.
	/// </summary>
	class Program
	{
		static void Main()
		{
			DeveloperTrace.EnableTraceNotifications = true;
			DeveloperTrace.EnableTraceLogMessages = true;
			DeveloperTrace.EnableTraceExceptions = true;

			TextFileLog log = new TextFileLog(true);
			log.StartLogging(null, true);
			TextFileLog.LogTextMessage("Example started");
			DeveloperTrace.TraceNotification("Saving a named collection", null);

			NamedItemCollection cities = new NamedItemCollection(typeof(string), true);
			cities.Add("Lisbon", "first");
			cities.Add("Oslo", "second");
			cities.Add("Quito", "third");
			string filePath = XmlSerialize.Save(cities, "cities");
			// Load returns object, so the result is cast to ItemCollection before its Count and
			// text are printed.
			ItemCollection loaded = (ItemCollection)XmlSerialize.Load(filePath);
			Console.WriteLine("Saved {0} to {1}, loaded back {2} items: {3}", cities, filePath, loaded.Count, loaded);

			SoftEncryptionValue secret = SoftEncryption.Encrypt("A quiet secret");
			Console.WriteLine("Encrypted with seed index {0} to {1} characters, decrypted to \"{2}\"", secret.SeedIndex, secret.EncryptedString.Length, SoftEncryption.Decrypt(secret));

			TextFileLog.LogTextMessage("Example finished");
			Console.WriteLine("Log: {0}", TextFileLog.GetFilePath());
			Console.WriteLine("Developer trace: {0}", DeveloperTrace.GetCurrentFilePath());
			// The log is stopped only after the closing message is written and its path printed,
			// so both happen while logging is active.
			log.StopLogging(true);
		}
	}
}
