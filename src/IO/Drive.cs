/*
 * Static helpers for common file work: renaming a file within its folder, deleting, reading a
 * whole text file, appending a line of text, and making sure a file and its folder exist. Each
 * helper validates its path arguments first. Problems are reported as
 * SolnovanInvalidParameterException or SolnovanException, with the caught error attached as the
 * inner exception where there is one. DataDump alone can instead report failure by returning
 * false.
 */
using System;
using System.IO;

using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.IO
{
	/// <summary>
	/// Summary description for Drive.
	/// </summary>
	public class Drive
	{
		#region Methods
		
		public static void RenameFile(
			string filePath, 
			string newFileName)
		{

			if (string.IsNullOrEmpty(filePath))
			{
				throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace);
			}
			if (string.IsNullOrEmpty(newFileName))
			{
				throw new SolnovanInvalidParameterException("newFileName", newFileName, Environment.StackTrace);
			}

			FileInfo fi = new FileInfo(filePath);
			
			if (!fi.Exists) 
			{
				throw new SolnovanException ("Source file does not exist", filePath, Environment.StackTrace);
			}
            
			// newFileName is only a name, joined to the source file's folder with a backslash, so
			// the file stays in place: C:\data\a.txt with "b.txt" becomes C:\data\b.txt. The
			// existence check that follows means MoveTo is never asked to replace a file.
			newFileName = string.Format("{0}\\{1}", fi.DirectoryName, newFileName);

			if (File.Exists (newFileName)) 
			{
				throw new SolnovanException ("Destination file already exists", newFileName, Environment.StackTrace);
			}

			try 
			{
				fi.MoveTo (newFileName);
			}
			catch (Exception e) 
			{
				throw new SolnovanException("Error performing file move", e);
			}
		}

		public static void DeleteFile(string filePath)
		{
			if(string.IsNullOrEmpty(filePath))
			{
				throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace);
			}
			
			FileInfo fi = new FileInfo(filePath);

			// A missing file is not an error and the call just returns, so deleting the same path
			// twice is harmless.
			if(!fi.Exists)
			{
				return;
			}

			try 
			{
				fi.Delete();
			}
			catch (Exception e) 
			{
				throw new SolnovanException("Error deleting file", filePath, e);
			}
		}

		public static string ReadTextFileContent(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace);
			}

			if(!File.Exists(filePath))
			{
				throw new SolnovanException("File does not exist", filePath, Environment.StackTrace);
			}

			string sResultText = string.Empty;
			string sReadLine;
			
			try
			{
				using (StreamReader objStreamReader = new StreamReader(filePath))
				{
					// ReadLine strips each line ending, and the loop adds Environment.NewLine
					// after every line, including the last. A file holding "a", a line break and
					// "b" with no final break comes back as "a" + NewLine + "b" + NewLine. An
					// empty file gives an empty string.
					while ((sReadLine = objStreamReader.ReadLine()) != null)
					{
						sResultText += sReadLine;
						sResultText += Environment.NewLine;
					}
				}
			}
			catch(Exception e)
			{
				throw new SolnovanException("Error reading from file", filePath, e);
			}

			return sResultText;
		}

		/// <summary>
		/// With muteExceptions true, every failure, including invalid arguments, returns false
		/// instead of throwing. A return of true means the line was written and the file closed.
		/// </summary>
		public static bool DataDump(string filePath, string data, bool muteExceptions)
		{
			if(string.IsNullOrEmpty(filePath))
			{
				if(!muteExceptions)
				{
					throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace);
				}
				return false;
			}
			if(string.IsNullOrEmpty(data))
			{
				if(!muteExceptions)
				{
					throw new SolnovanInvalidParameterException("data", data, Environment.StackTrace);
				}
				return false;
			}
			
			StreamWriter objStreamWriter = null;

			try
			{
				// Check if the path exists, and if not create the file
				if(!File.Exists(filePath))
				{
					// A new file is created when absent. Otherwise the StreamWriter opens in
					// append mode, so each call adds data plus a line break to the end.
					objStreamWriter = File.CreateText(filePath);
				}
				else
				{
					// Open the text file
					objStreamWriter = new StreamWriter(filePath, true);
				}

				// Write data to the file
				objStreamWriter.WriteLine(data);
				
				// Close the file
				objStreamWriter.Close();
			}
			catch(Exception e)
			{
				// Release the file; a close that fails again on the unwritten data is passed over
				try { if(objStreamWriter != null) objStreamWriter.Close(); } catch { }
				if(!muteExceptions)
				{
					throw new SolnovanException("Error writing data to file", e);
				}
				return false;
			}

			return true;
		}

		public static void ForceCreateFile(string filePath)
		{
			if(string.IsNullOrEmpty(filePath))
			{
				throw new SolnovanInvalidParameterException("filePath", filePath, Environment.StackTrace);
			}
	
			string dirPath = Path.GetDirectoryName(filePath);
			// A bare file name has an empty directory part, so no folder is created and the file
			// goes in the current directory.
			if(!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
			{
				try
				{
					Directory.CreateDirectory(dirPath);
				}
				catch(Exception e)
				{
					throw new SolnovanException("Error creating directory", e);
				}
			}
			if(!File.Exists(filePath))
			{
				try
				{
					// File.Create returns an open stream, and closing it at once leaves an empty
					// file without holding a handle. An existing file is left untouched.
					File.Create(filePath).Close();
				}
				catch(Exception e)
				{
					throw new SolnovanException("Error creating file", e);
				}
			}
		}
		#endregion
	}
}
