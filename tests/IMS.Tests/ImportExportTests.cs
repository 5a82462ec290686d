/*
 * Runs import and export through their file dialogs and message boxes, answered in order by
 * Dialogs, on an STA thread with a fresh folder and database for each test. Exported parts are
 * imported into a second database and compared column by column for the CSV, text and XML formats.
 * Further tests cover a DIGI IMS .mdb source, duplicates written to Import.err in the per-user
 * application data folder, the field rules that reject a whole file, errors on unwritable or
 * unreadable files, and the demo limit of 10 parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IMS.ImportExport;
using NUnit.Framework;
using static IMS.Tests.StartTests;

namespace IMS.Tests
{
	/// <summary>
	/// The dialogs and the Windows Forms timer that answers them need a single-threaded apartment.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class ImportExportTests
	{
		/// <summary>
		/// The same columns are compared between the exported and the reimported database.
		/// </summary>
		private const string Columns = "IDCode || '|' || PartName || '|' || Inventory || '|' || Cost || '|' || Location || '|' || DateEntered";
		private string db, folder;

		[SetUp]
		public void CreateDatabase()
		{
			folder = NewFolder();
			db = TestDatabase.Create();
		}

		/// <summary>File > Import of a file of the given type; returns the dialogs it showed.</summary>
		private static List<string> Import(string db, string file, int filterIndex, bool demo)
		{
			// The answers cover the file dialog and up to three message boxes; Seen[0] is the file
			// dialog, so the first message is Seen[1].
			using (Dialogs d = new Dialogs(Dialogs.ChooseFile(file, filterIndex), Dialogs.Click("OK"), Dialogs.Click("OK"), Dialogs.Click("OK")))
			{
				Import import = new Import(db, "SELECT * FROM PartTable", demo);
				import.ImportFromFile();
				import.Dispose();
				return d.Seen;
			}
		}

		private string Write(string name, params string[] lines)
		{
			string file = Path.Combine(folder, name);
			File.WriteAllLines(file, lines);
			return file;
		}

		private static string ImportErr()
		{
			// Rejected duplicate rows are written to Import.err under the per-user application
			// data path.
			return File.ReadAllText(Application.LocalUserAppDataPath + "/Import.err");
		}

		/// <summary>
		/// Filter 1 is CSV, 2 is text and 3 is XML; filter 4 is used further down for DIGI IMS
		/// databases.
		/// </summary>
		[TestCase(1, "parts.csv")]
		[TestCase(2, "parts.txt")]
		[TestCase(3, "parts.xml")]
		public void ExportedPartsImportAgain(int filterIndex, string name)
		{
			TestDatabase.Execute(db, "INSERT INTO PartTable (IDCode, PartName, Inventory, Cost, Location, DateEntered) VALUES ('A1', 'Bolt', 4, 2, 'A', '2023-05-06 00:00:00')");
			// B2's name holds a comma and quotes and its location a tab, so each format's quoting
			// is exercised.
			TestDatabase.Execute(db, "INSERT INTO PartTable (IDCode, PartName, Inventory, Cost, Location, DateEntered) VALUES ('B2', 'Nut, \"hex\"', 7, 1.25, 'Bin\t3', '2024-01-02 00:00:00')");
			string file = Path.Combine(folder, name);
			using (Dialogs d = new Dialogs(Dialogs.ChooseFile(file, filterIndex), Dialogs.Click("OK")))
			{
				Export export = new Export(db, "SELECT * FROM PartTable");
				export.ExportToFile();
				export.Dispose();
				// Seen[0] is the save dialog, so the export result is the second dialog seen.
				Assert.AreEqual("Export Complete: 2 rows exported", d.Seen[1]);
			}
			string copy = TestDatabase.Create();
			CollectionAssert.Contains(Import(copy, file, filterIndex, false), "Import Complete: 2 rows imported");
			foreach (string id in new[] { "A1", "B2" })
			{
				string select = "SELECT " + Columns + " FROM PartTable WHERE IDCode = '" + id + "'";
				Assert.AreEqual(TestDatabase.Scalar(db, select), TestDatabase.Scalar(copy, select));
			}
		}

		[Test]
		public void ExportQuotesAFieldHoldingALineBreak()
		{
			// char(13, 10) puts a CR LF inside the part name.
			TestDatabase.Execute(db, "INSERT INTO PartTable (IDCode, PartName, Inventory) VALUES ('B2', 'Nut' || char(13, 10) || 'hex', 7)");
			string file = Path.Combine(folder, "parts.csv");
			using (Dialogs d = new Dialogs(Dialogs.ChooseFile(file, 1), Dialogs.Click("OK")))
			{
				Export export = new Export(db, "SELECT * FROM PartTable");
				export.ExportToFile();
				export.Dispose();
			}
			// The part name is the fourth CSV column, after two empty ones, and it is quoted with
			// its line break kept.
			StringAssert.StartsWith("B2,,,\"Nut\r\nhex\",", File.ReadAllText(file));
		}

		[Test]
		public void XmlExportRunsTwiceAndReportsAFileItCannotWrite()
		{
			TestDatabase.AddPart(db, "A1", 4);
			string file = Path.Combine(folder, "parts.xml");
			// One Export instance is used for two files in a row, and for the failing third one.
			Export export = new Export(db, "SELECT * FROM PartTable");
			foreach (string name in new[] { file, Path.Combine(folder, "again.xml") })
			{
				using (Dialogs d = new Dialogs(Dialogs.ChooseFile(name, 3), Dialogs.Click("OK")))
				{
					export.ExportToFile();
					Assert.AreEqual("Export Complete: 1 rows exported", d.Seen[1]);
				}
			}
			StringAssert.Contains("<IDCode>A1</IDCode>", File.ReadAllText(Path.Combine(folder, "again.xml")));
			// The missing folder makes the write fail: an error is shown, then 0 rows exported,
			// and the wait cursor is back to default.
			using (Dialogs d = new Dialogs(Dialogs.ChooseFile(Path.Combine(folder, "missing", "parts.xml"), 3), Dialogs.Click("OK"), Dialogs.Click("OK")))
			{
				export.ExportToFile();
				StringAssert.StartsWith("Export Error: ", d.Seen[1]);
				Assert.AreEqual("Export Complete: 0 rows exported", d.Seen[2]);
				Assert.AreEqual(Cursors.Default, Cursor.Current);
			}
			export.Dispose();
		}

		[Test]
		public void DigiImsImportReportsAFileItCannotRead()
		{
			// One file is plain text with an .mdb name; the other is a real Jet database whose
			// DIGI IMS table has a single column.
			string notDigi = Write("notdigi.mdb", "not a database");
			string fewColumns = TestDatabase.CreateFile(Path.Combine(folder, "few"));
			TestDatabase.Execute("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fewColumns, "CREATE TABLE [DIGI IMS] (Field1 VARCHAR(32)); INSERT INTO [DIGI IMS] VALUES ('G1')");
			foreach (string file in new[] { notDigi, fewColumns })
			{
				List<string> seen = Import(db, file, 4, false);
				StringAssert.StartsWith("Import Error: Error importing Data:", seen[1], file);
				Assert.AreEqual("Import Complete: 0 rows imported", seen[2], file);
			}
		}

		[Test]
		public void DigiImsDatabaseImportsAndLogsDuplicates()
		{
			TestDatabase.AddPart(db, "A1", 4);
			// CreateFile writes IMS.mdb into the folder, which is renamed to digi.mdb to serve as
			// the import source.
			string old = TestDatabase.CreateFile(folder).Replace("IMS.mdb", "digi.mdb");
			File.Move(Path.Combine(folder, "IMS.mdb"), old);
			string digi = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + old;
			// The assert below traces the mapping: Field1 IDCode, Field2 AltPartNumber, Field3
			// LotNumber, Field4 UnitWeightPer1000, Field5 TareWeight, Field6 Inventory, Field7
			// PartName, Field8 Threshold, Field9 Location, Field10 Customer, Field11 Supplier,
			// Field12 Cost, Field14 and Field15 the user fields.
			TestDatabase.Execute(digi, "CREATE TABLE [DIGI IMS] (Field1 VARCHAR(32), Field2 VARCHAR(32), Field3 VARCHAR(32), Field4 DOUBLE, Field5 DOUBLE, Field6 INT, Field7 VARCHAR(32), Field8 INT, Field9 VARCHAR(32), Field10 VARCHAR(64), Field11 VARCHAR(64), Field12 DOUBLE, Field13 VARCHAR(64), Field14 VARCHAR(64), Field15 VARCHAR(64))");
			TestDatabase.Execute(digi, "INSERT INTO [DIGI IMS] VALUES ('G1', 'ALT', 'LOT', 1.5, 0.25, 40, 'Gear', 4, 'Bin', 'Cust', 'Supp', 3.5, '', 'U1', 'U2')");
			// A1 already exists, so this row is not imported: it goes to Import.err, and the
			// stored name "Part A1" is kept.
			TestDatabase.Execute(digi, "INSERT INTO [DIGI IMS] VALUES ('A1', '', '', 1, 0, 1, 'Old', 0, '', '', '', 1, '', '', '')");
			List<string> seen = Import(db, old, 4, false);
			StringAssert.StartsWith("Import Warning: Some duplicate records", seen[1]);
			Assert.AreEqual("Import Complete: 1 rows imported", seen[2]);
			Assert.AreEqual("G1|ALT|LOT|Gear|40|4|Bin|Cust|Supp|3.5|1.5|0.25|U1|U2", TestDatabase.Scalar(db,
				"SELECT IDCode || '|' || AltPartNumber || '|' || LotNumber || '|' || PartName || '|' || Inventory || '|' || Threshold || '|' || Location || '|' || Customer || '|' || Supplier || '|' || Cost || '|' || UnitWeightPer1000 || '|' || TareWeight || '|' || UserField1 || '|' || UserField2 FROM PartTable WHERE IDCode = 'G1'"));
			StringAssert.StartsWith("A1,,,Old,", ImportErr());
			Assert.AreEqual("Part A1", TestDatabase.Scalar(db, "SELECT PartName FROM PartTable WHERE IDCode = 'A1'"));
		}

		[Test]
		public void TextImportLogsDuplicatesAndStopsAtTheFirstEmptyLine()
		{
			TestDatabase.AddPart(db, "A1", 4);
			// The blank line ends the import, so D4 is never read; A1 is a duplicate, which leaves
			// only C3 counted as imported.
			string file = Write("dup.csv", "A1,,,Again", "C3,,,New", "", "D4,,,After the blank line");
			List<string> seen = Import(db, file, 1, false);
			StringAssert.StartsWith("Import Warning: Some duplicate records", seen[1]);
			Assert.AreEqual("Import Complete: 1 rows imported", seen[2]);
			StringAssert.StartsWith("A1,,,Again,", ImportErr());
			Assert.AreEqual("A1|C3", TestDatabase.Scalar(db, "SELECT group_concat(IDCode, '|') FROM PartTable"));
		}

		[Test]
		public void ImportFieldRulesRejectTheWholeFileAtTheFirstBadValue()
		{
			// Every length here is at its limit (32, 64 and 64 characters), and both date forms
			// are accepted.
			string ok = "A1," + new string('b', 32) + "," + new string('c', 64) + ",Name,Lot,2024-01-02,01/03/2024,1,2,3,Loc,1.5,0.25,4,2.5," + new string('u', 64);
			Assert.AreEqual("Import Complete: 1 rows imported", Import(db, Write("ok.csv", ok), 1, false)[1]);
			// Each line breaks one rule: a 33-character ID, field 2 or name, an impossible date, a
			// fraction or text where a whole number is expected, text or 1e3 in number fields, or
			// a 65-character user field.
			string[] bad = {
				new string('a', 33) + ",,,Name", "B," + new string('b', 33), "B,,," + new string('n', 33), "B,,,,,2024-13-45",
				"B,,,,,,,1.5", "B,,,,,,,,,x", "B,,,,,,,,,,,abc", "B,,,,,,,,,,,,,1e3", "B,,,,,,,,,,,,,,cost", "B,,,,,,,,,,,,,,,," + new string('u', 65) };
			foreach (string line in bad)
			{
				string file = Write("bad.csv", "G1,,,Good", line);
				List<string> seen = Import(db, file, 1, false);
				// The good first row is rejected too, since the error names row 2 and nothing is
				// imported; the count of 1 afterwards is only the part from ok.csv.
				Assert.AreEqual("Import Error: Error importing file " + file + "\nPlease check the file format, row 2", seen[1], line);
				Assert.AreEqual("Import Complete: 0 rows imported", seen[2], line);
			}
			Assert.AreEqual(1, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
		}

		[Test]
		public void TheDemoImportsNoPartPastTen()
		{
			// 7 stored parts plus 4 read ones would pass 10, so only 3 are imported.
			for (int part = 1; part <= 7; part++)
			{
				TestDatabase.AddPart(db, "P" + part, part);
			}
			List<string> seen = Import(db, Write("more.csv", "N1,,,a", "N2,,,b", "N3,,,c", "N4,,,d"), 1, true);
			Assert.AreEqual("Import Truncated: IMS Demo version allows a maximum of 10 parts", seen[1]);
			Assert.AreEqual("Import Complete: 3 rows imported", seen[2]);
			// The XML table holds the 4 stored parts before the 8 read ones.
			TestDatabase.Execute(db, "DELETE FROM PartTable WHERE IDCode LIKE 'N%' OR IDCode IN ('P5', 'P6', 'P7')");
			string xml = "";
			for (int part = 1; part <= 8; part++)
			{
				xml += "<PartTable><IDCode>X" + part + "</IDCode></PartTable>";
			}
			File.WriteAllText(Path.Combine(folder, "more.xml"), "<PartTable_x0020_DataSet xmlns=\"PartTable DataSet\">" + xml + "</PartTable_x0020_DataSet>");
			seen = Import(db, Path.Combine(folder, "more.xml"), 3, true);
			Assert.AreEqual("Import Truncated: IMS Demo version allows a maximum of 10 parts", seen[1]);
			Assert.AreEqual("Import Complete: 6 rows imported", seen[2]);
			// With 10 parts already stored, the import stops at a single message, before any file
			// dialog is shown.
			using (Dialogs d = new Dialogs(Dialogs.Click("OK")))
			{
				new Import(db, "SELECT * FROM PartTable", true).ImportFromFile();
				CollectionAssert.AreEqual(new[] { "Import: IMS Demo version allows a maximum of 10 parts." }, d.Seen);
			}
			Assert.AreEqual(10, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
		}
	}
}
