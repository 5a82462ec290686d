// Stands in for the EVTADOR library's SingleInstanceProvider. In place of a named mutex (which
// Mono keeps per process) it holds a lock on a file in the temp folder named after the key; the
// lock is seen by every other process and goes away with the process that holds it. Under Mono
// it is a POSIX record lock, which any handle of the same process on that file releases when
// closed, so one provider per key and process, as Main makes.
using System;
using System.IO;

namespace EVTADOR.Application
{
	public class SingleInstanceProvider : IDisposable
	{
		private FileStream lockFile;

		public SingleInstanceProvider(string key)
		{
			FileStream file = null;
			try
			{
				file = new FileStream(Path.Combine(Path.GetTempPath(), key + ".lock"),
					FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				file.Lock(0, 1);
				lockFile = file;
			}
			catch (IOException)
			{
				if (file != null)
					file.Close();
			}
		}

		public bool IsSingleInstance
		{
			get { return lockFile != null; }
		}

		public void Dispose()
		{
			if (lockFile != null)
			{
				lockFile.Close();
				lockFile = null;
			}
		}
	}
}
