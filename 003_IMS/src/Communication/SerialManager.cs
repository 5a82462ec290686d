using System;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Globalization;
using System.Threading;
using System.Collections;

using Sax.Communications;		// For communication with the indictator

using IMS.Database;
using RLWS.Application.Database;
using RLWS.Application.Logging;

namespace IMS.Communication
{
	/// <summary>
	/// Owns the serial connections loaded from SerialPortTable and a background thread that polls
	/// them for indicator commands. Dispose must be called to stop the thread and close the ports.
	/// </summary>
	public class SerialManager : IDisposable
	{
		#region Private Data
		private ArrayList connections			= new ArrayList();
		/// <summary>
		/// Parallel to connections: the entry at index i is the indicator type of connection i, so
		/// both lists must be added to together.
		/// </summary>
		private ArrayList indicatorType			= new ArrayList();
		private ManualResetEvent exitEvent		= new ManualResetEvent(false);
		private Thread monitorThread			= null;

		/// <summary>
		/// Number of queued SendPartData work items still running; guarded by syncObject and
		/// drained before the monitor thread exits.
		/// </summary>
		private int sendingPartDataCount		= 0;

		private string dbConnectionString		= String.Empty;
		private TransactionTable transactionTable = null;

		private Object syncObject				= new object();

		private FileLogger serialLog			= null;

		#endregion

		/// <summary>
		/// Monitors the serial port for zero requests.
		/// </summary>
		public SerialManager(string connectionInfo, bool logOn, bool commLogOn)
		{
			// Save the connection info
			dbConnectionString = connectionInfo;

			// Start the log
			if(logOn)
				transactionTable = new TransactionTable(connectionInfo);

			// Open Com Port Log
			if(commLogOn)
				serialLog = new FileLogger();

			// Initialize the connections data
			InitializeConnections();

			// Prep the monitor thread
			monitorThread = new Thread(new ThreadStart(MonitorThread));
			// The thread is started from the constructor, so connections and logging must be set
			// up before this point.
			monitorThread.Name = "Serial Monitor Thread";
			monitorThread.Start();
		}

		public void Dispose()
		{
			// Close the connections
			exitEvent.Set();
			// Join before closing ports so the monitor loop and any pending part transfers stop
			// using the connections first.
			monitorThread.Join();

			foreach(SerialConnection connection in connections) 
			{
				if(connection.IsOpen)
					connection.Close();

				connection.Dispose();
			}

			// Release data member
			if(transactionTable != null)
				transactionTable.Dispose();
		}

		#region Process Communications
		private void InitializeConnections()
		{
			// Get the table of connections and prepare the connection objects
			SerialConnectionTable table		= new SerialConnectionTable(dbConnectionString);
			OleDbDataReader reader			= table.GetConnectionData();

			while(reader.Read())
			{
				SerialConnection connection	= new SerialConnection();

				// Only the port settings come from the table; the six trailing flags are always
				// false here.
				connection.Options			= new SerialOptions(reader["PortName"].ToString(),
				                                                int.Parse(reader["BaudRate"].ToString(), CultureInfo.InvariantCulture),
				                                                SerialConvert.StringToParity(reader["Parity"].ToString()),
				                                                int.Parse(reader["DataBits"].ToString(), CultureInfo.InvariantCulture),
				                                                SerialConvert.StringToCommStopBits(reader["StopBits"].ToString()),
				                                                false, false, false, false, false, false);

				// Connection read time out
				connection.ReadTimeOut = 25;

				// Open if necessary
				if(reader["State"].ToString() == "Open")
				{
					// A port that fails to open stays in the list closed, so indexes still line up
					// with indicatorType.
					try
					{
						connection.Open();
					}
					catch (Exception e)
					{
						MessageBox.Show("Error opening " + connection.Options.PortName + ":\n" + e.Message 
									  + "\n\nVerify that the port is not being used by another application", "Open Error");
					}
				}

				// Add both entries together, including for ports that failed to open, to keep the
				// lists parallel.
				indicatorType.Add(reader["IndicatorType"].ToString());
				connections.Add(connection);
			}

			table.Dispose();
			reader.Close();

			// If no connections were loaded, try to scan the ports for an indicator
			if(connections.Count == 0)
			{
				// Scanned connections get no indicatorType entries, so indicatorType stays empty
				// while connections does not until the next start. Rows are saved with State
				// "Closed", so they are not opened on that start either.
				SerialPortScanner scanner = new SerialPortScanner();
				scanner.Scan(connections);

				// Save the results
				SerialConnectionTable connectionTable = new SerialConnectionTable(dbConnectionString);
				connectionTable.SaveConnections(connections);
				connectionTable.Dispose();
				return;
			}

			// Trim excess space from array lists
			connections.TrimToSize();
		}

