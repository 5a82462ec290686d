/*
 * Reads the configured TCP indicator connections from the database, opens those marked "Open" on
 * pool threads, and then polls each open connection on a dedicated monitor thread for
 * CRLF-terminated commands. Each command with an action and an ID code raises a Command event.
 * '+', '-' and '*' also update the part and its inventory and may be logged as a transaction,
 * while '?' queues a pool job that writes part data back to the indicator. Two lock-guarded
 * counters let the constructor wait for every open attempt, and let the monitor thread wait for
 * pending replies before it exits.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Data.OleDb;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;
using Sax.Communications;
using RLWS.Application.Logging;
using IMS.Database;

namespace IMS.Communication
{
	public class EthernetManager : IDisposable
	{
		/// <summary>
		/// Connection is "ip:port", prefixed with "INVALID QUANTITY: " when the quantity failed
		/// validation. InventoryChangeAmount is the raw text: "0" for actions without a quantity,
		/// or "No Quantity" when none was sent.
		/// </summary>
		public class CommandEventArgs : EventArgs
		{
			public readonly string Connection;
			public readonly char Action;
			public readonly string IDCode;
			public readonly string InventoryChangeAmount;
			
			public CommandEventArgs(string strConnection, char chaAction, string strIDCode, string intInventoryChangeAmount)
			{
				Connection = strConnection;
				Action = chaAction;
				IDCode = strIDCode;
				InventoryChangeAmount = intInventoryChangeAmount;
			}
			
		}
		
		public delegate void CommandEventHandler(object sender, CommandEventArgs args);
		
		private CommandEventHandler CommandEventHandlerDelegate;
		
		/// <summary>
		/// Handlers are stored in a private delegate and invoked on the monitor thread, not the UI
		/// thread, so Windows Forms subscribers must marshal before touching controls.
		/// </summary>
		public event CommandEventHandler Command
		{
			add
			{
				CommandEventHandlerDelegate += value;
			}
			remove
			{
				CommandEventHandlerDelegate -= value;
			}
		}
		
		protected virtual void OnCommand(CommandEventArgs e)
		{
			if (CommandEventHandlerDelegate != null)
			{
				CommandEventHandlerDelegate(this, e);
			}
		}
		
		/// <summary>
		/// These are parallel lists: entry n of indicatorType belongs to the connection at entry n
		/// of connections, and both include connections that were never opened.
		/// </summary>
		private ArrayList connections = new ArrayList();
		private ArrayList indicatorType = new ArrayList();

		private ManualResetEvent exitEvent = new ManualResetEvent(false);
		private Thread monitorThread = null;

		/// <summary>
		/// openingCount counts queued open attempts that have not finished and is guarded by
		/// threadCountObject; sendingPartDataCount counts queued '?' replies that have not finished
		/// and is guarded by syncObject.
		/// </summary>
		private int openingCount = 0;
		private int sendingPartDataCount = 0;
		
		private string dbConnectionString = string.Empty;
		private TransactionTable transactionTable = null;

		private object syncObject = new object();
		private object threadCountObject = new object();

		/// <summary>
		/// Stays null unless comm logging was requested; the monitor and pool threads share it, so
		/// every use locks on it.
		/// </summary>
		private FileLogger ethernetLog = null;
		
		/// <summary>
		/// Connections are opened and awaited before the monitor thread starts, so the monitor
		/// never iterates the lists while they are being filled. The constructor blocks until each
		/// open attempt ends, including any error box still waiting to be dismissed.
		/// </summary>
		public EthernetManager(string connectionInfo, bool logOn, bool commLogOn)
		{
			this.dbConnectionString = connectionInfo;
			if (logOn == true)
			{
				this.transactionTable = new TransactionTable(connectionInfo);
			}
			if (commLogOn == true)
			{
				this.ethernetLog = new FileLogger();
			}
			this.InitializeConnections();
            monitorThread = new Thread(new ThreadStart(MonitorThread));
			monitorThread.Name = "Ethernet Monitor Thread";
			monitorThread.Start();
		}

		/// <summary>
		/// Joining the monitor thread also waits for pending part-data replies, so connections are
		/// closed only after every reply has finished writing.
		/// </summary>
		public void Dispose()
		{
			exitEvent.Set();

			monitorThread.Join();

			foreach (TcpClientConnection conn in this.connections)
			{
				if (conn.IsOpen == true)
				{
					conn.Close();
				}
			}
			
			if (this.transactionTable != null)
			{
				this.transactionTable.Dispose();
			}
		}

		/// <summary>
		/// Every row adds a connection and an indicator-type entry, but only rows whose State is
		/// "Open" are connected. A non-numeric Port throws out of the constructor once the reader
		/// is closed.
		/// </summary>
		private void InitializeConnections()
		{
			EthernetConnectionTable ethernetConnectionTable = new EthernetConnectionTable(this.dbConnectionString);
			OleDbDataReader ethernetConnectionReader = ethernetConnectionTable.GetConnectionData();

			WaitCallback waitCallback = new WaitCallback(this.OpenConnection);

			try
			{
				while (ethernetConnectionReader.Read() == true)
				{
					TcpClientConnection connection = new TcpClientConnection();
					connection.SetIPAddress(ethernetConnectionReader["IPAddress"].ToString());
					connection.SetPort(int.Parse(ethernetConnectionReader["Port"].ToString(), CultureInfo.InvariantCulture));

					if (ethernetConnectionReader["State"].ToString() == "Open")
					{
						// The count is raised before queuing so the wait loop below cannot see
						// zero while a queued open has not yet started.
						lock(this.threadCountObject)
						{
							this.openingCount++;
						}

						ThreadPool.QueueUserWorkItem(waitCallback, connection);
					}

					indicatorType.Add(ethernetConnectionReader["IndicatorType"].ToString());
					connections.Add(connection);
				}
			}
			finally
			{
				// Closed also when a row fails, e.g. a malformed port.
				ethernetConnectionReader.Close();
				ethernetConnectionTable.Dispose();
			}

			bool allConnectionsAttempted = false;

			// Polls every 10 ms until each queued OpenConnection has decremented the count; with
			// no "Open" rows the loop ends after one sleep.
			while (allConnectionsAttempted == false)
			{
				Thread.Sleep(10);
				lock(this.threadCountObject)
				{
					if (this.openingCount == 0)
					{
						allConnectionsAttempted = true;
					}
				}
			}

			connections.TrimToSize();
		}

		/// <summary>
		/// Runs on a pool thread. A failed connect shows a desktop-only message box, and the count
		/// is decremented only after that box is dismissed. The connection stays in the list, and
		/// the monitor skips it while IsOpen is false.
		/// </summary>
		private void OpenConnection(object connection)
		{
			TcpClientConnection conn = (TcpClientConnection)connection;

			try
			{
				conn.Connect();
			}
			catch (Exception exception)
			{
				MessageBox.Show("Error opening " + conn.GetIPAddress() + ":" + conn.GetPort().ToString(CultureInfo.InvariantCulture) + ":\n" + exception.Message, "Ethernet Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}

			lock(this.threadCountObject)
			{
				this.openingCount--;
			}
		}

		/// <summary>
		/// Each pass waits up to 10 ms on exitEvent, then reads at most one line from each open
		/// connection in list order. Database work and event handlers run inline, so a slow handler
		/// delays every connection.
		/// </summary>
		private void MonitorThread()
		{
			while (this.exitEvent.WaitOne(10, false) == false)
			{
				// Matches conn to its indicatorType entry, so it is incremented for closed
				// connections too.
				int connectionCounter = 0;
				foreach (TcpClientConnection conn in connections)
				{
					if ((conn.IsOpen == true) && (this.GetCommand(conn, out string command) == true))
					{
						char commandToken = DIGI.Parse.GetAction(command);
						string idCode = DIGI.Parse.GetField(command, '3');
						// Stays "0" for actions that carry no quantity, such as '?'.
						string quantity = "0";

						bool invalidQuantity = false;

						switch(commandToken)
						{
							case '+' :
							case '-' :
							case '*' :
							{
								// Field '2' is tried first, then field 'I'. With neither present
								// the text becomes "No Quantity", which also fails the parse
								// below.
								quantity = DIGI.Parse.GetField(command, '2');
								if (quantity.Length == 0)
								{
									quantity = DIGI.Parse.GetField(command, 'I');
									if (quantity.Length == 0)
									{
										invalidQuantity = true;
										quantity = "No Quantity";
									}
								}
								try
								{
									// The parse only validates: "12" passes, while "1.5" or "abc"
									// marks the quantity invalid, so the event carries the INVALID
									// QUANTITY prefix and inventory is left unchanged.
									int.Parse(quantity, CultureInfo.InvariantCulture);
								}
								catch(Exception)
								{
									invalidQuantity = true;
								}

								double upc;
								try
								{
									upc = double.Parse(DIGI.Parse.GetField(command, '1'), CultureInfo.InvariantCulture);
								}
								catch(Exception)
								{
									// A missing or non-numeric field '1' is passed on as -1.
									upc = -1;
								}
								// The part update runs even when the quantity is invalid, but only
								// if the connection table allows updates for this IP address.
								EthernetConnectionTable ethernetConnectionTable = new EthernetConnectionTable(this.dbConnectionString);
								if (ethernetConnectionTable.CanUpdate(conn.GetIPAddress()))
								{
									PartTable partTable = new PartTable(this.dbConnectionString);
									partTable.Update(idCode, upc);
									partTable.Dispose();
								}
								ethernetConnectionTable.Dispose();

								break;
							}
						}

						// A blank action or an empty field '3' raises no event and skips the
						// inventory change, although the part update above has already run.
						if ((commandToken != ' ') && (idCode.Length != 0))
						{
							if (invalidQuantity)
							{
								this.OnCommand(new CommandEventArgs("INVALID QUANTITY: " + conn.GetIPAddress() + ":" + conn.GetPort().ToString(CultureInfo.InvariantCulture), commandToken, idCode, quantity));
							}
							else
							{
								this.OnCommand(new CommandEventArgs(conn.GetIPAddress() + ":" + conn.GetPort().ToString(CultureInfo.InvariantCulture), commandToken, idCode, quantity));
								// '?' is answered on a pool thread because SendPartData sleeps
								// five times for 1250 ms (6.25 s), which would stall polling of
								// every connection.
								if (commandToken == '?')
								{
									lock(this.syncObject)
									{
										// Counted before queuing so the shutdown wait cannot end
										// while this reply is still queued.
										this.sendingPartDataCount++;
									}

									EthernetData data = new EthernetData(conn, this.indicatorType[connectionCounter].ToString(), idCode);
									WaitCallback partDataCallback = new WaitCallback(this.SendPartData);
									ThreadPool.QueueUserWorkItem(partDataCallback, data);
								}
								else
								{
									switch(commandToken)
									{
										case '+' :
										case '-' :
										case '*' :
										{
											PartTable partTable = new PartTable(this.dbConnectionString);
											bool updated = true;
											try
											{
												// The quantity was validated above, so a thrown
												// exception here comes from the database update.
												partTable.UpdateInventory(idCode, int.Parse(quantity, CultureInfo.InvariantCulture), commandToken);
											}
											catch(Exception)
											{
												// A change the database rejects is not logged as a transaction.
												updated = false;
											}
											partTable.Dispose();

											if (updated && this.transactionTable != null)
											{
												// A missing or non-numeric price field 'A' is logged as 0.0.
												double price;
												if (double.TryParse(DIGI.Parse.GetField(command, 'A'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out price) == false)
												{
													price = 0.0;
												}
												string operatorID = DIGI.Parse.GetField(command, 'N');
												this.transactionTable.Add(conn.GetIPAddress(), idCode, operatorID, int.Parse(quantity, CultureInfo.InvariantCulture), commandToken, price);
											}
											break;
										}
									}
								}
							}
						}
					}
					connectionCounter++;
				}
			}
			
			// After exit is signalled, this waits until every queued SendPartData has finished.
			bool done;
			do
			{
				Thread.Sleep(10);
				lock(this.syncObject)
				{
					done = (this.sendingPartDataCount > 0) ? false : true;
				}
			}
			while (done == false);
		}

		/// <summary>
		/// Returns true only when CRLF was found within 512 characters; a line without it yields
		/// false and no command is processed.
		/// </summary>
		private bool GetCommand(TcpClientConnection connection, out string command)
		{
			bool endCharFound = false;

			command = connection.ReadUntil(512, "\r\n", out endCharFound);
			
			if (endCharFound && this.ethernetLog != null)
			{
				// Locked, as part-data replies log from pool threads.
				lock(this.ethernetLog)
				{
					// The log is opened and closed per entry, so the lock covers the whole
					// open-write-close sequence.
					this.ethernetLog.Open("EthernetLog.log");
					this.ethernetLog.Log("Received: '" + command + "' FROM '" + connection.GetIPAddress() + ":" + connection.GetPort().ToString());
					this.ethernetLog.Close();
				}
			}

			return endCharFound;
		}

		/// <summary>
		/// For a found part, writes five CR-terminated fields in order: '1' with column 5, 'E'
		/// LotNumber, '4' with column 6, 'M' AltPartNumber and 'N' PartName, with text upper-cased
		/// and a 1250 ms pause after each. The count is decremented on the error return and at the
		/// end.
		/// </summary>
		private void SendPartData(object data)
		{
			EthernetData connectionData = (EthernetData)data;
			TcpClientConnection connection = connectionData.connection;
			string idCode = connectionData.idCode;
			// The reference is copied out before Dispose clears the field; the connection itself
			// stays open.
			connectionData.Dispose();

			PartTable partTable = null;
			OleDbDataReader part = null;

			try
			{
				partTable = new PartTable(this.dbConnectionString);
				part = partTable.GetPart(idCode);
			}
			catch(Exception exception)
			{
				// The return below skips the later Dispose, so a table created before GetPart
				// failed is disposed here.
				if (partTable != null)
				{
					partTable.Dispose();
				}
				if (this.ethernetLog != null)
				{
					lock(this.ethernetLog)
					{
						this.ethernetLog.Open("EthernetLog.log");
						this.ethernetLog.Log("Part '" + idCode + "' not read: " + exception.Message);
						this.ethernetLog.Close();
					}
				}
				lock(this.syncObject)
				{
					sendingPartDataCount--;
				}
				return;
			}
			

			try
			{
				if (part.Read() == true)
				{
				    double retailPrice = part.GetDouble(5);
				    // Formats to three decimals with no leading zero: 12.5 becomes "12.500" and
				    // 0.5 becomes ".500".
				    string pro = string.Format(CultureInfo.InvariantCulture, "{0:.000}", retailPrice);

				    string lotNumber = part["LotNumber"].ToString().ToUpper(CultureInfo.InvariantCulture);

				    double promoPrice = part.GetDouble(6);
				    string rtl = string.Format(CultureInfo.InvariantCulture, "{0:.000}", promoPrice);
			    
				    string description = part["AltPartNumber"].ToString().ToUpper(CultureInfo.InvariantCulture);
				    string descriptionLine2 = part["PartName"].ToString().ToUpper(CultureInfo.InvariantCulture);

					// Closed before the writes so the reader is not held through the 6.25 s reply.
					part.Close();

					connection.Write('1' + pro + '\r');
					Thread.Sleep(1250);
					connection.Write('E' + lotNumber + '\r');
					Thread.Sleep(1250);
					connection.Write('4' + rtl + '\r');
					Thread.Sleep(1250);
					connection.Write('M' + description + '\r');
					Thread.Sleep(1250);
					connection.Write('N' + descriptionLine2 + '\r');
					Thread.Sleep(1250);

					if (this.ethernetLog != null)
					{
						lock(this.ethernetLog)
						{
							this.ethernetLog.Open("EthernetLog.log");
							this.ethernetLog.Log("Sent:\n");
							this.ethernetLog.Log("\t" + '1' + pro + "<CR>");
							this.ethernetLog.Log("\t" + 'E' + lotNumber + "<CR>");
							this.ethernetLog.Log("\t" + '4' + rtl + "<CR>");
							this.ethernetLog.Log("\t" + 'M' + description + "<CR>");
							this.ethernetLog.Log("\t" + 'N' + descriptionLine2 + "<CR>");
							this.ethernetLog.Close();
						}
					}
				}
				else
				{
					part.Close();
				}
			}
			catch(Exception)
			{
				// A part field that cannot be read, such as a null weight, or a connection that
				// fails while replying ends the reply.
				part.Close();
			}

			// Reached after a found part, a missing part and a caught read or write failure alike.
			partTable.Dispose();

			lock(this.syncObject)
			{
				sendingPartDataCount--;
			}
		}

		/// <summary>
		/// Builds a new list of "ip:port|Open" or "ip:port|Closed" strings in configuration order;
		/// changing it does not affect the managed connections.
		/// </summary>
		public ArrayList Connections
		{
			get
			{
					ArrayList connectionList = new ArrayList();
					foreach (TcpClientConnection conn in this.connections)
					{
						string state = (conn.IsOpen == true) ? "Open" : "Closed";
						connectionList.Add(conn.GetIPAddress() + ":" + conn.GetPort().ToString(NumberFormatInfo.InvariantInfo) + "|" + state);
					}
					connectionList.TrimToSize();
					return connectionList;
			}
		}
	}
}
