/*
 * Drives MainForm and the About and registration forms through their private handlers, answering
 * their dialogs with Dialogs on an STA thread. The backup tests copy the database file out and
 * back in, and check that the connection list is rebuilt from a stored serial row after both
 * success and failure. The other tests cover the activity list's clipboard copy and clear, the
 * version label, and a registration that refuses every key offered.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EVTADOR.Application;
using NUnit.Framework;
using static IMS.Tests.StartTests;
using static IMS.Tests.PrivateMembers;

namespace IMS.Tests
{
	[TestFixture, Apartment(ApartmentState.STA)]
	public class MainTests
	{
		[Test]
		public void BackupAndRestoreTheDatabaseFile()
		{
			string folder;
			MainForm main = NewMainForm(out folder);
			string db = main.dbConnectionString, backup = Path.Combine(folder, "backup.mdb");
			TestDatabase.CreateFile(folder);
			// A stored port, so that resuming the connections scans no ports.
			TestDatabase.Execute(db, "INSERT INTO SerialPortTable VALUES ('COM200', 9600, 'None', 8, '1', 'DC-190', 'Closed', 'No')");
			// With no parts, backup first asks for confirmation; answering No ends it before any
			// file dialog.
			using (Dialogs d = new Dialogs(Dialogs.Click("No")))
			{
				Click(main, "MenuFileBackup_Click");
				CollectionAssert.AreEqual(new[] { "Information: There are 0 parts in the Part Table.\nBackup anyway?" }, d.Seen);
			}
			TestDatabase.AddPart(db, "A1", 3);
			// Filter index 0 keeps the file dialog's own file type.
			using (Dialogs d = new Dialogs(Dialogs.ChooseFile(backup, 0), Dialogs.Click("OK")))
			{
				Click(main, "MenuFileBackup_Click");
				Assert.AreEqual("Database Backup: Backup Complete", d.Seen[1]);
			}
			// Emptying the table first means that A1 can only come back from the restored file.
			TestDatabase.Execute(db, "DELETE FROM PartTable");
			using (Dialogs d = new Dialogs(Dialogs.ChooseFile(backup, 0), Dialogs.Click("OK")))
			{
				Click(main, "MenuFileRestore_Click");
				Assert.AreEqual("Database Restore: Restore Complete", d.Seen[1]);
			}
			Assert.AreEqual("Part A1", TestDatabase.Scalar(db, "SELECT PartName FROM PartTable"));
			// After the restore, the connection list is filled again from the restored COM200 row.
			Assert.AreEqual("COM200", ((ListView)Get(main, "ConnectionListView")).Items[0].Text);
			main.Dispose();
		}

		[Test]
		public void AFailedBackupOrRestoreIsReportedAndTheConnectionsResume()
		{
			string folder;
			MainForm main = NewMainForm(out folder);
			string db = main.dbConnectionString, file = TestDatabase.CreateFile(folder), locked = Path.Combine(folder, "locked.mdb");
			TestDatabase.Execute(db, "INSERT INTO SerialPortTable VALUES ('COM200', 9600, 'None', 8, '1', 'DC-190', 'Closed', 'No')");
			TestDatabase.AddPart(db, "A1", 3);
			ListView connections = (ListView)Get(main, "ConnectionListView");
			// For Backup the database file itself is held exclusively, for Restore the chosen
			// backup file is; both copies fail and show "<job> Error: ".
			foreach (string job in new[] { "Backup", "Restore" })
			{
				// The list is cleared first, so COM200 reappearing proves the connections were
				// resumed after the error.
				connections.Items.Clear();
				// A file that another program holds open cannot be copied.
				using (new FileStream(job == "Backup" ? file : locked, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
				using (Dialogs d = new Dialogs(Dialogs.ChooseFile(job == "Backup" ? Path.Combine(folder, "backup.mdb") : locked, 0), Dialogs.Click("OK")))
				{
					Click(main, "MenuFile" + job + "_Click");
					StringAssert.StartsWith(job + " Error: ", d.Seen[1]);
				}
				Assert.AreEqual("COM200", connections.Items[0].Text);
			}
			// Neither failed copy changed the database.
			Assert.AreEqual("Part A1", TestDatabase.Scalar(db, "SELECT PartName FROM PartTable"));
			main.Dispose();
		}

		[Test]
		public void ActivityListCopiesToTheClipboardAndClears()
		{
			string folder;
			MainForm main = NewMainForm(out folder);
			ListBox activity = (ListBox)Get(main, "ActivityListBox");
			MenuItem copy = (MenuItem)Get(main, "MenuEditCopyActivityHistoryToClipboard");
			// ProcessActivity takes the connection, the action, the ID code and the amount, and
			// adds a timestamped line to the activity list.
			Call(main, "ProcessActivity", "COM1", '?', "A1", "");
			Call(main, "ProcessActivity", "10.0.0.1:23", '+', "A1", "5");
			Assert.IsTrue(copy.Enabled && ((MenuItem)Get(main, "MenuActivityListBoxClear")).Enabled);
			StringAssert.EndsWith(": Connection COM1 is querying ID Code A1", (string)activity.Items[0]);
			StringAssert.EndsWith(": Connection 10.0.0.1:23 is adding inventory (5) for ID Code A1", (string)activity.Items[1]);
			Click(main, "MenuActivityListBoxCopyToClipboard_Click");
			// Every line is copied followed by CR LF, including the last one.
			Assert.AreEqual(activity.Items[0] + "\r\n" + activity.Items[1] + "\r\n", Clipboard.GetText());
			Click(main, "MenuActivityListBoxClear_Click");
			// The popup handlers recompute which menu items are enabled, now that the list is
			// empty.
			Click(main, "MenuEdit_Popup");
			Click(main, "ActivityListBoxContextMenu_Popup");
			Assert.AreEqual(0, activity.Items.Count);
			Assert.IsFalse(copy.Enabled || ((MenuItem)Get(main, "MenuActivityListCopyToClipboard")).Enabled);
			main.Dispose();
		}

		[Test]
		public void AboutShowsTheVersionAndDemoAndRegistrationRefusesAKey()
		{
			// A licence file in a new, empty folder leaves the program unregistered.
			RegistrationProvider licence = new RegistrationProvider(Path.Combine(NewFolder(), "IMS.lic"), "IMS-");
			AboutForm about = new AboutForm(licence);
			Version version = typeof(MainForm).Assembly.GetName().Version;
			// Only the major and minor parts of the assembly version are shown.
			Assert.AreEqual("Version " + version.Major + "." + version.Minor, ((Label)Get(about, "VersionLabel")).Text);
			// Registering from About shows the registration prompt, and Run Demo keeps the demo
			// licence.
			using (Dialogs d = new Dialogs(Dialogs.Click("Run Demo")))
			{
				Click(about, "RegisterButton_Click");
				CollectionAssert.AreEqual(new[] { "IMS Registration: " }, d.Seen);
			}
			Assert.AreEqual("License #: DEMO", ((Label)Get(about, "EditionLabel")).Text);
			Assert.IsTrue(((Button)Get(about, "RegisterButton")).Enabled);

			RegistrationForm registration = new RegistrationForm(licence);
			// The hardware key is "IMS-" followed by four groups of four upper-case hex digits.
			StringAssert.IsMatch("^IMS-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}$", ((TextBox)Get(registration, "HardDriveKeyTextBox")).Text);
			// Both the empty key and the hardware key itself are refused; DialogResult stays None,
			// so the form does not close.
			foreach (string key in new[] { "", ((TextBox)Get(registration, "HardDriveKeyTextBox")).Text })
			{
				((TextBox)Get(registration, "AppKeyTextBox")).Text = key;
				using (Dialogs d = new Dialogs(Dialogs.Click("OK")))
				{
					Click(registration, "RegisterButton_Click");
					CollectionAssert.AreEqual(new[] { "IMS Registration: Registration Failed: Invalid Key" }, d.Seen);
				}
				Assert.AreEqual(DialogResult.None, registration.DialogResult);
			}
			Assert.IsFalse(licence.IsRegistered);
			registration.Dispose();
			about.Dispose();
		}
	}
}
