using System;
using System.Data;
using System.Data.OleDb;

using RLWS.Application.Database;

namespace IMS.Database
{
	/// <summary>
	/// Access to EthernetConnectionTable, keyed by IPAddress.
	/// </summary>
	public class EthernetConnectionTable : OleDbDALBase
	{
		public EthernetConnectionTable(string ConnectionString) : base (ConnectionString)
		{
		}

		public OleDbDataReader GetConnectionData()
		{
			Connection.Open();

			// Get the records from the database
			OleDbCommand command		= new OleDbCommand("SELECT * FROM EthernetConnectionTable", Connection);
			// The reader closes the connection when the reader itself is closed, so the caller
			// must close it.
			OleDbDataReader reader		= command.ExecuteReader(CommandBehavior.CloseConnection);

			command.Dispose();
			return reader;
		}

		public bool CanUpdate(string Device)
		{
			Connection.Open();

			// Get the records from the database
			OleDbCommand command		= new OleDbCommand("SELECT AllowUpdate FROM EthernetConnectionTable WHERE IPAddress = ?",
															Connection);
			command.Parameters.AddWithValue("@IPAddress", Device ?? String.Empty);
			string update				= command.ExecuteScalar() as string;
			command.Dispose();
			Connection.Close();

			// A missing row or a null AllowUpdate gives null, which counts as not allowed.
			return (update == "Yes");
		}
	}
}
