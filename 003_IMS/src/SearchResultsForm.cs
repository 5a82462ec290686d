/*
 * Searches PartTable through the caller's connection and lists matches for the user to pick one.
 * The constructor builds a LIKE query over ID code, alternate part number and part name, fills the
 * list, and selects the first row or disables Select when nothing matched. A double-click, or a
 * search with exactly one result, presses Select, which closes the dialog with OK. The caller then
 * reads IDCode.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

namespace IMS
{
	/// <summary>
	/// Summary description for SearchResults.
	/// </summary>
	public class SearchResultsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ColumnHeader AltPartNumberColumnHeader;
		private System.Windows.Forms.ColumnHeader PartNameColumnHeader;
		private System.Windows.Forms.Button CancelButton1;
		private System.Windows.Forms.ColumnHeader IDCodeColumnHeader;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.ListView ResultsListView;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Must already be open, because ExecuteReader does not open a connection itself.
		/// </summary>
		private OleDbConnection dbConnection = null;

		/// <summary>
		/// Returns the first column of the single selected row, or an empty string when no row is
		/// selected; MultiSelect is off, so at most one row can be selected.
		/// </summary>
		public string IDCode
		{
			get 
			{
				string idCode = string.Empty;
				if (ResultsListView.SelectedIndices.Count == 1)
				{
					int index = ResultsListView.SelectedIndices[0];
					idCode = ResultsListView.Items[index].Text; 
				}
				return idCode;
			}
		}

		public SearchResultsForm(OleDbConnection dbConnection, string searchText)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The query runs inside the constructor, so the form is fully populated before it is
			// shown.
			Cursor.Current = Cursors.WaitCursor;
			this.dbConnection = dbConnection;
			OleDbDataReader dataReader = Search(searchText);
			if (dataReader != null)
			{
				LoadList(dataReader);
				dataReader.Close();
			}
			//Highlight the first record in the list.
			if (ResultsListView.Items.Count >= 1)
			{
				ResultsListView.Items[0].Selected = true;
			}
			else
			{
				OKButton.Enabled = false;
			}
			Cursor.Current = Cursors.Default;
		}
        
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AltPartNumberColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.PartNameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.CancelButton1 = new System.Windows.Forms.Button();
			this.IDCodeColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.OKButton = new System.Windows.Forms.Button();
			this.ResultsListView = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// AltPartNumberColumnHeader
			// 
			this.AltPartNumberColumnHeader.Text = "Alt. Part Number";
			this.AltPartNumberColumnHeader.Width = 125;
			// 
			// PartNameColumnHeader
			// 
			this.PartNameColumnHeader.Text = "Part Name";
			this.PartNameColumnHeader.Width = 125;
			// 
			// CancelButton1
			// 
			this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton1.Location = new System.Drawing.Point(296, 176);
			this.CancelButton1.Name = "CancelButton1";
			this.CancelButton1.TabIndex = 2;
			this.CancelButton1.Text = "&Cancel";
			// 
			// IDCodeColumnHeader
			// 
			this.IDCodeColumnHeader.Text = "ID Code";
			this.IDCodeColumnHeader.Width = 100;
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(8, 176);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 1;
			this.OKButton.Text = "&Select";
			// 
			// ResultsListView
			// 
			this.ResultsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.IDCodeColumnHeader,
																							   this.AltPartNumberColumnHeader,
																							   this.PartNameColumnHeader});
			this.ResultsListView.Dock = System.Windows.Forms.DockStyle.Top;
			this.ResultsListView.FullRowSelect = true;
			this.ResultsListView.HideSelection = false;
			this.ResultsListView.Location = new System.Drawing.Point(0, 0);
			this.ResultsListView.MultiSelect = false;
			this.ResultsListView.Name = "ResultsListView";
			this.ResultsListView.Size = new System.Drawing.Size(376, 168);
			this.ResultsListView.TabIndex = 0;
			this.ResultsListView.View = System.Windows.Forms.View.Details;
			this.ResultsListView.DoubleClick += new System.EventHandler(this.ResultsListView_DoubleClick);
			// 
			// SearchResultsForm
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelButton1;
			this.ClientSize = new System.Drawing.Size(376, 204);
			this.Controls.Add(this.CancelButton1);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.ResultsListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SearchResultsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Part Search Results";
			this.VisibleChanged += new System.EventHandler(this.SearchResultsForm_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private string BuildCommand(string searchText)
		{
			StringBuilder strSQL = new StringBuilder();
			// OLE DB binds "?" placeholders by position and ignores parameter names, so Search
			// must add its three parameters in the same order as these three conditions.
			strSQL.Append("SELECT [IDCode], [AltPartNumber], [PartName] FROM [PartTable]");
			strSQL.Append(" WHERE IDCode LIKE ?");
			strSQL.Append(" OR AltPartNumber LIKE ?");
			strSQL.Append(" OR PartName LIKE ?");
			return strSQL.ToString();
		}

		private OleDbDataReader Search(string searchText)
		{
			OleDbDataReader dataReader = null;
			OleDbCommand selectCommand = new OleDbCommand(BuildCommand(searchText));
			selectCommand.Connection = dbConnection;
			// Wrapping in "%" turns the text into a contains-match: "bolt" becomes "%bolt%" and
			// matches "Hex bolt 10mm"; any "%" or "_" the user types also acts as a wildcard.
			string pattern = "%" + searchText + "%";
			selectCommand.Parameters.Add("@IDCode", OleDbType.VarWChar).Value = pattern;
			selectCommand.Parameters.Add("@AltPartNumber", OleDbType.VarWChar).Value = pattern;
			selectCommand.Parameters.Add("@PartName", OleDbType.VarWChar).Value = pattern;
			dataReader = selectCommand.ExecuteReader();
			selectCommand.Dispose();
			return dataReader;
		}

		private void LoadList(OleDbDataReader dataReader)
		{
			while (dataReader.Read())
			{
				// The item text is the ID code that the IDCode property reads back; the sub-items
				// follow the column order.
				ListViewItem listViewItem = ResultsListView.Items.Add(dataReader["IDCode"].ToString());
				listViewItem.SubItems.Add(dataReader["AltPartNumber"].ToString());
				listViewItem.SubItems.Add(dataReader["PartName"].ToString());
			}
		}

		private void ResultsListView_DoubleClick(object sender, System.EventArgs e)
		{
			// Guards against a double-click that leaves no row selected.
			if (ResultsListView.SelectedIndices.Count == 1)
			{
				OKButton.PerformClick();
			}
		}

		private void SearchResultsForm_VisibleChanged(object sender, System.EventArgs e)
		{
			// With exactly one match the first row is already selected and Select is enabled, so
			// showing the form returns that part at once without user input.
			if (Visible && (ResultsListView.Items.Count == 1))
			{
				OKButton.PerformClick();
			}
		}
	}
}
