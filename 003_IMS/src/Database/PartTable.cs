using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Globalization;

using RLWS.Application.Database;

namespace IMS.Database
{
	public class PartTable : OleDbDALBase  
	{
		/// <summary>
		/// Set by GetParts; Update(DataTable) needs GetParts to have been called first on the same
		/// instance.
		/// </summary>
		private OleDbDataAdapter da				= null;
		private OleDbCommandBuilder cb			= null;		
		/// <summary>
		/// Held while UpdateInventory reads, changes and writes back the stock, so changes made at
		/// once by the serial and the Ethernet monitor threads are all kept.
		/// </summary>
		private static object inventoryLock	= new object();

		public PartTable(string ConnectionString) : base (ConnectionString)
		{
			// The connection opens in the constructor; UpdateInventory and GetPart's reader close
			// it, so each instance allows only one of those calls.
			Connection.Open();
		}
		#region Operations
		public DataTable GetParts()
		{
			da							= new OleDbDataAdapter("SELECT * FROM PartTable", Connection);
			DataTable table				= new DataTable("PartTable");
			table.Locale				= CultureInfo.InvariantCulture;
			cb							= new OleDbCommandBuilder(da);

			// Fill the dataset
			da.Fill(table);

			return table;
		}

		public int RecordCount
		{
			get
			{
				OleDbCommand command	= new OleDbCommand("SELECT COUNT(*) FROM PartTable", Connection);

				int count				= Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
				command.Dispose();
				return count;
			}
		}

		public int Update(DataTable UpdateTable)
		{
			return da.Update(UpdateTable);
		}

		public void Update(string IdCode, double UnitWeightPer1000)
		{
			// A negative weight, such as the -1 sentinel used when parsing fails, leaves the
			// stored value unchanged.
			if(UnitWeightPer1000 < 0)
				return;

			StringBuilder buffer	= new StringBuilder("UPDATE PartTable SET ");
			buffer.Append("UnitWeightPer1000 = ?");
			buffer.Append(" WHERE IDCode = ?");

			OleDbCommand command	= new OleDbCommand(buffer.ToString(), Connection);
			command.Parameters.AddWithValue("@UnitWeightPer1000", UnitWeightPer1000.ToString(CultureInfo.InvariantCulture));
			command.Parameters.AddWithValue("@IDCode", IdCode ?? String.Empty);
			command.ExecuteNonQuery();
			command.Dispose();
		}
		#endregion

		public void UpdateInventory(string idCode, int quantity, char action)
		{
			lock(inventoryLock)
			{
				// Must rebuild the insert command every time because of the date
				DataTable table					= new DataTable();
				OleDbDataAdapter da				= new OleDbDataAdapter("SELECT IDCode, Inventory, LastDateAccessed FROM PartTable WHERE IDCode = ?", Connection);
				da.SelectCommand.Parameters.AddWithValue("@IDCode", idCode ?? String.Empty);
				da.Fill(table);
				OleDbCommandBuilder cb			= new OleDbCommandBuilder(da);

				// The row exists
				if (table.Rows.Count == 1)
				{
					// A '*' action changes no stock; it only stamps LastDateAccessed.
					int currentInventory		= int.Parse(table.Rows[0]["Inventory"].ToString(), CultureInfo.InvariantCulture);

					if (action == '+')
						currentInventory		+= quantity;
					else if (action == '-')
						currentInventory		-= quantity;

					if(action != '*')
					{
						// Stock is kept at zero or above; e.g. 5 minus 8 gives 0, not -3.
						if (currentInventory < 0)
							currentInventory	= 0;
			
						// Update the table
						table.Rows[0]["Inventory"]	= currentInventory;
					}

					// Update the table
					table.Rows[0]["LastDateAccessed"]= DateTime.Now.ToShortDateString();

					// An update the database rejects throws to the caller, which still disposes this
					// instance.
					da.Update(table);
				}

				// Free the resources
				cb.Dispose();
				da.Dispose();
				Connection.Close();
				table.Dispose();
			}
		}

		public OleDbDataReader GetPart(string IdCode)
		{
			OleDbCommand command		= new OleDbCommand("SELECT AltPartNumber, PartName, LotNumber, Threshold, Inventory, UnitWeightPer1000, TareWeight FROM PartTable WHERE IDCode = ?", Connection);
			command.Parameters.AddWithValue("@IDCode", IdCode ?? String.Empty);
			// Closing the reader closes this instance's connection.
			OleDbDataReader reader		= command.ExecuteReader(CommandBehavior.CloseConnection);
			command.Dispose();

			return reader;
		}
	}
}
