/*
 * Runs OptionForm against a new template database for each test, with one serial port row added in
 * SetUp. One test deletes that row behind the open form and expects OK to report the failed serial
 * save. The other expects the form's private connection to be open while the form lives and closed
 * once it is disposed.
 */
using System.Data;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using static IMS.Tests.PrivateMembers;

namespace IMS.Tests
{
	/// <summary>
	/// Tools > Options: its pages saved on OK and the database it opens.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class OptionsTests
	{
		private string db;

		[SetUp]
		public void CreateDatabase()
		{
			db = TestDatabase.Create();
			TestDatabase.Execute(db, "INSERT INTO SerialPortTable VALUES ('COM9', 9600, 'None', 8, '1', 'DC-190', 'Closed', 'No')");
		}

		[Test]
		public void ASerialPortRemovedByAnotherUserIsReportedOnOK()
		{
			using (OptionForm options = new OptionForm(db))
			using (Dialogs dialogs = new Dialogs(Dialogs.Click("OK")))
			{
				((CheckBox)Get(Get(options, "serialPage"), "AllowUpdateCheckBox")).Checked = true;
				// Deleting the row after the form has loaded leaves the serial page saving a row
				// that no longer exists.
				TestDatabase.Execute(db, "DELETE FROM SerialPortTable");
				Click(options, "OKButton_Click");
				Assert.AreEqual(1, dialogs.Seen.Count, "the lost change was not reported");
				StringAssert.StartsWith("Save Error: Error Saving Serial Connections:\n", dialogs.Seen[0]);
			}
		}

		[Test]
		public void ClosingTheDialogClosesItsDatabaseConnection()
		{
			IDbConnection connection;
			using (OptionForm options = new OptionForm(db))
			{
				connection = (IDbConnection)Get(options, "dbConnection");
				Assert.AreEqual(ConnectionState.Open, connection.State);
			}
			Assert.AreEqual(ConnectionState.Closed, connection.State);
		}
	}
}
