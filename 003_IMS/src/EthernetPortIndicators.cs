using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Windows.Forms;

namespace IMS
{
	/// <summary>
	/// Form used to confirm or enter the address and port number for a TCP Ethernet connection
	/// </summary>
	public class EthernetAddressForm : Form
	{
		#region Class Declarations
		private Label AddressLabel;
		private TextBox AddressTextBox;
		private Label PortLabel;
		private TextBox PortTextBox;
		private Button OKButton;
		private Button CancelButton1;
		private ErrorProvider ErrorProvider;
		private ToolTip IPAddressToolTip;
		private ToolTip PortToolTip;
		private IContainer components;
		#endregion
	
		#region Class interface
		/// <summary>
		/// Create an Ethernet Address form
		/// </summary>
		public EthernetAddressForm()
		{
			InitializeComponent();
			
			//Set the tooltips
			IPAddressToolTip.SetToolTip(AddressTextBox, "Enter an IP Address (Example: 128.1.1.10)");
			PortToolTip.SetToolTip(PortTextBox, "Enter a port number (0 - 65535)");
		}

		/// <summary>
		/// Dispose of the object
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Read-only accessor for the Address that was entered
		/// </summary>
		public string Address
		{
			get
			{
				return AddressTextBox.Text;
			}
		}
		
