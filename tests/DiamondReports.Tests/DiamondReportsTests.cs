using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Text;
using NUnit.Framework;

namespace DiamondReports.Tests
{
	[TestFixture]
	public class DiamondReportsTests
	{
		private const string Stamp = "Evaluation Copy of IMS";
		private string folder;
		private string settings;
		private string report;

		/// <summary>
		/// A database made from IMS's template with two parts, the Short Part Report layout, and
		/// the settings file as IMS's Report Designer writes it.
		/// </summary>
		[SetUp]
		public void CreateData()
		{
			string testFolder = TestContext.CurrentContext.TestDirectory;
			folder = Path.Combine(Path.GetTempPath(), "diamond-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string database = Path.Combine(folder, "IMS.mdb");
			File.Copy(Path.Combine(testFolder, "IMS.mdb"), database);
			report = Path.Combine(folder, "Short Part Report.rpx");
			File.Copy(Path.Combine(testFolder, "Short Part Report.rpx"), report);
			string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + database;
			using (OleDbConnection connection = new OleDbConnection(connectionString))
			{
				connection.Open();
				new OleDbCommand("INSERT INTO PartTable (IDCode, AltPartNumber, PartName) VALUES ('BOLT-100', 'HB100', 'Hex Bolt')", connection).ExecuteNonQuery();
				new OleDbCommand("INSERT INTO PartTable (IDCode, AltPartNumber, PartName) VALUES ('NUT-200', 'LN200', 'Lock Nut')", connection).ExecuteNonQuery();
			}
			settings = Path.Combine(folder, "DiamondReports.txt");
			File.WriteAllLines(settings, new string[] { "Demo", folder, connectionString, "SELECT * FROM [PartTable], [UserFieldLabelTable]" });
		}

		[TearDown]
		public void DeleteData()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Runs the job in Program, a process started from the test folder, so that the dialogs
		/// find Settings\Recent.xml and the add-ins beside it; returns what it printed.
		/// </summary>
		private string Run(string job, string settingsFile)
		{
			string exe = typeof(Program).Assembly.Location;
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + job + " \"" + folder + "\" \"" + settingsFile + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			StringBuilder output = new StringBuilder();
			using (Process process = Process.Start(start))
			{
				DataReceivedEventHandler print = delegate(object sender, DataReceivedEventArgs e) { output.AppendLine(e.Data); };
				process.OutputDataReceived += print;
				process.ErrorDataReceived += print;
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				// A message box left open would wait for ever.
				if (!process.WaitForExit(60000))
				{
					process.Kill();
				}
				process.WaitForExit();
				Assert.AreEqual(0, process.ExitCode, output.ToString());
			}
			return output.ToString();
		}

		private string Read(string name)
		{
			return Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(Path.Combine(folder, name)));
		}

		[Test]
		public void OpenDialogListsTheRecentReportByNameAndAddInsAndOpensThem()
		{
			string output = Run("open", settings);
			StringAssert.Contains("item New Report | New", output);
			StringAssert.Contains("item Short Part Report | " + report, output);
			StringAssert.Contains("title Diamond Reports - " + report, output);
			StringAssert.Contains("item PartListAddIn | Add" + typeof(Program).Assembly.Location + "|" + typeof(PartListAddIn).FullName, output);
			StringAssert.Contains("title Diamond Reports - " + typeof(Program).Assembly.Location + "|" + typeof(PartListAddIn).FullName, output);
			foreach (string opened in new string[] { "Short Part Report.txt", "PartListAddIn.txt" })
			{
				StringAssert.Contains("Hex Bolt", Read(opened));
				StringAssert.Contains("Lock Nut", Read(opened));
				StringAssert.Contains(Stamp, Read(opened));
			}
			StringAssert.Contains("<ReportPath>" + report + "</ReportPath>", File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "Settings", "Recent.xml")));
		}

		[Test]
		public void ExportWritesEachFormatWithTheDataAndTheDemoStamp()
		{
			Run("export", settings);
			foreach (string name in new string[] { "Report.rtf", "Report.pdf", "Report.html", "Report.xls", "Report.txt", "Report.rdf" })
			{
				StringAssert.Contains("Hex Bolt", Read(name), name);
				StringAssert.Contains("LN200", Read(name), name);
				StringAssert.Contains(Stamp, Read(name), name);
			}
			StringAssert.StartsWith("II*", Read("Report.tiff"));
			StringAssert.StartsWith("{\\rtf1", Read("Report.rtf"));
			StringAssert.StartsWith("%PDF-1.4", Read("Report.pdf"));
		}

		[Test]
		public void CancellingTheSaveDialogWritesNothing()
		{
			Run("cancel", settings);
			Assert.IsEmpty(Directory.GetFiles(folder, "Report.*"));
		}

		[Test]
		public void WithoutTheSettingsFileReportsStayInDemoMode()
		{
			Run("export", Path.Combine(folder, "missing.txt"));
			StringAssert.Contains("Short Part Report", Read("Report.txt"));
			StringAssert.DoesNotContain("Hex Bolt", Read("Report.txt"));
			StringAssert.Contains(Stamp, Read("Report.txt"));
		}
	}
}
