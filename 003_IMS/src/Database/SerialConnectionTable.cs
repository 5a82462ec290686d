/*
 * Reads, appends to and queries the SerialPortTable through the OleDb connection held by the base
 * class. GetConnectionData hands back an open reader that owns the connection, SaveConnections
 * writes scanned ports as new rows, and CanUpdate reports whether a port's AllowUpdate column is
 * "Yes".
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Globalization;

using Sax.Communications;
using RLWS.Application.Database;

namespace IMS.Database
{
	public class SerialConnectionTable : OleDbDALBase
	{
		public SerialConnectionTable(string ConnectionString) : base (ConnectionString)
		{
		}

		public OleDbDataReader GetConnectionData()
		{
			Connection.Open();

			// Get the records from the database
			OleDbCommand command		= new OleDbCommand("SELECT * FROM SerialPortTable", Connection);
			// CloseConnection ties the connection to the reader, so the caller must close the
			// reader to release the connection.
			OleDbDataReader reader		= command.ExecuteReader(CommandBehavior.CloseConnection);

			command.Dispose();
			return reader;
		}

		public void SaveConnections(ArrayList Connections)
		{
			Connection.Open();

			OleDbDataAdapter adapter	= new OleDbDataAdapter("SELECT * FROM SerialPortTable", Connection);
			OleDbCommandBuilder builder	= new OleDbCommandBuilder(adapter);

			DataTable table				= new DataTable("SerialPortTable");
			table.Locale				= CultureInfo.InvariantCulture;

			try
			{
				// Fill loads the existing rows unchanged, so Update inserts only the rows added
				// below; the command builder derives that INSERT from the SELECT.
				adapter.Fill(table);

				foreach(SerialConnection connection in Connections)
				{
					DataRow row				= table.NewRow();
					row["PortName"]			= connection.Options.PortName;
					row["BaudRate"]			= int.Parse(connection.Options.BaudRate.ToString(), CultureInfo.InvariantCulture);
					row["Parity"]			= connection.Options.Parity.ToString();
					row["DataBits"]			= int.Parse(connection.Options.DataBits.ToString(), CultureInfo.InvariantCulture);
					row["StopBits"]			= SerialConvert.CommStopBitsToNumericString(connection.Options.StopBits);
					// Every saved port gets fixed defaults: State "Closed" keeps it from being
					// opened at the next load, and AllowUpdate "No" makes CanUpdate return false
					// until the row is edited.
					row["IndicatorType"]	= "DC-190";
					row["State"]			= "Closed";
					row["AllowUpdate"]		= "No";
				
					// Add the row
					table.Rows.Add(row);
				}

				// Update the database
				adapter.Update(table);
			}
			finally
			{
				// Clean up
				adapter.Dispose();
				builder.Dispose();
				table.Dispose();
				Connection.Close();
			}
		}

		public bool CanUpdate(string Device)
		{
			Connection.Open();

			// Get the records from the database
			OleDbCommand command		= new OleDbCommand("SELECT AllowUpdate FROM SerialPortTable WHERE PortName = ?",
															Connection);
			command.Parameters.AddWithValue("@PortName", Device ?? String.Empty);
			string update				= command.ExecuteScalar() as string;
			command.Dispose();
			Connection.Close();

			// A missing port row or a null AllowUpdate gives null, so updates stay off.
			return (update == "Yes");
		}
	}
}
