// Stands in for the JRO (Jet and Replication Objects) COM library: CompactDatabase compacts the
// database named by the first connection string into the new file named by the second, through
// the System.Data.OleDb replacement over SQLite.
using System;
using System.Data.OleDb;

namespace JRO
{
	public class JetEngineClass
	{
		public void CompactDatabase(string SourceConnection, string DestConnection)
		{
			using(OleDbConnection connection = new OleDbConnection(SourceConnection))
			{
				connection.Open();
				OleDbCommand command = new OleDbCommand("VACUUM INTO ?", connection);
				command.Parameters.AddWithValue("@Destination", OleDbConnection.DataSourceFile(DestConnection));
				command.ExecuteNonQuery();
				command.Dispose();
			}
		}
	}
}