		/// <summary>
		/// Read-only accessor for the Port number that was entered
		/// </summary>
		public int Port
		{
			get
			{
				try
				{
					// This returns 0 for blank or non-numeric text. OKButton_Click lets the form
					// close with OK only when the port is 1 to 65535.
					int port = int.Parse(PortTextBox.Text, CultureInfo.InvariantCulture);
					return port;
				}
				catch (Exception)
				{
					return 0;
				}
			}
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Initialize the form
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AddressLabel = new System.Windows.Forms.Label();
			this.AddressTextBox = new System.Windows.Forms.TextBox();
			this.PortLabel = new System.Windows.Forms.Label();
			this.PortTextBox = new System.Windows.Forms.TextBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelButton1 = new System.Windows.Forms.Button();
			this.ErrorProvider = new System.Windows.Forms.ErrorProvider();
			this.IPAddressToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.PortToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// AddressLabel
			// 
			this.AddressLabel.Location = new System.Drawing.Point(16, 15);
			this.AddressLabel.Name = "AddressLabel";
			this.AddressLabel.Size = new System.Drawing.Size(56, 23);
			this.AddressLabel.TabIndex = 6;
			this.AddressLabel.Text = "Address:";
			this.AddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// AddressTextBox
			// 
			this.AddressTextBox.Location = new System.Drawing.Point(72, 15);
			this.AddressTextBox.MaxLength = 15;
			this.AddressTextBox.Name = "AddressTextBox";
			this.AddressTextBox.Size = new System.Drawing.Size(200, 20);
			this.AddressTextBox.TabIndex = 7;
			this.AddressTextBox.Text = "";
			// 
			// PortLabel
			// 
			this.PortLabel.Location = new System.Drawing.Point(16, 39);
			this.PortLabel.Name = "PortLabel";
			this.PortLabel.Size = new System.Drawing.Size(56, 23);
			this.PortLabel.TabIndex = 8;
			this.PortLabel.Text = "Port:";
			this.PortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// PortTextBox
			// 
			this.PortTextBox.Location = new System.Drawing.Point(72, 39);
			this.PortTextBox.MaxLength = 5;
			this.PortTextBox.Name = "PortTextBox";
			this.PortTextBox.Size = new System.Drawing.Size(200, 20);
			this.PortTextBox.TabIndex = 9;
			this.PortTextBox.Text = "";
			this.PortTextBox.TextChanged += new System.EventHandler(this.PortTextBox_TextChanged);
			// 
			// OKButton
			// 
			this.OKButton.Location = new System.Drawing.Point(16, 79);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 10;
			this.OKButton.Text = "&OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// CancelButton1
			// 
			this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton1.Location = new System.Drawing.Point(200, 79);
			this.CancelButton1.Name = "CancelButton1";
			this.CancelButton1.TabIndex = 11;
			this.CancelButton1.Text = "&Cancel";
			// 
			// ErrorProvider
			// 
			this.ErrorProvider.ContainerControl = this;
			// 
			// EthernetAddressForm
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelButton1;
			this.ClientSize = new System.Drawing.Size(290, 116);
			this.Controls.Add(this.AddressLabel);
			this.Controls.Add(this.AddressTextBox);
			this.Controls.Add(this.PortTextBox);
			this.Controls.Add(this.PortLabel);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.CancelButton1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EthernetAddressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TCP/IP Address";
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Validate that the value entered for the IP address was not blank
		/// </summary>
		private bool ValidateIPAddress()
		{
			// Only blank text is rejected here. The format is not checked until TestButton_Click
			// parses the address.
			if (AddressTextBox.Text.Length == 0)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Validate that the port entered was an integer between 1 and 65535, inclusive
		/// </summary>
		private bool ValidatePort()
		{
			if (PortTextBox.Text.Length == 0)
			{
				return false;
			}
			try
			{
				// MaxLength 5 and the digit filter keep the text at most "99999", which fits in an
				// int. The range check then rejects anything above 65535.
				int port = int.Parse(PortTextBox.Text, CultureInfo.InvariantCulture);
				if ((port < 1) || (port > 65535))
				{
					return false;
				}
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
	
		/// <summary>
		/// Remove any non-numeric characters from the Port Textbox
		/// </summary>
		private void PortTextBox_TextChanged(object sender, System.EventArgs e)
		{
			System.Text.StringBuilder buildPort = new System.Text.StringBuilder();
			for (int i=0; i < PortTextBox.Text.Length; i++)
			{
				if (char.IsDigit(PortTextBox.Text[i]))
					buildPort.Append(PortTextBox.Text[i]);
			}
			// Setting Text raises TextChanged again. On that pass only digits remain, so the text
			// is not changed a second time.
			PortTextBox.Text = buildPort.ToString();
			
			//Move the caret to the end of the text box
			PortTextBox.Select(9999, 1);
		}

		/// <summary>
		/// Validate the data entered
		/// </summary>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			//First, clear any errors that might already exist
			ErrorProvider.SetError(AddressTextBox, string.Empty);
			ErrorProvider.SetError(PortTextBox, string.Empty);
			// OKButton has no DialogResult of its own (Mono closes a modal form as soon as one is
			// set), so the form is closed with OK here, only when both checks pass.
			DialogResult result = DialogResult.OK;
			
			//Validate the IP Address
			if (!ValidateIPAddress())
			{
				//Report the error on the IP Address, and don't let the form exit
				ErrorProvider.SetError(AddressTextBox, "Invalid IP Address");
				// Both checks run, so both errors can show at once.
				result = DialogResult.None;
			}
			
			//Validate the port
			if (!ValidatePort())
			{
				ErrorProvider.SetError(PortTextBox, "Invalid Port Number");
				result = DialogResult.None;
			}
			this.DialogResult = result;
		}
		#endregion
	}
	
	/// <summary>
	/// User control that manages the Ethernet communications for Indicators
	/// </summary>
	public class EthernetPage : UserControl
	{
		#region Class Declarations
		private GroupBox IndicatorGroupBox;
		private ComboBox IndicatorComboBox;
		private ColumnHeader StatusHeader;
		private Button DeleteButton;
		private Button AddButton;
		private Button ConnectDisconnectButton;
		private ListView ConnectionListView;
		private ColumnHeader ConnectionHeader;
		private System.ComponentModel.IContainer components;
		private System.Data.OleDb.OleDbConnection dbConnection;
		private CheckBox AllowUpdateCheckBox;
		private ToolTip AllowUpdateToolTip;
		private Button TestButton;
		private Button ConnectAllButton;
		private Button DisconnectAllButton;
		
		//Data access object
		private OleDbDataAdapter dataAdapter = null;
		private DataTable dataTable = null;
		private DataRow currentRow = null;
		private OleDbCommandBuilder cmdBuilder = null;
		/// <summary>
		/// Set while the page itself changes the indicator combo, so
		/// IndicatorComboBox_SelectedIndexChanged does not copy that choice back into currentRow.
		/// </summary>
		private bool settingSettings = false;
		#endregion
		
		#region Class interface
		/// <summary>
		/// Create an Ethernet port page
		/// </summary>
		public EthernetPage(OleDbConnection dbConnection)
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.dbConnection = dbConnection;
			
			//Load the ethernet connections
			LoadList();
			
			// The first item and the first row match here because a fresh Fill has no deleted
			// rows.
			if (ConnectionListView.Items.Count > 0)
			{
				//Set the first item
				ConnectionListView.Items[0].Selected = true;
				currentRow = dataTable.Rows[0];
			}
			else
			{
				//Set the generic
				settingSettings = true;
				// Index 3 is "DC-190", the same default that AddButton_Click writes into new rows.
				// The flag is raised so no row is changed.
				IndicatorComboBox.SelectedIndex = 3;
				settingSettings = false;
			}
			
			//Setup the Tooltips
			AllowUpdateToolTip.SetToolTip(AllowUpdateCheckBox, "Allows this indicator to update the Unit Weight Per 1000 field in the Parts Table");
		}
		
		/// <summary>
		/// Dispose of the object
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
					
				dataAdapter.Dispose();
				dataTable.Dispose();
				cmdBuilder.Dispose();
				dbConnection = null;
			}
			
			base.Dispose(disposing);
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Initialize the form with its controls
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.IndicatorGroupBox = new System.Windows.Forms.GroupBox();
			this.IndicatorComboBox = new System.Windows.Forms.ComboBox();
			this.StatusHeader = new System.Windows.Forms.ColumnHeader();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.AddButton = new System.Windows.Forms.Button();
			this.ConnectDisconnectButton = new System.Windows.Forms.Button();
			this.ConnectionListView = new System.Windows.Forms.ListView();
			this.ConnectionHeader = new System.Windows.Forms.ColumnHeader();
			this.AllowUpdateCheckBox = new System.Windows.Forms.CheckBox();
			this.AllowUpdateToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.TestButton = new System.Windows.Forms.Button();
			this.ConnectAllButton = new System.Windows.Forms.Button();
			this.DisconnectAllButton = new System.Windows.Forms.Button();
			this.IndicatorGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// IndicatorGroupBox
			// 
			this.IndicatorGroupBox.Controls.Add(this.IndicatorComboBox);
			this.IndicatorGroupBox.Location = new System.Drawing.Point(200, 152);
			this.IndicatorGroupBox.Name = "IndicatorGroupBox";
			this.IndicatorGroupBox.Size = new System.Drawing.Size(312, 64);
			this.IndicatorGroupBox.TabIndex = 1;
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
			// StatusHeader
			// 
			this.StatusHeader.Text = "Status";
			this.StatusHeader.Width = 80;
			// 
			// DeleteButton
			// 
			this.DeleteButton.Location = new System.Drawing.Point(200, 288);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.TabIndex = 3;
			this.DeleteButton.Text = "&Delete";
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// AddButton
			// 
			this.AddButton.Location = new System.Drawing.Point(200, 256);
			this.AddButton.Name = "AddButton";
			this.AddButton.TabIndex = 2;
			this.AddButton.Text = "&Add";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// ConnectDisconnectButton
			// 
			this.ConnectDisconnectButton.Location = new System.Drawing.Point(200, 352);
			this.ConnectDisconnectButton.Name = "ConnectDisconnectButton";
			this.ConnectDisconnectButton.TabIndex = 4;
			this.ConnectDisconnectButton.Text = "&Connect";
			this.ConnectDisconnectButton.Click += new System.EventHandler(this.ConnectDisconnectButton_Click);
			// 
			// ConnectionListView
			// 
			this.ConnectionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.ConnectionHeader,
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
			// ConnectionHeader
			// 
			this.ConnectionHeader.Text = "Connection";
			this.ConnectionHeader.Width = 100;
			// 
			// AllowUpdateCheckBox
			// 
			this.AllowUpdateCheckBox.Location = new System.Drawing.Point(200, 224);
			this.AllowUpdateCheckBox.Name = "AllowUpdateCheckBox";
			this.AllowUpdateCheckBox.TabIndex = 5;
			this.AllowUpdateCheckBox.Text = "Allow Updates";
			this.AllowUpdateCheckBox.CheckedChanged += new System.EventHandler(this.AllowUpdateCheckBox_CheckedChanged);
			// 
			// TestButton
			// 
			this.TestButton.Location = new System.Drawing.Point(200, 320);
			this.TestButton.Name = "TestButton";
			this.TestButton.TabIndex = 6;
			this.TestButton.Text = "Test";
			this.TestButton.Click += new System.EventHandler(this.TestButton_Click);
			// 
			// ConnectAllButton
			// 
			this.ConnectAllButton.Location = new System.Drawing.Point(280, 352);
			this.ConnectAllButton.Name = "ConnectAllButton";
			this.ConnectAllButton.Size = new System.Drawing.Size(88, 24);
			this.ConnectAllButton.TabIndex = 7;
			this.ConnectAllButton.Text = "Connect All";
			this.ConnectAllButton.Click += new System.EventHandler(this.ConnectAllButton_Click);
			// 
			// DisconnectAllButton
			// 
			this.DisconnectAllButton.Location = new System.Drawing.Point(376, 352);
			this.DisconnectAllButton.Name = "DisconnectAllButton";
			this.DisconnectAllButton.Size = new System.Drawing.Size(88, 24);
			this.DisconnectAllButton.TabIndex = 8;
			this.DisconnectAllButton.Text = "Disconnect All";
			this.DisconnectAllButton.Click += new System.EventHandler(this.DisconnectAllButton_Click);
			// 
			// EthernetPage
			// 
			this.Controls.Add(this.DisconnectAllButton);
			this.Controls.Add(this.ConnectAllButton);
			this.Controls.Add(this.TestButton);
			this.Controls.Add(this.AllowUpdateCheckBox);
			this.Controls.Add(this.IndicatorGroupBox);
			this.Controls.Add(this.DeleteButton);
			this.Controls.Add(this.AddButton);
			this.Controls.Add(this.ConnectDisconnectButton);
			this.Controls.Add(this.ConnectionListView);
			this.Name = "EthernetPage";
			this.Size = new System.Drawing.Size(520, 384);
			this.IndicatorGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Load the connections to Indicators
		/// </summary>
		private void LoadList()
		{
			//Create the controls
			dataAdapter = new OleDbDataAdapter("SELECT * FROM EthernetConnectionTable", dbConnection);
			dataTable = new DataTable("EthernetConnectionTable");
			dataTable.Locale = CultureInfo.InvariantCulture;
			dataAdapter.Fill(dataTable);
			
			//Create this now, to handle updates later
			cmdBuilder = new OleDbCommandBuilder(dataAdapter);
			
			//Fill the listview items
			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				string title = row["IPAddress"].ToString() + ":" + row["Port"].ToString();
				ListViewItem item = ConnectionListView.Items.Add(title);
				item.SubItems.Add(row["State"].ToString());
			}
		}
		
