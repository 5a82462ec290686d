/*
 * Checks the database table wrappers directly against a fresh test database that holds part A1
 * with a stock of 10. Each test builds a wrapper from the connection string, calls one method, and
 * reads the result back with plain SQL through TestDatabase. The tests cover stock and weight
 * updates, the transaction log, saved serial ports, AllowUpdate lookups, recovery after a failed
 * statement, and concurrent stock changes.
 */
using System;
using System.Collections;
using System.IO.Ports;
using IMS.Database;
using NUnit.Framework;
using Sax.Communications;

namespace IMS.Tests
{
	[TestFixture]
	public class DataLayerTests
	{
		private string db;

		[SetUp]
		public void CreateDatabase()
		{
			db = TestDatabase.Create();
			TestDatabase.AddPart(db, "A1", 10);
		}

		private int Inventory(string idCode)
		{
			// The ID is pasted into the SQL; the cast expects the Inventory column to come back as
			// an int.
			return (int)TestDatabase.Scalar(db, "SELECT Inventory FROM PartTable WHERE IDCode = '" + idCode + "'");
		}

		[Test]
		public void UpdateInventoryAddsSubtractsAndStopsAtZero()
		{
			// 10 + 5 = 15, then 15 - 3 = 12; the unknown action '*' leaves 12 unchanged; 12 - 50
			// stops at 0; and an unknown ID code adds no row.
			new PartTable(db).UpdateInventory("A1", 5, '+');
			Assert.AreEqual(15, Inventory("A1"));
			new PartTable(db).UpdateInventory("A1", 3, '-');
			Assert.AreEqual(12, Inventory("A1"));
			new PartTable(db).UpdateInventory("A1", 4, '*');
			Assert.AreEqual(12, Inventory("A1"));
			Assert.AreEqual(DateTime.Today, TestDatabase.Scalar(db, "SELECT LastDateAccessed FROM PartTable WHERE IDCode = 'A1'"));
			new PartTable(db).UpdateInventory("A1", 50, '-');
			Assert.AreEqual(0, Inventory("A1"));
			new PartTable(db).UpdateInventory("NONE", 5, '+');
			Assert.AreEqual(1, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
		}

		[Test]
		public void UpdateSetsTheWeightAndIgnoresANegativeOne()
		{
			PartTable parts = new PartTable(db);
			parts.Update("A1", 2.75);
			// The negative weight is ignored, so 2.75 stays; the wrapper is disposed before the
			// value is read back.
			parts.Update("A1", -1);
			parts.Dispose();
			Assert.AreEqual(2.75, TestDatabase.Scalar(db, "SELECT UnitWeightPer1000 FROM PartTable WHERE IDCode = 'A1'"));
		}

		[Test]
		public void TransactionTableAddsOneRowOfTheSevenValues()
		{
			// Six values are passed, and the seventh, the Date column, is filled by the table with
			// the current time.
			new TransactionTable(db).Add("COM1", "A1", "Part A1", 3, '+', 12.5);
			Assert.AreEqual("COM1|A1|Part A1|3|+|12.5", TestDatabase.Scalar(db,
				"SELECT Device || '|' || IDCode || '|' || PartName || '|' || Quantity || '|' || Action || '|' || GrossWeight FROM Transactions"));
			// The stored date is parsed with the invariant culture and must lie within a minute of
			// now.
			DateTime logged = DateTime.Parse((string)TestDatabase.Scalar(db, "SELECT [Date] FROM Transactions"), System.Globalization.CultureInfo.InvariantCulture);
			Assert.Less((DateTime.Now - logged).TotalMinutes, 1);
		}

		[Test]
		public void SavedSerialConnectionsAreClosedDC190PortsWithoutUpdates()
		{
			SerialConnection connection = new SerialConnection();
			// Only port name, baud rate, parity, data bits and stop bits come from the options;
			// indicator type DC-190, state Closed and AllowUpdate No are set by the save itself.
			connection.Options = new SerialOptions("COM3", 19200, Parity.Even, 7, CommStopBits.Two, false, false, false, false, false, false);
			new SerialConnectionTable(db).SaveConnections(new ArrayList { connection });
			Assert.AreEqual("COM3|19200|Even|7|2|DC-190|Closed|No", TestDatabase.Scalar(db,
				"SELECT PortName || '|' || BaudRate || '|' || Parity || '|' || DataBits || '|' || StopBits || '|' || IndicatorType || '|' || State || '|' || AllowUpdate FROM SerialPortTable"));
			Assert.IsFalse(new SerialConnectionTable(db).CanUpdate("COM3"));
		}

		[Test]
		public void TransactionTableAddsAgainAfterAFailedInsert()
		{
			TransactionTable log = new TransactionTable(db);
			// With the table renamed the insert must throw; the same instance must then insert
			// normally once the name is restored, leaving exactly one row.
			TestDatabase.Execute(db, "ALTER TABLE Transactions RENAME TO OldTransactions");
			Assert.Catch(delegate { log.Add("COM1", "A1", "Part A1", 3, '+', 12.5); });
			TestDatabase.Execute(db, "ALTER TABLE OldTransactions RENAME TO Transactions");
			log.Add("COM1", "A1", "Part A1", 2, '-', 10.0);
			Assert.AreEqual(1, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM Transactions"));
		}

		[Test]
		public void SerialConnectionTableWorksAfterSavingAPortThatExists()
		{
			// The existing COM3 row makes the save throw, but the same instance still answers
			// CanUpdate from that row's Yes.
			TestDatabase.Execute(db, "INSERT INTO SerialPortTable (PortName, AllowUpdate) VALUES ('COM3', 'Yes')");
			SerialConnection connection = new SerialConnection();
			connection.Options = new SerialOptions("COM3", 9600, Parity.None, 8, CommStopBits.One, false, false, false, false, false, false);
			SerialConnectionTable table = new SerialConnectionTable(db);
			Assert.Catch(delegate { table.SaveConnections(new ArrayList { connection }); });
			Assert.IsTrue(table.CanUpdate("COM3"));
		}

		[Test]
		public void CanUpdateOnlyWhereTheConnectionAllowsIt()
		{
			TestDatabase.Execute(db, "INSERT INTO SerialPortTable (PortName, AllowUpdate) VALUES ('COM1', 'Yes')");
			// Ethernet rows are looked up by address alone; a port or address with no row gives
			// false.
			TestDatabase.Execute(db, "INSERT INTO EthernetConnectionTable (IPAddress, Port, AllowUpdate) VALUES ('127.0.0.1', 5000, 'Yes')");
			TestDatabase.Execute(db, "INSERT INTO EthernetConnectionTable (IPAddress, Port, AllowUpdate) VALUES ('127.0.0.2', 5000, 'No')");
			Assert.IsTrue(new SerialConnectionTable(db).CanUpdate("COM1"));
			Assert.IsFalse(new SerialConnectionTable(db).CanUpdate("COM2"));
			Assert.IsTrue(new EthernetConnectionTable(db).CanUpdate("127.0.0.1"));
			Assert.IsFalse(new EthernetConnectionTable(db).CanUpdate("127.0.0.2"));
			Assert.IsFalse(new EthernetConnectionTable(db).CanUpdate("127.0.0.3"));
		}

		[Test]
		public void StockChangesMadeAtOnceFromTwoIndicatorsAreAllKept()
		{
			// The serial and the Ethernet monitor threads each change stock through a PartTable of
			// their own.
			System.Threading.Thread[] indicators = new System.Threading.Thread[2];
			// Two threads each add 1 twenty times: 10 + 2 × 20 = 50, so any lost update shows up
			// as a lower count.
			for (int i = 0; i < indicators.Length; i++)
			{
				indicators[i] = new System.Threading.Thread(() =>
				{
					for (int n = 0; n < 20; n++)
					{
						PartTable part = new PartTable(db);
						part.UpdateInventory("A1", 1, '+');
						part.Dispose();
					}
				});
				indicators[i].Start();
			}
			foreach (System.Threading.Thread indicator in indicators)
				indicator.Join();
			Assert.AreEqual(50, Inventory("A1"));
		}
	}
}
