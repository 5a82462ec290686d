/*
 * Adds parts to the parts database from a user-chosen file, which can be comma- or tab-delimited
 * text, XML, or an .mdb database read through OLE DB. The constructor loads the stored parts into
 * one shared DataTable keyed on IDCode. Each importer appends new rows to that table and then
 * hands the whole table to PartTable.Update, whose result is reported as the number of rows
 * imported. Because the table starts with the stored parts, adding a row with an existing IDCode
 * raises ConstraintException, which the text and .mdb importers log to Import.err. In demo mode,
 * stored plus imported parts are capped at MAX_DEMO_RECORDS.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using IMS.Database;
using DIGI;

namespace IMS.ImportExport
{
	/// <summary>
	/// Import Class for parts database
	/// </summary>
	public class Import : IDisposable
	{
		// Constants
		private const int MAX_DEMO_RECORDS = 10;

		// Fields
		private DataTable	dataTable = new DataTable("PartTable");
		/// <summary>
		/// Supplies the stored record count, the initial rows and the final Update that writes
		/// imported rows.
		/// </summary>
		private PartTable	parts = null;
		/// <summary>
		/// When true, imports stop once stored plus imported parts would exceed MAX_DEMO_RECORDS.
		/// </summary>
		private bool		runDemo = false;

		/// <summary>
		/// Initializes Import Class
		/// </summary>
		public Import(string connectionInfo, string selectCommand, bool runDemo)
		{
			parts = new PartTable(connectionInfo);
			// The table starts with every stored part, so duplicate checks against them happen in
			// memory as each new row is added.
			dataTable = parts.GetParts();
			
			// With IDCode as primary key, Rows.Add throws ConstraintException for a repeated
			// IDCode and NoNullAllowedException for a missing one.
			dataTable.PrimaryKey  = new DataColumn[] {dataTable.Columns["IDCode"]};

			this.runDemo = runDemo;
		}

		/// <summary>
		/// Releases the table and the parts database
		/// </summary>
		public void Dispose()
		{
			dataTable.Dispose();
			parts.Dispose();
		}

		/// <summary>
		/// Imports Items from a file chosen by the user
		/// </summary>
		public void ImportFromFile()
		{
			// Refuses up front when the database already holds the demo maximum, before any file
			// dialog is shown.
			if(runDemo && parts.RecordCount >= MAX_DEMO_RECORDS)
			{
				MessageBox.Show("IMS Demo version allows a maximum of " 
							+ MAX_DEMO_RECORDS.ToString(CultureInfo.CurrentUICulture) 
							+ " parts.", "Import");
				return;
			}

			OpenFileDialog importDialog = new OpenFileDialog();
			importDialog.AddExtension	= true;
			importDialog.CheckFileExists = true;
			importDialog.Filter = "CSV (Comma Delimited) (*.csv)|*.csv" +
								  "|Text (Tab Delimited) (*.txt)|*.txt" +
								  "|xml file (*.xml)|*.xml" +
								  "|DIGI IMS (*.mdb)|*.mdb";
			// FilterIndex is 1-based, and the switch below picks the importer from the filter the
			// user left selected, not from the file's extension.
			importDialog.FilterIndex = 1;
			importDialog.Multiselect = false;
			importDialog.RestoreDirectory = true; 
			importDialog.ShowHelp = false;
			importDialog.Title = "Import Parts";
			int numItems = 0;
        
			if(importDialog.ShowDialog() == DialogResult.OK)
			{
				FileStream testStream = null;
				try
				{
					// Opened read-only with FileShare.Read only to confirm the file can be read;
					// it stays open, unread, until the finally block below.
					testStream = File.Open(importDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				} 
				catch(Exception ex)
				{
					MessageBox.Show("Error opening the import file\n" + ex.Message, "Import Error");
					importDialog.Dispose();
					if(testStream != null) testStream.Close();
					return;
				}
				
				try
				{
					switch(importDialog.FilterIndex)
					{
						case 1:
						  numItems = ImportText(importDialog.FileName, ',');
						  break;
						case 2:
						  numItems = ImportText(importDialog.FileName, '\t');
						  break;
						case 3:
						  numItems = ImportXML(importDialog.FileName);
						  break;
						case 4:
						  numItems = ImportDIGIIMS(importDialog.FileName);
						  break;
						default:
						  // Returns without the completion message, while the finally block still
						  // closes the stream and the dialog.
						  MessageBox.Show("Unrecognized file extension", "Import Parts");
						  return;
					}
				}
				finally
				{
					testStream.Close();
					importDialog.Dispose();
				}

				// Reports whatever count the importer returned, including 0 after an importer has
				// shown its own error.
				MessageBox.Show(numItems.ToString(CultureInfo.CurrentUICulture) + " rows imported", "Import Complete");
			}
		}

		/// <summary>
		/// Validates a field value for the specified field
		/// </summary>
		/// <param name="fieldNumber">Field number as defined in the Parts database</param>
		/// <param name="field">Value for the field</param>
		/// <returns>true if the value is valid for the field</returns>
		private bool ValidateField(int fieldNumber, string field)
		{
 			// Field numbers are 1-based positions in an imported line. Fields 1, 2, 4, 5 and 11
 			// are strings of up to 32 characters, and 3 and 16 to 22 are strings of up to 64.
 			// Fields 6 and 7 are dates, 8, 9, 10 and 14 are longs, 12 and 13 are doubles and 15 is
 			// a float. Any other number is rejected.
 			switch(fieldNumber)
			{
				// String fields of maximum 32 characters
				case 1:
					return FieldValidator.ValidateStringLength(field, 32);
				case 2:
					return FieldValidator.ValidateStringLength(field, 32);
				case 4:
					return FieldValidator.ValidateStringLength(field, 32);
				case 5:
					return FieldValidator.ValidateStringLength(field, 32);
				case 11:
					return FieldValidator.ValidateStringLength(field, 32);
				// Date fields
				case 6:
					return FieldValidator.ValidateDate(field);
				case 7:
					return FieldValidator.ValidateDate(field);
				// String fields of maximum 64 characters
				case 3:
					return FieldValidator.ValidateStringLength(field, 64);
				case 16:
					return FieldValidator.ValidateStringLength(field, 64);
				case 17:
					return FieldValidator.ValidateStringLength(field, 64);
				case 18:
					return FieldValidator.ValidateStringLength(field, 64);
				case 19:
					return FieldValidator.ValidateStringLength(field, 64);
				case 20:
					return FieldValidator.ValidateStringLength(field, 64);
				case 21:
					return FieldValidator.ValidateStringLength(field, 64);
				case 22:
					return FieldValidator.ValidateStringLength(field, 64);
				// Long fields
				case 8:
					return FieldValidator.ValidateLong(field);
				case 9:
					return FieldValidator.ValidateLong(field);
				case 10:
					return FieldValidator.ValidateLong(field);
				case 14:
					return FieldValidator.ValidateLong(field);
				// Double fields
				case 12:
					return FieldValidator.ValidateDouble(field);
				case 13:
					return FieldValidator.ValidateDouble(field);
				// Float field
				case 15:
					return FieldValidator.ValidateFloat(field);
				default: 
					return false;
			}
		}

		/// <summary>
		/// Imports Items from a delimited text file
		/// </summary>
		private int ImportText(string fileName, char delimiter)
		{
			StreamReader data;

			// Try to open the file
			try
			{
				// The file is read as ASCII, and only errors from opening it are caught here.
				data = new StreamReader(fileName, Encoding.ASCII);
			}
			catch(ArgumentException e)
			{
				MessageBox.Show("Error importing Data:\n" + e.Message, "Import Error");
				return 0;
			}
			catch(IOException e)
			{
				MessageBox.Show("Error importing Data:\n" + e.Message, "Import Error");
				return 0;
			}

			Cursor.Current = Cursors.WaitCursor;
        
			int line = 0;
			// Starts from the stored count so the demo cap covers existing plus new parts.
			int recordCount = parts.RecordCount;

			// Try to read first line
			string lineString;
			try
			{
				lineString = data.ReadLine();
			}
			catch (Exception e)
			{
				MessageBox.Show("Error importing Data:\n" + e.Message, "Import Error");
				data.Close();
				return 0;
			}

			// Clears the duplicate log from earlier imports, since rows from this run are appended
			// to it below.
			File.Delete(Application.LocalUserAppDataPath + "\\Import.err");
			bool duplicateError = false;
			WorkingDialog importDialog = new WorkingDialog("Importing Data...");
			importDialog.Show();
			importDialog.Update();
			
			// Reading stops at end of file or at the first empty line, so lines after a blank line
			// are never imported.
			while(lineString != null && lineString.Length > 0)
			{
				// Demo version wants to only allow 10 records
				if(runDemo)
					if(++recordCount > MAX_DEMO_RECORDS)
					{
						importDialog.Close();
						importDialog.Dispose();
						importDialog = null;
						Cursor.Current = Cursors.Default;
						MessageBox.Show("IMS Demo version allows a maximum of " 
									+ MAX_DEMO_RECORDS.ToString(CultureInfo.CurrentUICulture) 
									+ " parts", "Import Truncated");
						break;
					}

				DataRow row;
				row = dataTable.NewRow();
				line++;

				// Break the line up by delimiter
				for(int fieldNumber = 1; fieldNumber < dataTable.Columns.Count; fieldNumber++)
				{
					// Get the field value from the line
					string field = GetTextField(lineString, fieldNumber, delimiter);

					// Text field n goes to column n-1, and fields 1 to Columns.Count-1 are read;
					// an empty field leaves its column unset except in the two cases below.
					if(field.Length > 0)
					{
						// A single invalid field aborts the file and returns 0 before Update, so
						// nothing from this call reaches the database.
						if(ValidateField(fieldNumber, field))
							row[fieldNumber - 1] = field;
						else
						{
							importDialog.Close();
							importDialog.Dispose();
							Cursor.Current = Cursors.Default;
							MessageBox.Show("Error importing file " + fileName + "\nPlease check the file format, row " + line.ToString(CultureInfo.CurrentUICulture),"Import Error");
							data.Close();
							return 0;
						}
					}
					// auto set dates (fields 6 and 7) if still not set
					else if(fieldNumber == 6 || fieldNumber == 7)
					{
						// A missing date becomes the current time, formatted with the current
						// culture.
						field = DateTime.Now.ToString();
						row[fieldNumber - 1] = field;
					}
						// assume we're done if we encounter an empty IDCode (field 1)
					else if(fieldNumber == 1)
						break;
				}
				try
				{
					// Rows rejected with ArgumentException or NoNullAllowedException, such as one
					// whose IDCode was empty, are dropped without a message or a log entry.
					dataTable.Rows.Add(row);
				}
				catch(ArgumentException)
				{
				}
				catch(NoNullAllowedException)
				{
				}
				catch(ConstraintException)
				{
					// Each duplicate row is appended to Import.err as one comma-joined line of its
					// values, with null values written as empty text.
					duplicateError = true;
					StreamWriter errFile = new StreamWriter(Application.LocalUserAppDataPath + "\\Import.err", true, Encoding.ASCII);
					bool first = true;

					foreach(object field in row.ItemArray)
					{
						if(first)
						{
							first = false;
						}
						else errFile.Write(",");
						errFile.Write(field.ToString());
					}

					errFile.WriteLine("");
					errFile.Close();
				}
				lineString = data.ReadLine();
			}
			if(importDialog != null)
			{
				importDialog.Close();
				importDialog.Dispose();
			}
			data.Close();
			Cursor.Current = Cursors.Default;

			int recordsAdded = 0;
			try
			{
				// Reached only after the whole file is read; if Update throws, the error is shown
				// and 0 is returned.
				recordsAdded = parts.Update(dataTable);
				if(duplicateError)
				{
					MessageBox.Show("Some duplicate records were detected and not\nadded to the database. These were saved in '" + Application.LocalUserAppDataPath + "\\Import.err'", "Import Warning");
				}
			}
			catch(Exception error)
			{
				MessageBox.Show("Error importing to database:\n\n" + error.Message
								+ "\n\nPlease make sure your import fields are valid and there are no duplicate ID Codes.",
								"Import Error");
			}
			return recordsAdded;
		}

		/// <summary>
		/// Gets the value of a field from a delimited line
		/// </summary>
		private string GetTextField(string data, int field, char delimiter)
		{
			// Scans the whole line once, counting delimiters outside quotes to track which field
			// each character belongs to, and keeps only characters of the requested 1-based field.
			// With delimiter ',', the line a,"b,""c""",d and field 2 give b,"c": the quoted comma
			// is kept, each doubled quote becomes one quote, and the closing quote ends quoting. A
			// field past the end of the line gives an empty string.
			string retString = string.Empty;
			int fieldNumber = 1;
			bool inQuote = false;
			for(int i=0; i<data.Length; i++)
			{
				char c = data[i];       
				if(c == '"')
				{
					// if not in quote, this is an open of a quoted field,
					// otherwise, we must be closing
					if(!inQuote) inQuote = true;
					else
					{
						// we need to check for '""' which is allowable in
						// a quoted string
						// we don't want to look past the end of the string
						if(i + 1 < data.Length)
						{
							if(data[i + 1] == '"')
							{
								// this is a literal '"' character, add it to the field
								if (fieldNumber == field) retString += c;
								// and skip over it
								i++; 
							}
							else
							{
								// we must be closing the quoted string
								inQuote = false;
							}
						}
							// we're at the end of the string, 
							// so the first quote must be a closing one
						else 
						{
							inQuote = false;
						}
					}
				}
				else if(inQuote)
				{
					// Inside quotes every character, delimiters included, belongs to the current
					// field.
					if(fieldNumber == field) retString += c;
				}
				// we're not in the quoted string and we get a delimiter
				else if(c == delimiter)
				{
					fieldNumber++;
				}
				else
				{
					// regular character
					if(fieldNumber == field) retString += c;
						// we're past the field we're looking for so get out
					else if(fieldNumber > field) break;
				}
			}
			return retString;
		}

		/// <summary>
		/// Imports Items from a XML file
		/// </summary>
		private int ImportXML(string fileName)
		{
			// Wrapping the shared table in a DataSet lets ReadXml load the file's rows into it,
			// after the stored parts already there.
			DataSet		dataSet = new DataSet("PartTable DataSet");
			dataSet.Locale = CultureInfo.InvariantCulture;
			dataSet.Tables.Add(dataTable);
			dataSet.Namespace = "PartTable DataSet";
			
			WorkingDialog importDialog = new WorkingDialog("Importing Data...");
			importDialog.Show();
			importDialog.Update();
			int recordCount = 0;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// DTDs are refused and no external resources are resolved while the file is
				// parsed.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				readerSettings.XmlResolver = null;
				using(XmlReader xmlReader = XmlReader.Create(fileName, readerSettings))
				{
					dataSet.ReadXml(xmlReader);
				}

				if(runDemo)
				{
					// The table already holds the stored parts, then the rows read from the file.
					if(dataSet.Tables[0].Rows.Count > MAX_DEMO_RECORDS)
					{
						// Rows are deleted from the end of the table until its row count is within
						// MAX_DEMO_RECORDS.
						while(dataSet.Tables[0].Rows.Count > MAX_DEMO_RECORDS)
						{
							// For example, 7 stored parts plus 6 read rows give 13, and the last
							// three rows, which came from the file, are removed.
							int row = dataSet.Tables[0].Rows.Count - 1;
							dataSet.Tables[0].Rows[row].Delete();
						}
						importDialog.Close();
						importDialog.Dispose();
						importDialog = null;
						Cursor.Current = Cursors.Default;
						MessageBox.Show("IMS Demo version allows a maximum of " 
										+ MAX_DEMO_RECORDS.ToString(CultureInfo.CurrentUICulture) 
										+ " parts","Import Truncated");
					}
				}

				// Also reached after truncation, and its return value becomes the reported count.
				// XML has no duplicate log: a failure here or in ReadXml is shown by the catch
				// blocks and 0 is returned.
				recordCount = parts.Update(dataSet.Tables[0]);
			}
			catch (System.Security.SecurityException e)
			{
				importDialog.Close();
				importDialog.Dispose();
				importDialog = null;
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Permission error reading file\n" + e.Message , "Import Error");
			}
			catch(Exception e)
			{
				importDialog.Close();
				importDialog.Dispose();
				importDialog = null;
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Import Error:\n" + e.Message 
								+ "\n\nPlease make sure your import fields are valid and there are no duplicate ID Codes",
								"Import Error");
			}
			finally
			{
				dataSet.Dispose();
			}

			if(importDialog != null)
			{
				importDialog.Close();
				importDialog.Dispose();
				importDialog = null;
			}
			Cursor.Current = Cursors.Default;
			return recordCount;
		}

		
		/// <summary>
		/// Imports items from the old IMS DIGI database
		/// </summary>
		private int ImportDIGIIMS(string fileName)
		{
			// The .mdb file is opened through the Jet 4.0 OLE DB provider, and its [DIGI IMS]
			// table is copied row by row into the shared table.
			OleDbConnection importConnection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fileName);

			OleDbCommand myCommand = null;
			OleDbDataReader reader = null;
			File.Delete(Application.LocalUserAppDataPath + "\\Import.err");
			bool duplicateError = false;
			WorkingDialog importDialog = null;
			
			try
			{
				importConnection.Open();

				myCommand = new OleDbCommand("SELECT * FROM [DIGI IMS]", importConnection);
				reader = myCommand.ExecuteReader();
			
				Cursor.Current = Cursors.WaitCursor;
				importDialog = new WorkingDialog("Importing Data...");
				importDialog.Show();
				importDialog.Update();		
				// As in ImportText, the demo count starts at the stored parts and is raised before
				// each row is checked.
				int recordCount = parts.RecordCount;
				while(reader.Read())
				{
					if(runDemo)
						if(++recordCount > MAX_DEMO_RECORDS)
						{
							importDialog.Close();
							importDialog.Dispose();
							importDialog = null;
							Cursor.Current = Cursors.Default;						
							MessageBox.Show("IMS Demo version allows a maximum of " 
											+ MAX_DEMO_RECORDS.ToString(CultureInfo.InvariantCulture) 
											+ " parts","Import Truncated");
							break;
						}

					DataRow row = dataTable.NewRow();
					// Source columns named Field1, Field2 and so on are mapped by name, while the
					// two date columns are not read but set to the current time.
					row["IDCode"]		= reader["Field1"];
					row["AltPartNumber"] = reader["Field2"];
					row["PartName"]		= reader["Field7"];
					row["LotNumber"]	= reader["Field3"];
					row["Inventory"]	= reader["Field6"];
					row["Location"]		= reader["Field9"];
					row["Threshold"]	= reader["Field8"];
					row["Cost"]			= reader["Field12"];
					row["Customer"]		= reader["Field10"];
					row["Supplier"]		= reader["Field11"];
					row["DateEntered"]	= DateTime.Now.ToString();
					row["LastDateAccessed"]		= DateTime.Now.ToString();
					row["UnitWeightPer1000"]	= reader["Field4"];
					row["TareWeight"]			= reader["Field5"];
					row["UserField1"]			= reader["Field14"];
					row["UserField2"]			= reader["Field15"];
				
					try
					{
						dataTable.Rows.Add(row);
					}
					catch
					{
						duplicateError = true;
						StreamWriter errFile = new StreamWriter(Application.LocalUserAppDataPath + "\\Import.err", true, Encoding.ASCII);
						bool first = true;

						foreach(object field in row.ItemArray)
						{
							if(first)
							{
								first = false;
							}
							else errFile.Write(",");
							errFile.Write(field.ToString());
						}

						errFile.WriteLine("");
						errFile.Close();
					}
				}
			}
			catch(Exception e)
			{
				// A failure while opening or reading the source returns 0 before anything is saved
				// to the database.
				if(importDialog != null)
				{
					importDialog.Close();
					importDialog.Dispose();
				}
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error importing Data:\n" + e.Message, "Import Error");
				if(reader != null) reader.Close();
				importConnection.Close();
				importConnection.Dispose();
				return 0;
			}

			reader.Close();
			myCommand.Dispose();
			importConnection.Close();
			importConnection.Dispose();

			int recordsAdded = 0;
			try
			{
				recordsAdded = parts.Update(dataTable);
				if(duplicateError)
				{
					if(importDialog != null)
					{
						importDialog.Close();
						importDialog.Dispose();
						importDialog = null;
					}
					MessageBox.Show("Some duplicate records were detected and not\nadded to the database. These were saved in '" + Application.LocalUserAppDataPath + "\\Import.err'", "Import Warning");
				}
			}
			catch (Exception e)
			{
				if(importDialog != null)
				{
					importDialog.Close();
					importDialog.Dispose();
					importDialog = null;
				}
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error importing to database:\n" + e.Message 
								+ "\n\nPlease make sure your import fields are valid and there are no duplicate ID Codes",
								"Import Error");
			}
			finally
			{
				// Closes the progress dialog on every path; the earlier blocks set it to null
				// after closing it, so it is not closed twice.
				if(importDialog != null)
				{
					importDialog.Close();
					importDialog.Dispose();
					importDialog = null;
				}
				Cursor.Current = Cursors.Default;
			}
			return recordsAdded;
		}
	}
}
