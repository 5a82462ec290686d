/*
 * Runs the serial and Ethernet indicator managers end to end against an indicator played by the
 * test. A loopback TcpListener stands in for the indicator, and an Open connection row points the
 * manager at it, either directly or through a socat pseudo-terminal. The test writes command text
 * to the indicator stream, and the manager's Command events are collected in a shared list from
 * the manager's side. Handled sends an end marker and waits for it to come back, which acts as an
 * ordering barrier before the database rows, the Transactions table and the communication log are
 * checked. The last tests cover the options pages through their private handlers and the static
 * parse and validation rules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DIGI;
using IMS.Communication;
using NUnit.Framework;
using static IMS.Tests.PrivateMembers;

namespace IMS.Tests
{
	/// <summary>
	/// The indicator jobs. The indicator is a loopback socket of the test's: reached directly by
	/// EthernetManager, and through a socat pseudo-terminal (the serial port) by SerialManager.
	/// </summary>
	[TestFixture]
	public class CommunicationTests
	{
		/// <summary>
		/// device is the connection name that Command events carry; logged is the name written to
		/// Transactions (the pty path for serial, the bare address for Ethernet); table is the
		/// connection table whose AllowUpdate flag a test flips.
		/// </summary>
		private string db, folder, previousFolder, device, logged, table;
		private TcpListener listener;
		private Process socat;
		private NetworkStream indicator;
		private IDisposable manager;
		/// <summary>
		/// Filled by the manager's event handler and read by the test thread, so every access locks
		/// the list.
		/// </summary>
		private readonly List<string> commands = new List<string>();

		/// <summary>
		/// NUnit keeps one fixture instance for all its tests, so the fields are reset here to keep
		/// TearDown from disposing a previous test's manager, stream or process again.
		/// </summary>
		[SetUp]
		public void CreateDatabase()
		{
			commands.Clear();
			manager = null;
			indicator = null;
			socat = null;
			db = TestDatabase.Create();
			// 12 is the length of "Data Source=", so everything after that key is taken as the
			// database file path, and its folder becomes the working folder.
			folder = Path.GetDirectoryName(db.Substring(db.IndexOf("Data Source=") + 12));
			TestDatabase.AddPart(db, "A1", 10);
			TestDatabase.Execute(db, "UPDATE PartTable SET LotNumber = 'lot7', AltPartNumber = 'alt-9'");
			// Port 0 lets the system pick a free port; Start reads the chosen one back from
			// LocalEndpoint.
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// The managers write their communication logs in the working folder.
			previousFolder = Environment.CurrentDirectory;
			Environment.CurrentDirectory = folder;
		}

		[TearDown]
		public void Stop()
		{
			// The manager is disposed before the indicator stream closes, and only then is socat
			// waited for or killed.
			if (manager != null)
				manager.Dispose();
			if (indicator != null)
				indicator.Close();
			// socat ends once the socket closes.
			if (socat != null && !socat.WaitForExit(5000))
				socat.Kill();
			listener.Stop();
			Environment.CurrentDirectory = previousFolder;
		}

		/// <summary>
		/// Polls up to 1000 times at 10 ms (about ten seconds), then checks the condition once more
		/// so a late success still passes and a failure reads "timed out".
		/// </summary>
		private static void WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 1000 && !condition(); i++)
				Thread.Sleep(10);
			Assert.IsTrue(condition(), "timed out");
		}

		private void Record(string connection, char action, string idCode, string amount)
		{
			lock (commands)
				commands.Add(connection + "|" + action + idCode + "|" + amount);
		}

		/// <summary>
		/// Starts the manager of the kind on a connection row that is Open.
		/// </summary>
		private void Start(string kind, string allowUpdate)
		{
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			if (kind == "Serial")
			{
				// The pty link is created inside the test folder, and the serial manager reports
				// and logs it by that same path.
				device = logged = Path.Combine(folder, "ttyA");
				table = "SerialPortTable";
				// socat bridges a raw pseudo-terminal with echo disabled at the link path to the
				// test's listener, so bytes written to the indicator stream arrive at the serial
				// port and back.
				socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + device + " tcp:127.0.0.1:" + port) { UseShellExecute = false });
				// Both must hold before going on: socat has connected to the listener and the link
				// exists, so the manager cannot try to open a port that is not there yet.
				WaitFor(() => listener.Pending() && File.Exists(device));
				indicator = listener.AcceptTcpClient().GetStream();
				// The columns are port name, baud rate, parity, data bits, stop bits, indicator
				// type, state and AllowUpdate; the row is Open so the manager opens the port when
				// it is built.
				TestDatabase.Execute(db, "INSERT INTO SerialPortTable VALUES ('" + device + "', 9600, 'None', 8, '1', 'DC-190', 'Open', '" + allowUpdate + "')");
				SerialManager serial = new SerialManager(db, true, true);
				serial.Command += (sender, args) => Record(args.Connection, args.Action, args.IDCode, args.InventoryChangeAmount);
				manager = serial;
			}
			else
			{
				// Command events name the connection as address:port, while Transactions store
				// only the address.
				logged = "127.0.0.1";
				device = logged + ":" + port;
				table = "EthernetConnectionTable";
				TestDatabase.Execute(db, "INSERT INTO EthernetConnectionTable VALUES ('127.0.0.1', " + port + ", 'DC-190', 'Open', '" + allowUpdate + "')");
				EthernetManager ethernet = new EthernetManager(db, true, true);
				ethernet.Command += (sender, args) => Record(args.Connection, args.Action, args.IDCode, args.InventoryChangeAmount);
				manager = ethernet;
				// The Ethernet manager connects out to the listener, so the accept comes after the
				// manager is built and blocks until it has connected.
				indicator = listener.AcceptTcpClient().GetStream();
			}
			// A read that gets no reply fails after ten seconds instead of hanging the test.
			indicator.ReadTimeout = 10000;
		}

		private void Send(string command)
		{
			// A command is its action character followed by fields separated by \r, each field a
			// code character and its value; for example "-3A1\r220" is action '-', field 3 = "A1"
			// and field 2 = "20".
			byte[] bytes = Encoding.ASCII.GetBytes(command);
			indicator.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Waits until the manager has handled everything sent so far (commands are handled in
		/// order, and an unknown action is only reported), and returns the commands reported since
		/// the last call.
		/// </summary>
		private string[] Handled()
		{
			// '#' is not a known action, so the manager only reports it; since commands are
			// handled in order, seeing it reported means every earlier command has finished.
			Send("#3END\r\n");
			WaitFor(() => { lock (commands) return commands.Contains(device + "|#END|0"); });
			lock (commands)
			{
				// The end marker is the last entry, so it is dropped and everything before it is
				// returned.
				string[] handled = commands.GetRange(0, commands.Count - 1).ToArray();
				commands.Clear();
				return handled;
			}
		}

		private object Scalar(string sql)
		{
			return TestDatabase.Scalar(db, sql);
		}

		[TestCase("Serial"), TestCase("Ethernet")]
		public void AQueryIsReportedAndAnsweredWithThePartsFields(string kind)
		{
			Start(kind, "No");
			Send("?3A1\r\n");
			StringBuilder reply = new StringBuilder();
			// Five \r terminators split the text into six parts, so the loop stops once the fifth
			// reply field has arrived in full.
			while (reply.ToString().Split('\r').Length <= 5)
				reply.Append((char)indicator.ReadByte());
			// LOT7 and ALT-9 are the lot and alternate part number set in CreateDatabase, returned
			// upper-cased, each reply field ending with \r.
			Assert.AreEqual("11.500\rELOT7\r4.250\rMALT-9\rNPART A1\r", reply.ToString());
			Assert.AreEqual(new[] { device + "|?A1|0" }, Handled());
		}

		[TestCase("Serial"), TestCase("Ethernet")]
		public void StockChangesAreStoredLoggedAndUpdateTheWeightOnlyWhereAllowed(string kind)
		{
			Start(kind, "No");
			// With AllowUpdate No, the quantity field I5 raises the stock from 10 to 15, but the
			// weight field 12.75 is not applied.
			Send("+3A1\rI5\r12.75\rA40.5\rNbolt\r\n");
			Assert.AreEqual(new[] { device + "|+A1|5" }, Handled());
			Assert.AreEqual(15, Scalar("SELECT Inventory FROM PartTable"));
			Assert.AreEqual(1.5, Scalar("SELECT UnitWeightPer1000 FROM PartTable"));

			// The flag is changed under the running manager, and the next command already follows
			// it.
			TestDatabase.Execute(db, "UPDATE " + table + " SET AllowUpdate = 'Yes'");
			// 15 - 20 is clamped to 0, and with updates now allowed the field 12.75 sets the unit
			// weight to 2.75.
			Send("-3A1\r220\r12.75\r\n");
			Assert.AreEqual(new[] { device + "|-A1|20" }, Handled());
			Assert.AreEqual(0, Scalar("SELECT Inventory FROM PartTable"));
			Assert.AreEqual(2.75, Scalar("SELECT UnitWeightPer1000 FROM PartTable"));
			Assert.AreEqual(DateTime.Today, Scalar("SELECT LastDateAccessed FROM PartTable"));
			// The gross weight comes from field A (40.5) and is 0.0 when absent; the part name
			// comes from field N and is empty when absent.
			Assert.AreEqual(logged + "|A1|bolt|5|+|40.5;" + logged + "|A1||20|-|0.0", Scalar(
				"SELECT group_concat(Device || '|' || IDCode || '|' || PartName || '|' || Quantity || '|' || Action || '|' || GrossWeight, ';') FROM Transactions"));
			// The log is written to the working folder set in CreateDatabase, and it records the
			// command text without its trailing \r\n.
			StringAssert.Contains("Received: '-3A1\r220\r12.75' ", File.ReadAllText(kind + "Log.log"));
		}

		[TestCase("Serial"), TestCase("Ethernet")]
		public void AQueryForAPartWithNoWeightIsNotAnsweredAndLeavesThePartFree(string kind)
		{
			Start(kind, "No");
			// With no unit weight the query gets no reply, yet the following stock change must
			// still go through, so the part is not left held by the query.
			TestDatabase.Execute(db, "UPDATE PartTable SET UnitWeightPer1000 = NULL");
			Send("?3A1\r\n");
			Send("+3A1\rI5\r\n");
			Assert.AreEqual(new[] { device + "|?A1|0", device + "|+A1|5" }, Handled());
			Assert.AreEqual(15, Scalar("SELECT Inventory FROM PartTable"));
		}

		[TestCase("Serial"), TestCase("Ethernet")]
		public void AStockChangeIsLoggedWithABadWeightAndNotLoggedWhenTheDatabaseRejectsIt(string kind)
		{
			Start(kind, "No");
			// "A4x" is no number, yet the change is still stored, and the transaction is logged
			// with a gross weight of 0.0.
			Send("+3A1\rI5\rA4x\r\n");
			Assert.AreEqual(new[] { device + "|+A1|5" }, Handled());
			// The trigger aborts every PartTable update, so the next change fails in the database:
			// it is still reported, but the stock stays 15 and no second transaction row appears.
			TestDatabase.Execute(db, "CREATE TRIGGER Locked BEFORE UPDATE ON PartTable BEGIN SELECT RAISE(ABORT, 'locked'); END");
			Send("-3A1\rI2\r\n");
			Assert.AreEqual(new[] { device + "|-A1|2" }, Handled());
			Assert.AreEqual(15, Scalar("SELECT Inventory FROM PartTable"));
			Assert.AreEqual(logged + "|5|+|0.0", Scalar("SELECT group_concat(Device || '|' || Quantity || '|' || Action || '|' || GrossWeight, ';') FROM Transactions"));
		}

		[TestCase("Serial"), TestCase("Ethernet")]
		public void AMissingOrBadQuantityIsReportedAsInvalidAndChangesNothing(string kind)
		{
			Start(kind, "No");
			// No quantity field at all is reported as "No Quantity"; in the next command, field 2
			// holds "x5", which is reported as it stands.
			Send("+3A1\r\n");
			Send("-3A1\r2x5\r\n");
			Assert.AreEqual(new[] { "INVALID QUANTITY: " + device + "|+A1|No Quantity", "INVALID QUANTITY: " + device + "|-A1|x5" }, Handled());
			Assert.AreEqual(10, Scalar("SELECT Inventory FROM PartTable"));
			Assert.AreEqual(0, Scalar("SELECT COUNT(*) FROM Transactions"));
		}

		[Test]
		public void WithNoSerialRowsTheScannedPortsAreSavedClosed()
		{
			// No connection rows exist yet, so the ports the manager found are written to the
			// table as Closed rows; Connections lists each one as "name|Closed".
			SerialManager serial = new SerialManager(db, false, false);
			manager = serial;
			List<string> saved = new List<string>();
			foreach (string port in serial.Connections)
				saved.Add(port.Replace("|Closed", ""));
			// ifnull turns an empty table into "" so that it matches a join of no ports.
			Assert.AreEqual(string.Join(";", saved), Scalar("SELECT ifnull(group_concat(PortName, ';'), '') FROM SerialPortTable WHERE State = 'Closed'"));
			Assert.AreEqual(saved.Count, Scalar("SELECT COUNT(*) FROM SerialPortTable"));
		}

		[Test, Apartment(ApartmentState.STA)]
		public void OptionsPagesSaveOnOK()
		{
			// One Closed row in each connection table is what the options pages start from.
			TestDatabase.Execute(db, "INSERT INTO SerialPortTable VALUES ('COM9', 9600, 'None', 8, '1', 'DC-190', 'Closed', 'No')");
			TestDatabase.Execute(db, "INSERT INTO EthernetConnectionTable VALUES ('10.0.0.9', 4001, 'DC-190', 'Closed', 'No')");
			string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
			bool refusedEmpty = false;
			using (OptionForm options = new OptionForm(db))
			{
				// The user picks Communication > Ethernet, so that page's list is shown.
				options.Show();
				// The options form's private controls and handlers are reached by name through Get
				// and Click.
				TreeView tree = (TreeView)Get(options, "OptionTreeView");
				tree.SelectedNode = tree.Nodes[0].Nodes[1];
				object serial = Get(options, "serialPage"), ethernet = Get(options, "ethernetPage");
				((ComboBox)Get(serial, "BaudRateComboBox")).SelectedIndex = 6;
				((CheckBox)Get(serial, "AllowUpdateCheckBox")).Checked = true;
				// With 19200 baud chosen and AllowUpdate checked, Open All leaves the serial row
				// Open|Yes at that rate, as the final assert expects.
				Click(serial, "OpenAllButton_Click");

				CheckBox allowUpdate = (CheckBox)Get(ethernet, "AllowUpdateCheckBox");
				// The answers are taken in order: Yes to the delete confirmation, then the address
				// form (OK on empty fields must not close it, then filled in and OK), then OK on
				// the connection test result.
				using (Dialogs dialogs = new Dialogs(Dialogs.Click("Yes"), form =>
				{
					int closing = 0;
					form.FormClosing += delegate { closing++; };
					Dialogs.Click("OK")(form);
					// If no FormClosing fired, the form refused the empty address and port and
					// stayed open.
					refusedEmpty = closing == 0;
					form.Controls["AddressTextBox"].Text = "127.0.0.1";
					form.Controls["PortTextBox"].Text = port;
					Dialogs.Click("OK")(form);
				}, Dialogs.Click("OK")))
				{
					Click(ethernet, "DeleteButton_Click");
					// With no connection left, Allow Updates has no row to change.
					allowUpdate.Checked = !allowUpdate.Checked;
					Click(ethernet, "AddButton_Click");
					Click(ethernet, "TestButton_Click");
					Assert.AreEqual(new[] { "Delete: Are you sure want to delete the connection 10.0.0.9:4001?",
						"TCP/IP Address: ", "Ethernet Connect: Connection successful" }, dialogs.Seen);
				}
				// Disconnect All and Connect All bring the Ethernet row back to Open; unchecking
				// and rechecking AllowUpdate then stores Yes for the new row.
				Click(ethernet, "DisconnectAllButton_Click");
				Click(ethernet, "ConnectAllButton_Click");
				allowUpdate.Checked = false;
				allowUpdate.Checked = true;
				((TextBox)Get(Get(options, "userFieldLabelPage"), "UserField1LabelTextBox")).Text = "Colour";
				// OK saves every page; the asserts below read the database after the form is
				// disposed.
				Click(options, "OKButton_Click");
			}
			Assert.IsTrue(refusedEmpty, "the address form closed on an empty address and port");
			Assert.AreEqual("COM9|19200|Open|Yes", Scalar("SELECT PortName || '|' || BaudRate || '|' || State || '|' || AllowUpdate FROM SerialPortTable"));
			Assert.AreEqual("127.0.0.1|" + port + "|DC-190|Open|Yes", Scalar("SELECT group_concat(IPAddress || '|' || Port || '|' || IndicatorType || '|' || State || '|' || AllowUpdate) FROM EthernetConnectionTable"));
			Assert.AreEqual("Colour", Scalar("SELECT UserField1Label FROM UserFieldLabelTable"));
		}

		[Test]
		public void CommandsAndImportFieldsFollowTheirRules()
		{
			// The action is the first character, and an empty command gives a space.
			Assert.AreEqual('+', Parse.GetAction("+3A1\r25"));
			Assert.AreEqual(' ', Parse.GetAction(""));
			Assert.AreEqual("A1", Parse.GetField("+3A1\r25", '3'));
			Assert.AreEqual("5", Parse.GetField("+3A1\r25", '2'));
			// A field that is not present gives an empty string, just as an empty command does.
			Assert.AreEqual("", Parse.GetField("+3A1\r25", 'I'));
			Assert.AreEqual("", Parse.GetField("3A", '3'), "the action is no field");
			Assert.AreEqual("", Parse.GetField("", '3'));

			// The length limit is inclusive: 32 characters pass and 33 fail.
			Assert.IsTrue(FieldValidator.ValidateStringLength(new string('x', 32), 32));
			Assert.IsFalse(FieldValidator.ValidateStringLength(new string('x', 33), 32));
			// 2024 is a leap year and 2023 is not, so only the first 29 February is a real date.
			Assert.IsTrue(FieldValidator.ValidateDate("2024-02-29"));
			Assert.IsFalse(FieldValidator.ValidateDate("2023-02-29"));
			// ValidateLong accepts exactly the 32-bit int range: -2147483648 passes, while
			// 2147483648 and any fraction fail.
			Assert.IsTrue(FieldValidator.ValidateLong("-2147483648"));
			Assert.IsFalse(FieldValidator.ValidateLong("2147483648"));
			Assert.IsFalse(FieldValidator.ValidateLong("1.5"));
			// Thousands separators are accepted, but a second decimal point is not.
			Assert.IsTrue(FieldValidator.ValidateDouble("1,234.5"));
			Assert.IsFalse(FieldValidator.ValidateDouble("1.2.3"));
			Assert.IsTrue(FieldValidator.ValidateFloat("0.25"));
			Assert.IsFalse(FieldValidator.ValidateFloat("abc"));
		}
	}
}
