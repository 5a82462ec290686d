// Stands in for the third-party serial/TCP library's SerialConnection: it opens, reads and writes
// the port through Mono's native serial helpers, so a real device and a pseudo-terminal both work.
using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Sax.Communications
{
	/// <summary>
	/// A serial port, worked through the native helpers Mono's own SerialPort is built on
	/// (MonoPosixHelper). SerialPort itself is not used: its Open always sets DTR, which a
	/// pseudo-terminal refuses, and an indicator's stand-in is one.
	/// </summary>
	public class SerialConnection : IDisposable
	{
		[DllImport("MonoPosixHelper", SetLastError = true)]
		private static extern int open_serial(string portName);

		[DllImport("MonoPosixHelper", SetLastError = true)]
		private static extern bool set_attributes(int fd, int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handshake);

		[DllImport("MonoPosixHelper", SetLastError = true)]
		private static extern bool poll_serial(int fd, out int error, int timeout);

		[DllImport("MonoPosixHelper", SetLastError = true)]
		private static extern int read_serial(int fd, byte[] buffer, int offset, int count);

		[DllImport("MonoPosixHelper", SetLastError = true)]
		private static extern int write_serial(int fd, byte[] buffer, int offset, int count, int timeout);

		[DllImport("MonoPosixHelper", SetLastError = true)]
		private static extern int close_serial(int fd);

		[DllImport("libc")]
		private static extern IntPtr strerror(int errno);

		[DllImport("libc")]
		private static extern IntPtr ttyname(int fd);

		private const int EACCES = 13;

		private SerialOptions options = null;
		private int fd = -1;
		private int readTimeOut = 0;
		private byte[] buffer = new byte[512];
		private ReceiveBuffer received = new ReceiveBuffer();

		public SerialOptions Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		/// <summary>
		/// Milliseconds ReadUntil waits for more data before it gives up for that call.
		/// </summary>
		public int ReadTimeOut
		{
			get
			{
				return readTimeOut;
			}
			set
			{
				readTimeOut = value;
			}
		}

		public bool IsOpen
		{
			get
			{
				return fd != -1;
			}
		}

		/// <summary>
		/// Throws IOException when the port cannot be opened or set up; a port this user may not
		/// open gives the message "Access denied".
		/// </summary>
		public void Open()
		{
			fd = open_serial(DevicePath(options.PortName));
			if (fd == -1)
				throw LastError();

			if (!set_attributes(fd, options.BaudRate, options.Parity, options.DataBits, (StopBits)options.StopBits, Handshake.None)
				&& !IsPseudoTerminal())
			{
				IOException error = LastError();
				Close();
				throw error;
			}
		}

		public void Close()
		{
			if (fd != -1)
				close_serial(fd);
			fd = -1;
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Returns the text before the terminator and sets found, or max characters without one;
		/// otherwise "" once ReadTimeOut passes with nothing more, keeping a partial line for the
		/// next call. A port that fails is closed.
		/// </summary>
		public string ReadUntil(int max, string terminator, ref bool found)
		{
			return received.ReadUntil(max, terminator, out found, Receive);
		}

		public void Write(string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			if (write_serial(fd, bytes, 0, bytes.Length, -1) < 0)
				throw LastError();
		}

		private bool Receive()
		{
			int error;
			if (poll_serial(fd, out error, readTimeOut))
			{
				int count = read_serial(fd, buffer, 0, buffer.Length);
				if (count > 0)
				{
					received.Append(buffer, count);
					return true;
				}
			}
			else if (error != -1)
				return false;

			Close();
			return false;
		}

		/// <summary>
		/// A pseudo-terminal (an indicator's stand-in) holds no parity: Linux drops the bit, so
		/// setting it up again changes nothing and fails. Such a port is used as it is.
		/// </summary>
		private bool IsPseudoTerminal()
		{
			string name = Marshal.PtrToStringAnsi(ttyname(fd));
			return name != null && name.StartsWith("/dev/pts/");
		}

		/// <summary>
		/// Windows names serial ports COM1, COM2...; here COMn is the n-th serial device,
		/// /dev/ttyS(n-1). Any other name is the device's path (a pseudo-terminal's, say).
		/// </summary>
		private static string DevicePath(string portName)
		{
			Match com = Regex.Match(portName, "^COM([0-9]+)$", RegexOptions.IgnoreCase);
			if (!com.Success)
				return portName;

			return "/dev/ttyS" + (int.Parse(com.Groups[1].Value) - 1);
		}

		private static IOException LastError()
		{
			int errno = Marshal.GetLastWin32Error();
			if (errno == EACCES)
				return new IOException("Access denied");

			return new IOException(Marshal.PtrToStringAnsi(strerror(errno)));
		}
	}
}