		/// <summary>
		/// Add a new ethernet connection
		/// </summary>
		private void AddButton_Click(object sender, System.EventArgs e)
		{
			EthernetAddressForm form = new EthernetAddressForm();
			if (form.ShowDialog() != DialogResult.OK)
			{
				form.Dispose();
				return;
			}
			
			//Check to see if the connection is already in the dataset
			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				// Deleted rows are skipped because their fields cannot be read. Only the address
				// is compared, so the same address on a different port is still refused.
				if ((row.RowState != DataRowState.Deleted) &&
					(row["IPAddress"].ToString() == form.Address))
				{
					MessageBox.Show("That IP address already exists", "Add Error");
					form.Dispose();
					return;
				}
			}

			string title = form.Address + ":" + form.Port.ToString(CultureInfo.InvariantCulture);
			
			//Create a new row
			currentRow = dataTable.NewRow();
			currentRow["IPAddress"] = form.Address;
			currentRow["Port"] = form.Port;
			
			//Default to DC-190
			currentRow["IndicatorType"] = "DC-190";
			// This is set before the row is added while settingSettings is false, so the combo
			// handler writes "DC-190" into currentRow again.
			IndicatorComboBox.SelectedIndex = 3;
			currentRow["State"] = "Closed";
			
			//Default to not allow updating
			currentRow["AllowUpdate"] = "No";
			
