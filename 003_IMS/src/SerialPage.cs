/*
 * Shows the rows of SerialPortTable in a list and lets the user edit the selected port's baud
 * rate, parity, data bits, stop bits, indicator type, update permission and open/closed state.
 * LoadList fills an in-memory DataTable through an OleDb adapter and adds one list item per row,
 * in row order, so a list index is also a row index. currentRow follows the selected row.
 * SetSerialSettings copies that row into the controls, and the change handlers write each edit
 * back into it. Edits stay in memory until Save pushes them through the adapter, while rescanning
 * deletes every row in the database and rebuilds the list.
 */
namespace IMS
{
	using System;
	using System.Drawing;
	using Microsoft.Win32;
	using System.Data;
	using System.Data.OleDb;
	using System.Windows.Forms;
	using System.Globalization;
	using IMS.Communication;

	/// <summary>
	/// Page for configuring the serial port connections.
	/// </summary>
	public class SerialPage : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox SettingsGroupBox;
		private System.Windows.Forms.ComboBox StopBitsComboBox;
		private System.Windows.Forms.Label StopBitsLabel;
		private System.Windows.Forms.ComboBox DataBitsComboBox;
		private System.Windows.Forms.Label DataBitsLabel;
		private System.Windows.Forms.ComboBox ParityComboBox;
		private System.Windows.Forms.Label ParityLabel;
		private System.Windows.Forms.ComboBox BaudRateComboBox;
		private System.Windows.Forms.Label BaudRateLabel;
		private System.Windows.Forms.ColumnHeader PortHeader;
		private System.Windows.Forms.ColumnHeader StatusHeader;
		private System.Windows.Forms.GroupBox IndicatorGroupBox;
		private System.Windows.Forms.ComboBox IndicatorComboBox;
		private System.Windows.Forms.ListView ConnectionListView;
		private System.Windows.Forms.Button OpenCloseButton;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button ReScanButton;
        private System.Windows.Forms.CheckBox AllowUpdateCheckBox;
        private System.Windows.Forms.ToolTip AllowUpdateToolTip;
        private System.Data.OleDb.OleDbConnection dbConnection;
        private System.Windows.Forms.Button OpenAllButton;
        private System.Windows.Forms.Button CloseAllButton;

		/// <summary>
		/// Raised while SetSerialSettings fills the controls, so the change handlers do not copy
		/// those programmatic values back into the row.
		/// </summary>
		private bool settingSettings = false;
		private OleDbDataAdapter dataAdapter = null;
		private DataTable dataTable = null;
		/// <summary>
		/// The DataTable row behind the selected list item, or null when nothing is selected; every
		/// handler writes only into this row.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Builds the insert, update and delete commands that dataAdapter.Update in Save needs,
		/// derived from the adapter's SELECT.
		/// </summary>
		private OleDbCommandBuilder cmdBuilder = null;

		public SerialPage(OleDbConnection dbConnection)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Stored before LoadList, which queries through this connection.
            this.dbConnection = dbConnection;

			// load list
			LoadList();

			// Selects the first port and sets currentRow directly, so the controls show that row;
			// with an empty table SetSerialSettings falls back to defaults.
			if (ConnectionListView.Items.Count > 0)
			{
				ConnectionListView.Items[0].Selected = true;
				currentRow = dataTable.Rows[0];
			}

			SetSerialSettings();

