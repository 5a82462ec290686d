// Part of the stand-in for the third-party serial/TCP library: the line reading that
// SerialConnection and TcpClientConnection share.
using System;
using System.Text;

namespace Sax.Communications
{
	/// <summary>
	/// Text received on a connection and not yet handed out. A line that has not fully arrived
	/// waits here for its rest, which a later ReadUntil call receives.
	/// </summary>
	internal class ReceiveBuffer
	{
		private StringBuilder text = new StringBuilder();

		internal void Append(byte[] bytes, int count)
		{
			text.Append(Encoding.ASCII.GetString(bytes, 0, count));
		}

		/// <summary>
		/// Hands out the text before the terminator (found true; the terminator is dropped), or
		/// max characters that hold none (found false). Until one of the two is there, it calls
		/// receive, which waits a while for more data; when receive gets nothing, it returns "".
		/// </summary>
		internal string ReadUntil(int max, string terminator, out bool found, Func<bool> receive)
		{
			while (true)
			{
				string waiting = text.ToString();
				int end = waiting.IndexOf(terminator, StringComparison.Ordinal);
				found = (end >= 0) && (end <= max);

				if (found || (waiting.Length >= max))
				{
					if (!found)
						end = max;

					text.Remove(0, found ? end + terminator.Length : end);
					return waiting.Substring(0, end);
				}

				if (!receive())
					return String.Empty;
			}
		}
	}
}
