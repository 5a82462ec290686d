/*
 * Builds and queries IMS template databases for the tests. CreateFile copies the embedded IMS.mdb
 * into a folder, and Create does so in a new temp folder and returns an OLE DB connection string.
 * Scalar, Execute and AddPart each open their own connection for a single statement and close it
 * on return.
 */
using System;
using System.Data.OleDb;
using System.IO;

namespace IMS.Tests
{
	/// <summary>
	/// A database made from the template that IMS embeds, in a file of its own.
	/// </summary>
	public static class TestDatabase
	{
		public static string CreateFile(string folder)
		{
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "IMS.mdb");
			using (Stream template = typeof(MainForm).Assembly.GetManifestResourceStream("IMS.IMS.mdb"))
			using (FileStream copy = File.Create(file))
			{
				template.CopyTo(copy);
			}
			return file;
		}

		public static string Create()
		{
			// A new GUID-named folder on each call keeps every test's database apart.
			return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + CreateFile(Path.Combine(Path.GetTempPath(), "ims-test-" + Guid.NewGuid().ToString("N")));
		}

		public static object Scalar(string connectionString, string sql)
		{
			using (OleDbConnection connection = new OleDbConnection(connectionString))
			{
				connection.Open();
				return new OleDbCommand(sql, connection).ExecuteScalar();
			}
		}

		public static void Execute(string connectionString, string sql)
		{
			using (OleDbConnection connection = new OleDbConnection(connectionString))
			{
				connection.Open();
				new OleDbCommand(sql, connection).ExecuteNonQuery();
			}
		}

		public static void AddPart(string connectionString, string idCode, int inventory)
		{
			// Every added part is named "Part <id>", has weights 1.5 and 0.25 and no Cost, the
			// values the tests compare against.
			Execute(connectionString, "INSERT INTO PartTable (IDCode, PartName, Inventory, UnitWeightPer1000, TareWeight) VALUES ('" + idCode + "', 'Part " + idCode + "', " + inventory + ", 1.5, 0.25)");
		}
	}
}
