using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.IO.Ports;

namespace Sax.Communications
{
	/// <summary>Summary description for SerialPortScanner.</summary>
	public class SerialPortScanner
	{
		/// <summary>
		/// A null list is replaced by a local one, so the caller receives nothing.
		/// </summary>
		public void Scan(ArrayList connections)
		{
			if (connections == null)
			{
				connections = new ArrayList();
			}

			// scan COM ports from COM1 to COM255.
			for(int port = 1; port <= 255; port++)
			{
				// create a connection
				SerialConnection connection = new SerialConnection();
				connection.Options = new SerialOptions("COM" + port.ToString(NumberFormatInfo.InvariantInfo), 9600, Parity.None, 8, CommStopBits.One, false, false, false, false, false, false);

				try
				{
					connection.Open();
				}
				catch (System.IO.IOException e)
				{
					// An "Access denied" port is taken to exist though another program holds it,
					// so it is still listed.
					if (e.Message != "Access denied")
					{
						connection.Dispose();
						continue;
					}
				}
				catch(Exception)
				{
					connection.Dispose();
					continue;
				}

				if (connection.IsOpen == true)
				{
					connection.Close();
				}

				// add the connection to the connections collection.
				connections.Add(connection);
			}

			// fit the connection collection to the added connections.
			connections.TrimToSize();
		}
	}
}
