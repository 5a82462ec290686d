/*
 * Exports every row of the part table to a file the user picks, as comma- or tab-delimited text or
 * as XML. The constructor loads the whole table once through PartTable.GetParts, ExportToFile asks
 * for a path and picks a writer by the dialog's filter index, and each writer returns the row
 * count shown in the final message. Dispose releases the loaded table, so it must come after the
 * export.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Security;

using IMS.Database;

namespace IMS.ImportExport
{
	public class Export: IDisposable
	{
		private DataTable dataTable = null;

		public Export(string connectionInfo, string selectCommand)
		{
			PartTable part	= new PartTable(connectionInfo);
			dataTable		= part.GetParts();
			part.Dispose();
		}

		public void Dispose()
		{
			dataTable.Dispose();
		}

		public void ExportToFile()
		{
			// Open a "Save As.." dialog
			SaveFileDialog dialog		= new SaveFileDialog();
			dialog.AddExtension			= true;
			dialog.Filter				= "CSV (Comma Delimited) (*.csv)|*.csv|Text (Tab Delimited) (*.txt)|*.txt|XML File (*.xml)|*.xml";
			dialog.FilterIndex			= 1;
			dialog.OverwritePrompt		= true;
			dialog.RestoreDirectory		= true;
			dialog.ShowHelp				= false;
			dialog.Title				= "Export Parts";

			if(dialog.ShowDialog() == DialogResult.OK)
			{
				int exportCount			= 0;

				// FilterIndex is 1-based and follows the order of the Filter string: 1 is CSV, 2
				// tab-delimited text, 3 XML.
				switch(dialog.FilterIndex)
				{
					case 1:
						exportCount		= ExportText(dialog.FileName, ',');
						break;

					case 2:
						exportCount		= ExportText(dialog.FileName, '\t');
						break;

					case 3:
						exportCount		= ExportXML(dialog.FileName);
						break;

					default:
						MessageBox.Show("Unrecognized file extension", "Export Parts");
						dialog.Dispose();
						return;
				}

				dialog.Dispose();
				MessageBox.Show(exportCount.ToString(CultureInfo.CurrentUICulture) + " rows exported", "Export Complete");
			}
		}

		#region Helper methods
		private int ExportText(string fileName, char delimiter)
		{
			// Open the file for writing
			StreamWriter output;

			try
			{
				// ASCII encoding writes any non-ASCII character in a field as '?'.
				output					= new StreamWriter(fileName, false, Encoding.ASCII);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Export Error");
				return 0;
			}

			// Show a working dialog
			WorkingDialog status		= new WorkingDialog("Exporting Data...");
			status.Show();
			status.Update();

			Cursor.Current				= Cursors.WaitCursor;

			foreach(DataRow row in dataTable.Rows)
			{
				// Each row, add each column to the output followed by the delimiter character
				bool insertDelimiter	= false;

				for(int j=0; j<dataTable.Columns.Count; j++)
				{
					if(insertDelimiter)
					{
						output.Write(delimiter);
						insertDelimiter		= false;
					}

					// Get the data contents
					string field			= row[j].ToString();

					// Check for special characters
					string buffer			= String.Empty;

					// Each double quote is doubled, and a field holding the delimiter, a quote or
					// a line break is then wrapped in quotes, so a"b is written as "a""b" while
					// plain text passes through as is.
					foreach(Char c in field)
					{
						buffer				+= c;
						if(c == '"')
							buffer			+= '"';
					}

					field					= buffer;

					// Append double quotes if required
					if(field.IndexOf(delimiter) > -1 || field.IndexOf('"') > -1 || field.IndexOfAny(new char[] {'\r', '\n'}) > -1)
						output.Write("\"" + field + "\"");
					else
						output.Write(field);

					insertDelimiter			= true;
				}

				// Add a carriage return and newline
				output.Write("\r\n");
			}

			output.Close();
			status.Close();
			status.Dispose();
			Cursor.Current				= Cursors.Default;

			// Every row is written, so the table's row count is the number exported.
			return dataTable.Rows.Count;
		}

		private int ExportXML(string fileName)
		{
			DataSet dataSet				= new DataSet("PartTable DataSet");
			dataSet.Locale				= CultureInfo.InvariantCulture;
			// This attaches dataTable to the DataSet until the export ends.
			dataSet.Tables.Add(dataTable);
			dataSet.Namespace			= "PartTable DataSet";

			// Show a working dialog
			WorkingDialog status		= new WorkingDialog("Exporting Data...");
			status.Show();
			status.Update();

			try
			{
				Cursor.Current				= Cursors.WaitCursor;
				// WriteXml writes the data without a schema, under the DataSet name and namespace
				// set above.
				dataSet.WriteXml(fileName);
			}
			catch(SecurityException se)
			{
				status.Close();
				status.Dispose();
				status = null;

				Cursor.Current				= Cursors.Default;
				MessageBox.Show("Permission Error Writing File:\n" + se.Message, "Export Error");
				return 0;
			}
			catch(Exception e)
			{
				status.Close();
				status.Dispose();
				status = null;

				Cursor.Current				= Cursors.Default;
				MessageBox.Show(e.Message, "Export Error");
				return 0;
			}
			finally
			{
				// Disposing the DataSet does not remove the table from it, so it is removed here.
				dataSet.Tables.Remove(dataTable);
				dataSet.Dispose();
			}

			// Both catch blocks close the dialog and return, so this closes it only after a
			// successful write.
			if(status != null)
			{
				status.Close();
				status.Dispose();
				status = null;
			}

			Cursor.Current				= Cursors.Default;

			return dataTable.Rows.Count;
		}
		#endregion
	}
}
