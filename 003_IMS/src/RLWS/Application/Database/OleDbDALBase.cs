using System;
using System.Data.OleDb;

namespace RLWS.Application.Database
{
	/// <summary>
	/// Base of the table classes: holds one connection to the database named by the connection
	/// string; the table classes open and close it as they need.
	/// </summary>
	public abstract class OleDbDALBase : IDisposable
	{
		private OleDbConnection connection;

		protected OleDbDALBase(string ConnectionString)
		{
			connection = new OleDbConnection(ConnectionString);
		}

		protected OleDbConnection Connection
		{
			get { return connection; }
		}

		public void Dispose()
		{
			if(connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}
	}
}
