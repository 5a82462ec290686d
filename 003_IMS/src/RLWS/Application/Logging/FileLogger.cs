using System;
using System.Globalization;
using System.IO;

namespace RLWS.Application.Logging
{
	/// <summary>
	/// Appends time-stamped lines to a log file, opened by name for each group of entries.
	/// </summary>
	public class FileLogger
	{
		private StreamWriter writer = null;

		public void Open(string fileName)
		{
			writer = new StreamWriter(fileName, true);
		}

		public void Log(string text)
		{
			writer.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " " + text);
		}

		public void Close()
		{
			writer.Close();
			writer = null;
		}
	}
}
