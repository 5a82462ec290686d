// Stands in for the third-party serial/TCP library's TcpClientConnection: a plain TCP client
// socket.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Sax.Communications
{
	/// <summary>
	/// A TCP connection to an indicator, over System.Net.Sockets.
	/// </summary>
	public class TcpClientConnection
	{
		/// <summary>
		/// Microseconds ReadUntil waits for more data before it gives up for that call, so a
		/// caller polling several connections gets control back.
		/// </summary>
		private const int ReadWait = 25000;

		private string ipAddress = String.Empty;
		private int port = 0;
		private Socket socket = null;
		private byte[] buffer = new byte[512];
		private ReceiveBuffer received = new ReceiveBuffer();

		public void SetIPAddress(string address)
		{
			ipAddress = address;
		}

		public string GetIPAddress()
		{
			return ipAddress;
		}

		public void SetPort(int number)
		{
			port = number;
		}

		public int GetPort()
		{
			return port;
		}

		public bool IsOpen
		{
			get
			{
				return socket != null;
			}
		}

		/// <summary>
		/// Throws SocketException when the address does not answer or refuses.
		/// </summary>
		public void Connect()
		{
			Socket connecting = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				connecting.Connect(ipAddress, port);
			}
			catch (Exception)
			{
				connecting.Close();
				throw;
			}
			socket = connecting;
		}

		public void Close()
		{
			if (socket != null)
				socket.Close();
			socket = null;
		}

		/// <summary>
		/// Returns the text before the terminator and sets found, or max characters without one;
		/// otherwise "" when nothing more arrives for a while, keeping a partial line for the
		/// next call. A connection the other end closes, or that fails, is closed.
		/// </summary>
		public string ReadUntil(int max, string terminator, out bool found)
		{
			return received.ReadUntil(max, terminator, out found, Receive);
		}

		public void Write(string text)
		{
			Socket connected = socket;
			if (connected == null)
				throw new IOException("Not connected");

			connected.Send(Encoding.ASCII.GetBytes(text));
		}

		private bool Receive()
		{
			try
			{
				if (!socket.Poll(ReadWait, SelectMode.SelectRead))
					return false;

				int count = socket.Receive(buffer);
				if (count > 0)
				{
					received.Append(buffer, count);
					return true;
				}
			}
			catch (SocketException)
			{
			}

			Close();
			return false;
		}
	}
}