		private void MonitorThread()
		{
		     while(true)
			 {  
				// Waiting on the exit event with a 10 ms timeout both paces the polling loop and
				// lets Dispose end it promptly.
				if(exitEvent.WaitOne(10, false)) break;

				// Tracks the position in connections so the matching entry in indicatorType can be
				// found.
				int connectionIndex = 0;

				foreach(SerialConnection connection in connections)
				{
					// Process as many open connections as possible
					if(connection.IsOpen)
					{
						// If data is retrieved from the connection, parse it
						string data;

						if(GetCommand(connection, out data))
						{
							// Parse the command
							char action		= DIGI.Parse.GetAction(data);
							// Field '3' carries the part ID; an empty ID means the command is
							// ignored below.
							string idCode	= DIGI.Parse.GetField(data, '3');
							string strQuantity = "0";
							bool invalidQuantityError = false;

							// Try to get the quantity
							if((action == '+') || (action == '-') || (action == '*'))
							{
								// The quantity is taken from field '2' first and falls back to
								// field 'I'.
								strQuantity = DIGI.Parse.GetField(data, '2');
								if(strQuantity.Length == 0)
								{
									// Zero requests are transmitted to the DataLink as '?' commands.
									// An INT keypress sends the INT command as '2'.
									// An IDK keypress sends the IdK command as 'I'
									strQuantity = DIGI.Parse.GetField(data, 'I');
									if(strQuantity.Length == 0)
									{
										invalidQuantityError = true;
										strQuantity = "No Quantity";
									}
								}

								// Do some error checking on the quantity
								try
								{
									// Parsed only to validate; a failure marks the command as
									// invalid instead of throwing out of the thread.
									int.Parse(strQuantity, CultureInfo.InvariantCulture);
								}
								catch(System.Exception)
								{
									// Could not convert to an integer
									invalidQuantityError = true;
								}

								// Try to get the CWEI weight
								double unitWeightPer1000	= -1.0;
								try
								{
									// If field '1' is missing or not a number, the weight stays at
									// -1, and PartTable.Update then skips it.
									unitWeightPer1000		= double.Parse(DIGI.Parse.GetField(data, '1'), CultureInfo.InvariantCulture);
								}
								catch(System.Exception)
								{
								}

								// Check to see if we are allowed to replace the CWEI weight
								SerialConnectionTable buffer = new SerialConnectionTable(dbConnectionString);

								// The weight is replaced only when the port's AllowUpdate column
								// is "Yes". This runs even when the quantity is invalid.
								if(buffer.CanUpdate(connection.Options.PortName))
								{
									// Only updates the weight if it is not negative
									PartTable part	= new PartTable(dbConnectionString);
									part.Update(idCode, unitWeightPer1000);
									
									// Clean up
									part.Dispose();
								}
								buffer.Dispose();
							}

							if((action != ' ') && (idCode.Length > 0))
							{
								// Invalid quantities are still reported through the event, tagged
								// in the connection text, but inventory is not changed.
								if(invalidQuantityError)
									OnCommand(new CommandEventArgs("INVALID QUANTITY: " + connection.Options.PortName, action, idCode, strQuantity));
								else
								{
									OnCommand(new CommandEventArgs(connection.Options.PortName, action, idCode, strQuantity));

									if(action == '?')
									{
										// The counter is raised before queuing, so the shutdown
										// wait cannot miss a transfer that has not started yet.
										lock(syncObject)
										{
											sendingPartDataCount++;
										}

										// Start a thread to send the information
										SerialData transferData	= new SerialData(connection,
									                                              indicatorType[connectionIndex].ToString(),
									                                              idCode);
										WaitCallback callBack	= new WaitCallback(SendPartData);
										ThreadPool.QueueUserWorkItem(callBack, transferData);
									}
									else if ((action == '+') || (action == '-') || (action == '*'))
									{
										// Update the inventory data
										PartTable part			= new PartTable(dbConnectionString);
										bool updated			= true;
										try
										{
											// strQuantity was validated above, so this parse cannot
											// fail here.
											part.UpdateInventory(idCode, int.Parse(strQuantity, CultureInfo.InvariantCulture), action);
										}
										catch(System.Exception)
										{
											// A change the database rejects is not logged
											updated				= false;
										}

										part.Dispose();

										// See if we are logging data
										if(updated && (transactionTable != null))
										{
											// If the gross weight field 'A' is missing or not a
											// number, the log records 0.0.
											double grossWeight;
											if(!double.TryParse(DIGI.Parse.GetField(data, 'A'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out grossWeight))
												grossWeight				= 0.0;

											string partName			= DIGI.Parse.GetField(data, 'N');
												
											transactionTable.Add(connection.Options.PortName,
																 idCode,
																 partName,
																 int.Parse(strQuantity, CultureInfo.InvariantCulture),
																 action,
																 grossWeight);
										}
									}
								}
							}		
						}
					}

					// Incremented for every connection, open or not, so it stays aligned with
					// indicatorType.
					connectionIndex++;
				}
			}

			// Wait for outstanding transfer threads to finish
			while (true)
			{
				// Runs after the exit signal; it keeps the thread alive until every queued
				// SendPartData has decremented the counter.
				Thread.Sleep(10);
				lock(syncObject)
				{
					if(sendingPartDataCount <= 0)
						break;
				}
			}
		}

		/// <summary>
		/// Returns true only when ReadUntil flags the data as a command. The output is read up to
		/// CRLF, at most 512 characters.
		/// </summary>
		private bool GetCommand(SerialConnection connection, out string command)
		{
			// Setup an event to control whether we should process this command or not.
			// Some indicators send constant data 
			// Flag TRUE  - Process this command
			// Flag FALSE - Don't Process 
			bool recordCommandData = false;

			// Read to the terminator 
			command = connection.ReadUntil(512, "\r\n", ref recordCommandData);

			// If the data log is active, record the events
			if(recordCommandData && (serialLog != null))
			{
				// Locked, as part transfers log from pool threads
				lock(serialLog)
				{
					serialLog.Open("SerialLog.log");
					serialLog.Log("Received: '" + command + "' From '" + connection.Options.PortName + "'");
					serialLog.Close();
				}
			}

			return recordCommandData;
		}

		/// <summary>
		/// Sends the part's unit weight ('1'), lot number ('E'), tare weight ('4'),
		/// alternate part number ('M') and part name ('N') to the indicator
		/// </summary>
		/// <param name="data">An SerialData object containing the connection, indicator type, and IDCode</param>
		private void SendPartData(Object data)
		{
			// Unbox the information
			SerialData serialData	= (SerialData)data;
			// The fields are copied out before the holder is disposed.
			SerialConnection connection	= serialData.connection;
			string indicatorType		= serialData.indicatorType;
			string idCode				= serialData.idCode;
			serialData.Dispose();

			PartTable part				= null;
			OleDbDataReader reader		= null;

			try
			{
				part					= new PartTable(dbConnectionString);
				reader					= part.GetPart(idCode);
			}
			catch (Exception e)
			{
				// Release the pending transfer and exit the thread
				if(part != null)
					part.Dispose();

				if(serialLog != null)
				{
					lock(serialLog)
					{
						serialLog.Open("SerialLog.log");
						serialLog.Log("Part '" + idCode + "' not read: " + e.Message);
						serialLog.Close();
					}
				}

				// Every exit path must decrement the counter, or the monitor thread never finishes
				// shutting down.
				lock(syncObject)
				{
					sendingPartDataCount--;
				}
				return;
			}

			try
			{
				if (reader.Read())
				{
					// Ordinals 5 and 6 are UnitWeightPer1000 and TareWeight, in the column order of
					// GetPart's SELECT.
					double weightPer1000	= reader.GetDouble(5);
					// Format gives three decimals with no forced leading digit, e.g. 12.5 gives
					// "12.500" and 0.25 gives ".250".
					string strWeightPer1000	= String.Format(CultureInfo.InvariantCulture, "{0:.000}", weightPer1000);
					// The 'E' field sends LotNumber, not the Threshold column.
					string threshold		= reader["LotNumber"].ToString().ToUpper(CultureInfo.InvariantCulture);
					double tareWeight		= reader.GetDouble(6);
					string strTareWeight	= String.Format(CultureInfo.InvariantCulture, "{0:.000}", tareWeight);
					string altItemNumber	= reader["AltPartNumber"].ToString().ToUpper(CultureInfo.InvariantCulture);
					string partName		= reader["PartName"].ToString().ToUpper(CultureInfo.InvariantCulture);
					reader.Close();

					connection.Write('1'.ToString(CultureInfo.InvariantCulture) + strWeightPer1000 + "\r");
					// Each field is followed by a 1.25 s pause, so one lookup takes about 6.25 s and
					// ties up a pool thread for that time.
					Thread.Sleep(1250);

					connection.Write('E'.ToString(CultureInfo.InvariantCulture) + threshold + "\r");
					Thread.Sleep(1250);

					connection.Write('4'.ToString(CultureInfo.InvariantCulture) + strTareWeight + "\r");
					Thread.Sleep(1250);

					connection.Write('M'.ToString(CultureInfo.InvariantCulture) + altItemNumber + "\r");
					Thread.Sleep(1250);

					connection.Write('N'.ToString(CultureInfo.InvariantCulture) + partName + "\r");
					Thread.Sleep(1250);

					if(serialLog != null)
					{
						lock(serialLog)
						{
							serialLog.Open("SerialLog.log");
							serialLog.Log("Sent:");
							serialLog.Log("\t" + '1'.ToString(CultureInfo.InvariantCulture) + strWeightPer1000 + "<CR>");
							serialLog.Log("\t" + 'E'.ToString(CultureInfo.InvariantCulture) + threshold + "<CR>");
							serialLog.Log("\t" + '4'.ToString(CultureInfo.InvariantCulture) + strTareWeight + "<CR>");
							serialLog.Log("\t" + 'M'.ToString(CultureInfo.InvariantCulture) + altItemNumber + "<CR>");
							serialLog.Log("\t" + 'N'.ToString(CultureInfo.InvariantCulture) + partName + "<CR>");
							serialLog.Close();
						}
					}
				}
				else
				{
					reader.Close();
				}
			}
			catch (Exception)
			{
				// A field that cannot be read, such as a null weight, or a port that fails
				// mid-transfer ends the transfer
				reader.Close();
			}

			part.Dispose();

			lock(syncObject)
			{
				sendingPartDataCount--;
			}
		}
		#endregion

		#region Properties
		public ArrayList Connections
		{
			get
			{
				// Returns a snapshot of "PortName|Open" or "PortName|Closed" strings, not the
				// connection objects.
				ArrayList list		= new ArrayList();

				foreach(SerialConnection connection in connections)
				{
					string strState = connection.IsOpen ? "Open" : "Closed";

					list.Add(connection.Options.PortName + "|" + strState);
				}

				list.TrimToSize();
				return list;
			}
		}
		#endregion

		#region Events
		public delegate void CommandEventHandler(object sender, CommandEventArgs args);

		public class CommandEventArgs : EventArgs
		{
			public readonly string	Connection;				// The source of the command
			public readonly char	Action;					// The command action
			public readonly string	IDCode;					// The command data
			/// <summary>
			/// Kept as the raw text because it may be "No Quantity" or a value that is not a
			/// number.
			/// </summary>
			public readonly string  InventoryChangeAmount;	// The quantity associated with the Action

			public CommandEventArgs(string strConnection, char chaAction, string strIDCode, string intInventoryChangeAmount)
			{
				Connection					= strConnection;
				Action						= chaAction;
				IDCode						= strIDCode;
				InventoryChangeAmount		= intInventoryChangeAmount;
			}
		}
		
		private CommandEventHandler CommandEventHandlerDelegate;

		public event CommandEventHandler Command 
		{
			add
			{
				CommandEventHandlerDelegate	+= value;
			}
			remove
			{
				CommandEventHandlerDelegate	-= value;
			}
		}

		protected virtual void OnCommand(CommandEventArgs e) 
		{
			// This is raised on the monitor thread, so handlers that touch UI must marshal to the
			// UI thread.
			if (CommandEventHandlerDelegate != null)
				CommandEventHandlerDelegate(this, e);
		}
		#endregion
	}
}
