// Stand-in for Talrilia.CALLAREL_GeneralSupport.FileSupport, a library that cannot be had:
// only the members that IxriTix calls.
using System;
using System.IO;

namespace Talrilia.CALLAREL_GeneralSupport
{
	public class FileSupport
	{
		/// <summary> Carriage return and line feed </summary>
		public const string CRLF = "\r\n";

		/// <summary>
		/// The same path with a time stamp added to the file name: "folder/name_yyyyMMddHHmmss.ext"
		/// </summary>
		public static string CreateTimestampFilePath(string filePath, bool dateOnly)
		{
			string fileName = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(filePath), DateTimeSupport.GenerateTimestamp(DateTime.Now, dateOnly), Path.GetExtension(filePath));
			return Path.Combine(Path.GetDirectoryName(filePath), fileName);
		}
	}
}
