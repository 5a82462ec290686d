/*
 * Tests MainForm's start-up work on a new data folder for each test. NewMainForm points the form's
 * private dataPath and its connection string at that folder, so Show builds the database, copies
 * the layouts, asks for registration and fills the connection list. CheckDatabaseFormat is driven
 * through good, garbled and empty files and through a restore from backup. The last test starts a
 * second copy of the program while this process holds the single-instance lock, and expects it to
 * exit with code 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using static IMS.Tests.PrivateMembers;

namespace IMS.Tests
{
	[TestFixture, Apartment(ApartmentState.STA)]
	public class StartTests
	{
		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "ims-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>A main form whose data folder is a new folder of its own.</summary>
		public static MainForm NewMainForm(out string folder)
		{
			folder = NewFolder();
			MainForm main = new MainForm();
			Set(main, "dataPath", folder + "\\");
			main.dbConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(folder, "IMS.mdb");
			return main;
		}

		[Test]
		public void StartMakesAndChecksTheDatabaseCopiesTheLayoutsRunsTheDemoAndListsConnections()
		{
			string folder;
			MainForm main = NewMainForm(out folder);
			using (Dialogs d = new Dialogs(Dialogs.Click("Run Demo")))
			{
				main.Show();
				// Only the registration prompt appears, and answering Run Demo sets runDemo.
				CollectionAssert.AreEqual(new[] { "IMS Registration: " }, d.Seen);
			}
			Assert.IsTrue((bool)Get(main, "runDemo"));
			Assert.AreEqual(0, TestDatabase.Scalar(main.dbConnectionString, "SELECT COUNT(*) FROM PartTable"));
			Assert.IsFalse(File.Exists(Path.Combine(folder, "DB.tmp")));
			foreach (string report in new[] { "Customer", "Supplier", "Short Part", "Long Part" })
			{
				Assert.IsTrue(File.Exists(Path.Combine(folder, report + " Report.rpx")), report);
			}
			ListView connections = (ListView)Get(main, "ConnectionListView");
			// The list shows one item for each SerialPortTable row, whatever number the template
			// holds.
			Assert.AreEqual(TestDatabase.Scalar(main.dbConnectionString, "SELECT COUNT(*) FROM SerialPortTable"), connections.Items.Count);
			main.Close();
		}

		[Test]
		public void CompactAndCheckPassesAGoodFileAndOffersRepairForABadOne()
		{
			string folder;
			MainForm main = NewMainForm(out folder);
			string file = TestDatabase.CreateFile(folder), db = main.dbConnectionString, backup = Path.Combine(folder, "backup.mdb");
			TestDatabase.AddPart(db, "A1", 3);
			Assert.IsTrue(main.CheckDatabaseFormat());
			Assert.AreEqual(1, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
			Assert.IsFalse(File.Exists(Path.Combine(folder, "DB.tmp")));
			File.Copy(file, backup);

			// A file that is no database fails to compact; one without the tables fails the check.
			byte[] garbage = new byte[4096];
			// Seed 1 makes the garbage bytes the same on every run.
			new Random(1).NextBytes(garbage);
			foreach (byte[] bad in new[] { garbage, new byte[0] })
			{
				File.WriteAllBytes(file, bad);
				using (Dialogs d = new Dialogs(Dialogs.Click("Cancel")))
				{
					Assert.IsFalse(main.CheckDatabaseFormat());
					StringAssert.StartsWith("Database Error: The database is corrupt", d.Seen[0]);
				}
				if (bad.Length > 0)
				{
					// The garbage file must be left byte for byte as it was, so a failed compact
					// does not overwrite it; the empty file is not compared.
					CollectionAssert.AreEqual(bad, File.ReadAllBytes(file));
				}
			}
			// After the empty file, answering No lets the check pass with an empty PartTable, so
			// the file now holds a new database without A1.
			using (new Dialogs(Dialogs.Click("No")))
			{
				Assert.IsTrue(main.CheckDatabaseFormat());
			}
			Assert.AreEqual(0, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
			File.WriteAllBytes(file, garbage);
			// A backup that another program holds open cannot be restored.
			using (new FileStream(backup, FileMode.Open, FileAccess.Read, FileShare.None))
			using (Dialogs d = new Dialogs(Dialogs.Click("Yes"), Dialogs.ChooseFile(backup, 0), Dialogs.Click("OK")))
			{
				Assert.IsFalse(main.CheckDatabaseFormat());
				StringAssert.StartsWith("Restore Error: ", d.Seen[2]);
			}
			using (Dialogs d = new Dialogs(Dialogs.Click("Yes"), Dialogs.ChooseFile(backup, 0), Dialogs.Click("OK")))
			{
				Assert.IsTrue(main.CheckDatabaseFormat());
				Assert.AreEqual("Database Restore: Restore Complete", d.Seen[2]);
			}
			Assert.AreEqual(1, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
			main.Dispose();
		}

		[Test]
		public void ASecondCopyExitsWhileOneRuns()
		{
			string temp = NewFolder();
			// The running copy's single-instance lock.
			using (FileStream running = new FileStream(Path.Combine(temp, "IMS-FF1E7CF4-5CFF-47cd-A1B3-7D6F2BC8D919.lock"), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				// TMPDIR below points the second process at this folder, where it finds the lock
				// file with its first byte already locked.
				running.Lock(0, 1);
				ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\"");
				start.UseShellExecute = false;
				start.EnvironmentVariables["TMPDIR"] = temp;
				using (Process second = Process.Start(start))
				{
					// Up to 60 seconds are allowed, and a process still running is killed before
					// the asserts so it does not outlive the test.
					bool exited = second.WaitForExit(60000);
					if (!exited)
					{
						second.Kill();
					}
					Assert.IsTrue(exited);
					Assert.AreEqual(0, second.ExitCode);
				}
			}
		}
	}
}
