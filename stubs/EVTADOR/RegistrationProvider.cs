// Stands in for the EVTADOR library's licence check, and always refuses: no copy is ever
// registered, the machine key it shows is computed from this machine, and there is no
// application key: CalculateApplicationKey returns null, which no text box holds, so no typed
// key matches, and RegisterApplication fails.
using System;
using System.Security.Cryptography;
using System.Text;

namespace EVTADOR.Application
{
	public class RegistrationProvider : IDisposable
	{
		private string licenseFile;
		private string prefix;

		public RegistrationProvider(string licenseFile, string prefix)
		{
			this.licenseFile = licenseFile;
			this.prefix = prefix;
		}

		public bool IsRegistered
		{
			get { return false; }
		}

		public string RegistrationKey
		{
			get { return string.Empty; }
		}

		// The prefix, then four groups of four hex digits of a hash of the machine's name.
		public string CalculateHardDriveKey()
		{
			byte[] hash;
			using (SHA1 sha = SHA1.Create())
				hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant()));
			string hex = BitConverter.ToString(hash).Replace("-", "");
			return prefix + hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
		}

		public string CalculateApplicationKey()
		{
			return null;
		}

		public void RegisterApplication()
		{
			throw new ApplicationException("No licence written",
				new NotSupportedException("This copy cannot be registered; no licence is written to " + licenseFile + "."));
		}

		public void Dispose()
		{
		}
	}
}