			dataTable.Rows.Add(currentRow);
			
			ListViewItem item = ConnectionListView.Items.Add(title);
			item.SubItems.Add("Closed");
			// Selecting the item raises ConnectionListView_SelectedIndexChanged, which finds the
			// new row as the last live row and sets the buttons and checkbox.
			item.Selected = true;
			form.Dispose();
		}
		
		/// <summary>
		/// Delete the selected ethernet connection
		/// </summary>
		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			if (ConnectionListView.SelectedIndices.Count > 0)
			{
				int index = ConnectionListView.SelectedIndices[0];
				string message = "Are you sure want to delete the connection " +
					ConnectionListView.Items[index].Text + "?";
				if (MessageBox.Show(message, "Delete", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// Delete only marks the row; it stays in dataTable.Rows as Deleted until Save
					// sends the DELETE, which is why the other handlers skip Deleted rows.
					currentRow.Delete();
					currentRow = null;
					
					//Delete the selected item from the list
					ConnectionListView.Items.RemoveAt(index);
					
					if (ConnectionListView.Items.Count > 0)
					{
						//Find an undeleted row
						foreach (System.Data.DataRow row in dataTable.Rows)
						{
							if (row.RowState != DataRowState.Deleted)
							{
								//Select it!
								currentRow = row;
								break;
							}
						}
						//Select the first row in the list
						ConnectionListView.Items[0].Selected = true;
					}
				}
			}
		}
		