            AllowUpdateToolTip.SetToolTip(AllowUpdateCheckBox, "Allows this indicator to update the Unit Weight Per 1000 field in the Parts Table");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				dataAdapter.Dispose();
				dataTable.Dispose();
				cmdBuilder.Dispose();
                // The connection came from the caller, so it is only dropped here and not
                // disposed.
                dbConnection = null;
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.StopBitsComboBox = new System.Windows.Forms.ComboBox();
            this.StopBitsLabel = new System.Windows.Forms.Label();
            this.DataBitsComboBox = new System.Windows.Forms.ComboBox();
            this.DataBitsLabel = new System.Windows.Forms.Label();
            this.ParityComboBox = new System.Windows.Forms.ComboBox();
            this.ParityLabel = new System.Windows.Forms.Label();
            this.BaudRateComboBox = new System.Windows.Forms.ComboBox();
            this.BaudRateLabel = new System.Windows.Forms.Label();
            this.PortHeader = new System.Windows.Forms.ColumnHeader();
            this.StatusHeader = new System.Windows.Forms.ColumnHeader();
            this.IndicatorGroupBox = new System.Windows.Forms.GroupBox();
            this.IndicatorComboBox = new System.Windows.Forms.ComboBox();
            this.ConnectionListView = new System.Windows.Forms.ListView();
            this.OpenCloseButton = new System.Windows.Forms.Button();
            this.ReScanButton = new System.Windows.Forms.Button();
            this.AllowUpdateCheckBox = new System.Windows.Forms.CheckBox();
            this.AllowUpdateToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.OpenAllButton = new System.Windows.Forms.Button();
            this.CloseAllButton = new System.Windows.Forms.Button();
            this.SettingsGroupBox.SuspendLayout();
            this.IndicatorGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // SettingsGroupBox
            // 
            this.SettingsGroupBox.Controls.Add(this.StopBitsComboBox);
            this.SettingsGroupBox.Controls.Add(this.StopBitsLabel);
            this.SettingsGroupBox.Controls.Add(this.DataBitsComboBox);
            this.SettingsGroupBox.Controls.Add(this.DataBitsLabel);
            this.SettingsGroupBox.Controls.Add(this.ParityComboBox);
            this.SettingsGroupBox.Controls.Add(this.ParityLabel);
            this.SettingsGroupBox.Controls.Add(this.BaudRateComboBox);
            this.SettingsGroupBox.Controls.Add(this.BaudRateLabel);
            this.SettingsGroupBox.Location = new System.Drawing.Point(200, 8);
            this.SettingsGroupBox.Name = "SettingsGroupBox";
            this.SettingsGroupBox.Size = new System.Drawing.Size(312, 136);
            this.SettingsGroupBox.TabIndex = 1;
            this.SettingsGroupBox.TabStop = false;
            this.SettingsGroupBox.Text = "Settings";
            // 
            // StopBitsComboBox
            // 
            this.StopBitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StopBitsComboBox.Items.AddRange(new object[] {
            "1",
            "2"});
            this.StopBitsComboBox.Location = new System.Drawing.Point(120, 96);
            this.StopBitsComboBox.Name = "StopBitsComboBox";
            this.StopBitsComboBox.Size = new System.Drawing.Size(160, 21);
            this.StopBitsComboBox.TabIndex = 7;
            this.StopBitsComboBox.SelectedIndexChanged += new System.EventHandler(this.StopBitsComboBox_SelectedIndexChanged);
            // 
            // StopBitsLabel
            // 
            this.StopBitsLabel.Location = new System.Drawing.Point(16, 96);
            this.StopBitsLabel.Name = "StopBitsLabel";
            this.StopBitsLabel.TabIndex = 6;
            this.StopBitsLabel.Text = "Stop Bits:";
            this.StopBitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DataBitsComboBox
            // 
            this.DataBitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DataBitsComboBox.Items.AddRange(new object[] {
            "7",
            "8"});
            this.DataBitsComboBox.Location = new System.Drawing.Point(120, 72);
            this.DataBitsComboBox.Name = "DataBitsComboBox";
            this.DataBitsComboBox.Size = new System.Drawing.Size(160, 21);
            this.DataBitsComboBox.TabIndex = 5;
            this.DataBitsComboBox.SelectedIndexChanged += new System.EventHandler(this.DataBitsComboBox_SelectedIndexChanged);
            // 
            // DataBitsLabel
            // 
            this.DataBitsLabel.Location = new System.Drawing.Point(16, 72);
            this.DataBitsLabel.Name = "DataBitsLabel";
            this.DataBitsLabel.TabIndex = 4;
            this.DataBitsLabel.Text = "Data Bits:";
            this.DataBitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ParityComboBox
            // 
            this.ParityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ParityComboBox.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even",
            "Mark",
            "Space"});
            this.ParityComboBox.Location = new System.Drawing.Point(120, 48);
            this.ParityComboBox.Name = "ParityComboBox";
            this.ParityComboBox.Size = new System.Drawing.Size(160, 21);
            this.ParityComboBox.TabIndex = 3;
            this.ParityComboBox.SelectedIndexChanged += new System.EventHandler(this.ParityComboBox_SelectedIndexChanged);
            // 
            // ParityLabel
            // 
            this.ParityLabel.Location = new System.Drawing.Point(16, 48);
            this.ParityLabel.Name = "ParityLabel";
            this.ParityLabel.TabIndex = 2;
            this.ParityLabel.Text = "Parity:";
            this.ParityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BaudRateComboBox
            // 
            this.BaudRateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BaudRateComboBox.Items.AddRange(new object[] {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400"});
            this.BaudRateComboBox.Location = new System.Drawing.Point(120, 24);
            this.BaudRateComboBox.Name = "BaudRateComboBox";
            this.BaudRateComboBox.Size = new System.Drawing.Size(160, 21);
            this.BaudRateComboBox.TabIndex = 1;
            this.BaudRateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudRateComboBox_SelectedIndexChanged);
            // 
            // BaudRateLabel
            // 
            this.BaudRateLabel.Location = new System.Drawing.Point(16, 24);
            this.BaudRateLabel.Name = "BaudRateLabel";
            this.BaudRateLabel.TabIndex = 0;
            this.BaudRateLabel.Text = "Baud Rate:";
            this.BaudRateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PortHeader
            // 
            this.PortHeader.Text = "Port";
            this.PortHeader.Width = 100;
            // 
            // StatusHeader
            // 
            this.StatusHeader.Text = "Status";
            this.StatusHeader.Width = 80;
            // 
            // IndicatorGroupBox
            // 
            this.IndicatorGroupBox.Controls.Add(this.IndicatorComboBox);
            this.IndicatorGroupBox.Location = new System.Drawing.Point(200, 152);
            this.IndicatorGroupBox.Name = "IndicatorGroupBox";
            this.IndicatorGroupBox.Size = new System.Drawing.Size(312, 64);
            this.IndicatorGroupBox.TabIndex = 2;
            this.IndicatorGroupBox.TabStop = false;
            this.IndicatorGroupBox.Text = "Indicator";
            this.IndicatorGroupBox.Visible = false;
            // 
            // IndicatorComboBox
            // 
            this.IndicatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IndicatorComboBox.Enabled = false;
            this.IndicatorComboBox.Items.AddRange(new object[] {
            "DC-60",
            "DC-120",
            "DC-150",
            "DC-190"});
            this.IndicatorComboBox.Location = new System.Drawing.Point(120, 24);
            this.IndicatorComboBox.Name = "IndicatorComboBox";
            this.IndicatorComboBox.Size = new System.Drawing.Size(176, 21);
            this.IndicatorComboBox.TabIndex = 0;
            this.IndicatorComboBox.SelectedIndexChanged += new System.EventHandler(this.IndicatorComboBox_SelectedIndexChanged);
            // 
            // ConnectionListView
            // 
            this.ConnectionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PortHeader,
            this.StatusHeader});
            this.ConnectionListView.FullRowSelect = true;
            this.ConnectionListView.HideSelection = false;
            this.ConnectionListView.Location = new System.Drawing.Point(8, 8);
            this.ConnectionListView.MultiSelect = false;
            this.ConnectionListView.Name = "ConnectionListView";
            this.ConnectionListView.Size = new System.Drawing.Size(184, 368);
            this.ConnectionListView.TabIndex = 0;
            this.ConnectionListView.View = System.Windows.Forms.View.Details;
            this.ConnectionListView.SelectedIndexChanged += new System.EventHandler(this.ConnectionListView_SelectedIndexChanged);
            // 
            // OpenCloseButton
            // 
            this.OpenCloseButton.Location = new System.Drawing.Point(200, 352);
            this.OpenCloseButton.Name = "OpenCloseButton";
            this.OpenCloseButton.TabIndex = 5;
            this.OpenCloseButton.Text = "&Open";
            this.OpenCloseButton.Click += new System.EventHandler(this.OpenCloseButton_Click);
            // 
            // ReScanButton
            // 
            this.ReScanButton.Location = new System.Drawing.Point(200, 312);
            this.ReScanButton.Name = "ReScanButton";
            this.ReScanButton.Size = new System.Drawing.Size(96, 23);
            this.ReScanButton.TabIndex = 4;
            this.ReScanButton.Text = "Rescan Ports";
            this.ReScanButton.Click += new System.EventHandler(this.ReScanButton_Click);
            // 
            // AllowUpdateCheckBox
            // 
            this.AllowUpdateCheckBox.Location = new System.Drawing.Point(200, 224);
            this.AllowUpdateCheckBox.Name = "AllowUpdateCheckBox";
            this.AllowUpdateCheckBox.TabIndex = 3;
            this.AllowUpdateCheckBox.Text = "Allow Updates";
            this.AllowUpdateCheckBox.CheckedChanged += new System.EventHandler(this.AllowUpdateCheckBox_CheckedChanged);
            // 
            // OpenAllButton
            // 
            this.OpenAllButton.Location = new System.Drawing.Point(280, 352);
            this.OpenAllButton.Name = "OpenAllButton";
            this.OpenAllButton.Size = new System.Drawing.Size(88, 24);
            this.OpenAllButton.TabIndex = 6;
            this.OpenAllButton.Text = "Open All";
            this.OpenAllButton.Click += new System.EventHandler(this.OpenAllButton_Click);
            // 
            // CloseAllButton
            // 
            this.CloseAllButton.Location = new System.Drawing.Point(376, 352);
            this.CloseAllButton.Name = "CloseAllButton";
            this.CloseAllButton.Size = new System.Drawing.Size(88, 24);
            this.CloseAllButton.TabIndex = 7;
            this.CloseAllButton.Text = "Close All";
            this.CloseAllButton.Click += new System.EventHandler(this.CloseAllButton_Click);
            // 
            // SerialPage
            // 
            this.Controls.Add(this.CloseAllButton);
            this.Controls.Add(this.OpenAllButton);
            this.Controls.Add(this.AllowUpdateCheckBox);
            this.Controls.Add(this.ReScanButton);
            this.Controls.Add(this.SettingsGroupBox);
            this.Controls.Add(this.IndicatorGroupBox);
            this.Controls.Add(this.ConnectionListView);
            this.Controls.Add(this.OpenCloseButton);
            this.Name = "SerialPage";
            this.Size = new System.Drawing.Size(520, 384);
            this.SettingsGroupBox.ResumeLayout(false);
            this.IndicatorGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

		private void LoadList()
		{
			dataAdapter = new OleDbDataAdapter("SELECT * FROM SerialPortTable", dbConnection);
			dataTable = new DataTable("SerialPortTable");
			// Invariant culture keeps the table's string comparison and formatting independent of
			// the machine's locale.
			dataTable.Locale = CultureInfo.InvariantCulture;
			dataAdapter.Fill(dataTable);
			cmdBuilder = new OleDbCommandBuilder(dataAdapter);

			ListViewItem listItem;
			// One item per row in row order; the selection handler, OpenCloseButton_Click and
			// SetAll rely on item index matching row index.
			foreach(DataRow row in dataTable.Rows)
			{
				listItem = ConnectionListView.Items.Add(row["PortName"].ToString());
				listItem.SubItems.Add(row["State"].ToString());
			}
		}

		/// <summary>
		/// Updates the Page based on the selected port's settings
		/// </summary>
		private void SetSerialSettings()
		{
			settingSettings = true;

			if (currentRow != null)
			{
				// FindStringExact returns -1 for a stored value not in the list, which leaves the
				// combo with no selection; a stored "9600" selects index 5.
				BaudRateComboBox.SelectedIndex = BaudRateComboBox.FindStringExact(currentRow["BaudRate"].ToString());
				ParityComboBox.SelectedIndex = ParityComboBox.FindStringExact(currentRow["Parity"].ToString());
				DataBitsComboBox.SelectedIndex = DataBitsComboBox.FindStringExact(currentRow["DataBits"].ToString());
				StopBitsComboBox.SelectedIndex = StopBitsComboBox.FindStringExact(currentRow["StopBits"].ToString());
				// AllowUpdate is kept as the text "Yes" or "No"; any other value shows as
				// unchecked.
				AllowUpdateCheckBox.Checked = currentRow["AllowUpdate"].ToString() == "Yes";
				IndicatorComboBox.SelectedIndex = IndicatorComboBox.FindStringExact(currentRow["IndicatorType"].ToString());
				// The button names the action, so an open port shows "Close".
				OpenCloseButton.Text = currentRow["State"].ToString() == "Open"  
                  ? "Close" : "Open";
			}
			else
			{
				// Defaults with no selected row: 9600 baud, None parity, 8 data bits, 1 stop bit,
				// DC-190.
				BaudRateComboBox.SelectedIndex = 5;
				ParityComboBox.SelectedIndex = 0;
				DataBitsComboBox.SelectedIndex = 1;
				StopBitsComboBox.SelectedIndex = 0;
				AllowUpdateCheckBox.Checked = false;
				IndicatorComboBox.SelectedIndex = 3;
				OpenCloseButton.Text = "Open";
			}
			settingSettings = false;
		}

		/// <summary>
		/// event handler when baud rate changed
		/// </summary>
		private void BaudRateComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Each handler stores the chosen item's text, such as "19200", only for user edits
			// with a row selected.
			if (!settingSettings && currentRow != null)
			{
				currentRow["BaudRate"] = BaudRateComboBox.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// event handler when parity changed
		/// </summary>
		private void ParityComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!settingSettings && currentRow != null)
			{
				currentRow["Parity"] = ParityComboBox.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// event handler when data bits changed
		/// </summary>
		private void DataBitsComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!settingSettings && currentRow != null)
			{
				currentRow["DataBits"] = DataBitsComboBox.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// event handler when stop bits changed
		/// </summary>
		private void StopBitsComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!settingSettings && currentRow != null)
			{
				currentRow["StopBits"] = StopBitsComboBox.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// event handler when indicator type changed
		/// </summary>
		private void IndicatorComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!settingSettings && currentRow != null)
			{
				currentRow["IndicatorType"] = IndicatorComboBox.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// Event handler for port index changed
		/// </summary>
		private void ConnectionListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so at most one index is selected; with none, currentRow becomes
			// null and the controls reset to defaults.
			if (ConnectionListView.SelectedIndices.Count > 0)
			{
				int selected = ConnectionListView.SelectedIndices[0];
				currentRow = dataTable.Rows[selected];
			}
			else
				currentRow = null;

			SetSerialSettings();
		}

		/// <summary>
		/// Saves the serial port settings to the database
		/// </summary>
        public void Save()
		{
			try
			{
				// Writes every added, changed or deleted row through the builder's commands.
				// ArgumentNullException, InvalidOperationException and DBConcurrencyException are
				// reported in a message box.
				dataAdapter.Update(dataTable);
			}
			catch(ArgumentNullException error)
			{
				MessageBox.Show("Error Saving Serial Connections:\n" + error.Message, "Save Error");
			}
			catch (InvalidOperationException badThings)
			{
				MessageBox.Show("Error Saving Serial Connections:\n" + badThings.Message, "Save Error");
			}
			catch (DBConcurrencyException concurrency)
			{
				MessageBox.Show("Error Saving Serial Connections:\n" + concurrency.Message, "Save Error");
			}
		}

		/// <summary>
		/// Event handler for open/close click
		/// </summary>
		private void OpenCloseButton_Click(object sender, System.EventArgs e)
		{
			// The selected index is also the index of currentRow, so the list text and the row's
			// State change together; any status other than "Open" toggles to "Open".
			if (ConnectionListView.SelectedIndices.Count > 0)
			{
				int selected = ConnectionListView.SelectedIndices[0];

				if (ConnectionListView.Items[selected].SubItems[1].Text == "Open")
				{
					ConnectionListView.Items[selected].SubItems[1].Text = "Closed";
					OpenCloseButton.Text = "Open";
					currentRow["State"] = "Closed";
				}
				else
				{
					ConnectionListView.Items[selected].SubItems[1].Text = "Open";
					OpenCloseButton.Text = "Close";
					currentRow["State"] = "Open";
				}
			}
		}

		/// <summary>
		/// ReScans the ports installed on the Computer
		/// </summary>
		private void ReScanButton_Click(object sender, System.EventArgs e)
		{
			if(MessageBox.Show("This will reset any configured ports to their default values, continue?", "Rescan Ports", 
				MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// currentRow is cleared before the table is torn down, so no handler writes into a
				// discarded row.
				currentRow = null;
				ConnectionListView.Items.Clear();
				OleDbCommand cmd = dbConnection.CreateCommand();
				cmd.CommandText = "DELETE * FROM SerialPortTable";
				// Removes the rows in the database directly, without going through dataTable.
				cmd.ExecuteNonQuery();
				cmd.Dispose();
				// LoadList creates a new table, adapter and builder, so the old ones are disposed
				// first.
				dataTable.Dispose();
				dataTable = null;
				dataAdapter.Dispose();
				dataAdapter = null;
				cmdBuilder.Dispose();
				cmdBuilder = null;
				// The shared connection is closed while a SerialManager is built from its
				// connection string and disposed, and reopened before the list is reloaded.
				dbConnection.Close();
				SerialManager serial = new SerialManager(dbConnection.ConnectionString, false, false);
				serial.Dispose();
				serial = null;
				dbConnection.Open();
				// load list
				LoadList();
				// Same first-row selection as the constructor.
				if (ConnectionListView.Items.Count > 0)
				{
					ConnectionListView.Items[0].Selected = true;
					currentRow = dataTable.Rows[0];
				}
				SetSerialSettings();
				MessageBox.Show("Scan Complete", "Rescan Ports");
			}
		}

        private void AllowUpdateCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!settingSettings && currentRow != null)
            {
                // Writes the same "Yes"/"No" text that SetSerialSettings tests.
                currentRow["AllowUpdate"] = (AllowUpdateCheckBox.Checked ? "Yes" : "No");
            }
        }

        /// <summary>
        /// Sets every list status and every row's State to the given text; the rows remain unsaved
        /// until Save runs.
        /// </summary>
        private void SetAll(string state)
        {
            // BeginUpdate and EndUpdate batch the item changes into one repaint.
            ConnectionListView.BeginUpdate();
            foreach (ListViewItem item in ConnectionListView.Items)
            {
                item.SubItems[1].Text = state;
                if (currentRow != null)
                    currentRow["State"] = state;
            }
            ConnectionListView.EndUpdate();

            foreach (DataRow row in dataTable.Rows)
            {
                row["State"] = state;
            }

            // As in SetSerialSettings, the button shows the opposite action, so "Open" gives
            // "Close".
            OpenCloseButton.Text = state == "Open" ? "Close" : "Open";
        }

        private void OpenAllButton_Click(object sender, System.EventArgs e)
        {
            SetAll("Open");
        }

        private void CloseAllButton_Click(object sender, System.EventArgs e)
        {
            SetAll("Closed");
        }
	}
}
