/*
 * Appends one row per inventory change to the Transactions table, opening the base connection for
 * each insert and closing it afterwards.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Globalization;

using RLWS.Application.Database;

namespace IMS.Database
{
	public class TransactionTable : OleDbDALBase
	{
		private OleDbCommand cmd	= new OleDbCommand();

		public TransactionTable(string ConnectionString) : base(ConnectionString)
		{
		}

		#region Operations
		/// <summary>
		/// Returns only the SQL text; the parameters go onto the command passed in, so that command
		/// must also receive the text. The INSERT names no columns, and OleDb binds the ? markers
		/// by position, so the seven parameters must follow the table's column order.
		/// </summary>
		private string BuildInsertCommand(OleDbCommand command,
										  string device,
										  string idCode,
										  string partName,
										  int quantity,
										  char action,
										  double grossWeight)
		{
			StringBuilder buffer		= new StringBuilder();
			buffer.Append("INSERT INTO [Transactions]");
			buffer.Append(" VALUES (?, ?, ?, ?, ?, ?, ?)");

			command.Parameters.AddWithValue("@Device", device ?? String.Empty);
			command.Parameters.AddWithValue("@IDCode", idCode ?? String.Empty);
			command.Parameters.AddWithValue("@PartName", partName ?? String.Empty);
			command.Parameters.AddWithValue("@Quantity", quantity);
			command.Parameters.AddWithValue("@Action", action.ToString(CultureInfo.InvariantCulture));
			command.Parameters.AddWithValue("@GrossWeight", grossWeight);
			command.Parameters.AddWithValue("@Date", DateTime.Now.ToString(CultureInfo.InvariantCulture));

			return buffer.ToString();
		}

		public void Add(string device, string idCode, string partName, int quantity, char action, double grossWeight)
		{
			// Open the connection
			Connection.Open();

			// Perform the insert
			OleDbCommand command		= new OleDbCommand();
			// The finally closes the connection even when the insert throws; the exception still
			// reaches the caller.
			try
			{
				command.Connection			= Connection;
				command.CommandText			= BuildInsertCommand(command, device, idCode, partName, quantity, action, grossWeight);
				command.ExecuteNonQuery();
			}
			finally
			{
				// Clean up
				command.Dispose();
				Connection.Close();
			}
		}
		#endregion
	}
}