		/// <summary>
		/// A new item in the list of available Ethernet ports has been selected
		/// </summary>
		private void ConnectionListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ConnectionListView.SelectedIndices.Count > 0)
			{
				int index = ConnectionListView.SelectedIndices[0];
				
				//Find the row for this item, skipping any deleted rows
				DataRow selectedRow = null;
				int rowIndex = 0;
				foreach (System.Data.DataRow row in dataTable.Rows)
				{
					if (row.RowState == DataRowState.Deleted)
						continue;
					if (rowIndex == index)
					{
						selectedRow = row;
						break;
					}
					rowIndex++;
				}
				if (selectedRow == null)
				{
					//Couldn't find a row that wasn't deleted
					return;
				}
				currentRow = selectedRow;
				
				if (ConnectionListView.Items[index].SubItems[1].Text == "Open")
				{
					//Connected
					ConnectDisconnectButton.Text = "Disconnect";
				}
				else
				{
					//Not connected
					ConnectDisconnectButton.Text = "Connect";
				}
				// AllowUpdate is stored as the text "Yes" or "No". Any other value shows as
				// unchecked.
				AllowUpdateCheckBox.Checked = (currentRow["AllowUpdate"].ToString() == "Yes");
				// FindStringExact returns -1 for a type not in the list, which clears the
				// selection. The flag keeps that from being written back to the row.
				settingSettings = true;
				IndicatorComboBox.SelectedIndex = IndicatorComboBox.FindStringExact(currentRow["IndicatorType"].ToString());
				settingSettings = false;
			}
		}
		
		/// <summary>
		/// Toggle the connection state of the selected Ethernet connection
		/// </summary>
		private void ConnectDisconnectButton_Click(object sender, System.EventArgs e)
		{
			if (ConnectionListView.SelectedIndices.Count > 0)
			{
				int index = ConnectionListView.SelectedIndices[0];
				
				//Get the current row
				//(SelectedIndices, above, doesn't account for deleted rows)
				int rowIndex = 0;
				foreach (System.Data.DataRow row in dataTable.Rows)
				{
					if ((row.RowState != DataRowState.Deleted) &&
						(rowIndex == index))
					{
						currentRow = row;
						break;
					}
					if (row.RowState != DataRowState.Deleted)
					{
						rowIndex++;
					}
				}
				
				// Connect and Disconnect change only the State text in the list and in the row. No
				// socket is opened here.
				if (ConnectionListView.Items[index].SubItems[1].Text == "Open")
				{
					//Disconnect
					ConnectionListView.Items[index].SubItems[1].Text = "Closed";
					ConnectDisconnectButton.Text = "Connect";
					currentRow["State"] = "Closed";
				}
				else
				{
					//Connect
					ConnectionListView.Items[index].SubItems[1].Text = "Open";
					ConnectDisconnectButton.Text = "Disconnect";
					currentRow["State"] = "Open";
				}
			}
		}
		
		/// <summary>
		/// Save the Ethernet Port changes
		/// </summary>
		public void Save()
		{
			try
			{
				//Update the data source with any changes
				dataAdapter.Update(dataTable);
			}
			catch (System.Exception err)
			{
				MessageBox.Show("Error Saving Ethernet Connections\n" + err.Message, "Save Error");
			}
		}

		/// <summary>
		/// Store the selected Indicator Type for the current connection
		/// </summary>
		private void IndicatorComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Nothing is stored while the page sets the combo itself or when no row is selected.
			if ((!settingSettings) && (currentRow != null))
			{
				currentRow["IndicatorType"] = IndicatorComboBox.SelectedItem.ToString();
			}
		}
		
		/// <summary>
		/// Changed the setting for whether this indicator is allowed to update the Parts table
		/// </summary>
		private void AllowUpdateCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if ((!settingSettings) && (currentRow != null))
			{
				// This stores the text "Yes" or "No", the same values read back when an item is
				// selected.
				currentRow["AllowUpdate"] = AllowUpdateCheckBox.Checked ? "Yes" : "No";
			}
		}
		
		/// <summary>
		/// Check to see if the currently selected indicator can be connected to
		/// </summary>
		private void TestButton_Click(object sender, System.EventArgs e)
		{
			if (currentRow == null)
			{
				return;
			}
			
			//Try to connect to the IP Address
			WorkingDialog dialog = new WorkingDialog("Attempting to Connect");
			dialog.Show();
			// Update paints the dialog now, because Connect below blocks the UI thread until it
			// succeeds or fails.
			dialog.Update();
			System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient();
			try
			{
				// IPAddress.Parse throws on text that is not a literal address. That exception is
				// caught and shown the same way as a refused connection.
				client.Connect(IPAddress.Parse(currentRow["IPAddress"].ToString()),
					System.Convert.ToInt32(currentRow["Port"].ToString(), CultureInfo.InvariantCulture));
			}
			catch (System.Exception err)
			{
				client.Close();
				dialog.Close();
				dialog.Dispose();
				MessageBox.Show(err.Message, "Connect Error");
				return;
			}
			client.Close();
			dialog.Close();
			dialog.Dispose();
			MessageBox.Show("Connection successful", "Ethernet Connect");
		}
		
		/// <summary>
		/// Connect to all available Ethernet ports
		/// </summary>
		private void ConnectAllButton_Click(object sender, System.EventArgs e)
		{
			ConnectionListView.BeginUpdate();
			foreach (ListViewItem item in ConnectionListView.Items)
			{
				item.SubItems[1].Text = "Open";
			}
			ConnectionListView.EndUpdate();
			// Every live row in the table is marked Open, matching every list item above; deleted
			// rows cannot be written.
			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
					row["State"] = "Open";
			}
			ConnectDisconnectButton.Text = "Disconnect";
		}
		
		/// <summary>
		/// Disconnect from all of the available Ethernet ports
		/// </summary>
		private void DisconnectAllButton_Click(object sender, System.EventArgs e)
		{
			ConnectionListView.BeginUpdate();
			foreach (ListViewItem item in ConnectionListView.Items)
			{
				item.SubItems[1].Text = "Closed";
				currentRow["State"] = "Closed";
			}
			ConnectionListView.EndUpdate();
			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
					row["State"] = "Closed";
			}
			ConnectDisconnectButton.Text = "Connect";
		}
		#endregion
	}
}
