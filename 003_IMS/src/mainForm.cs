/*
 * Runs the inventory system's main window. The constructor picks a data folder and builds the OLE
 * DB connection string. When the form first becomes visible it checks or repairs the Access
 * database and the license, then starts the serial and Ethernet managers. The managers' Command
 * events are written to the activity list. Menu handlers open the part, option and report dialogs,
 * import and export parts, and back up or restore the database file. Options, backup and restore
 * first suspend the managers, disposing them, and afterwards resume them, which rebuilds them
 * against the database. `dataPath`, `dbConnectionString`, `runDemo` and the two manager fields are
 * the state shared across these paths.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Globalization;
using EVTADOR.Application;
using DataDynamics.ActiveReports.Toolbar;
using JRO;

using System.Diagnostics;
using System.Threading;

using IMS.Communication;
using IMS.ImportExport;

namespace IMS
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem MenuFile;
		private System.Windows.Forms.MenuItem MenuFileParts;
		private System.Windows.Forms.MenuItem MenuFileImport;
		private System.Windows.Forms.MenuItem MenuFileExport;
		private System.Windows.Forms.MenuItem MenuFileBackup;
		private System.Windows.Forms.MenuItem MenuFileRestore;
		private System.Windows.Forms.MenuItem MenuFileSeparator1;
		private System.Windows.Forms.MenuItem MenuFileExit;
		private System.Windows.Forms.MenuItem MenuTools;
		private System.Windows.Forms.MenuItem MenuToolsReports;
		private System.Windows.Forms.MenuItem MenuToolsReportDesigner;
		private System.Windows.Forms.MenuItem MenuToolsSeparator1;
		private System.Windows.Forms.MenuItem MenuToolsOptions;
		private System.Windows.Forms.MenuItem MenuHelp;
		private System.Windows.Forms.MenuItem MenuHelpAbout;
		private System.Windows.Forms.ListView ConnectionListView;
		private System.Windows.Forms.ColumnHeader ConnectionHeader;
		private System.Windows.Forms.ColumnHeader StatusHeader;
		private System.Windows.Forms.ListBox ActivityListBox;
		private System.Windows.Forms.ContextMenu ActivityListBoxContextMenu;
		private System.Windows.Forms.MenuItem MenuActivityListBoxClear;
		private System.Windows.Forms.MenuItem MenuActivityListCopyToClipboard;
		private System.Windows.Forms.MenuItem MenuEdit;
		private System.Windows.Forms.MenuItem MenuEditClearActivityHistory;
		private System.Windows.Forms.MenuItem MenuEditCopyActivityHistoryToClipboard;
		private System.Windows.Forms.ToolTip ActivityListToolTip;
		private System.Windows.Forms.ToolTip ConnectionListBoxToolTip;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.ComponentModel.IContainer components;

		#region Private Members

		/// <summary>
		/// Joined to dataPath to locate the database, and also used to find its embedded template
		/// under the resource name "IMS.IMS.mdb".
		/// </summary>
		private const string dbFileName = "IMS.mdb";
		/// <summary>
		/// ValidateRegistration and the About handler both pass it, joined to dataPath, to
		/// RegistrationProvider.
		/// </summary>
		private const string licenseFileName = "IMS.lic";
		private PersistWindowState m_windowState;
		/// <summary>
		/// After the constructor this always ends in a backslash, so file names are appended to it
		/// directly.
		/// </summary>
		private string dataPath = string.Empty;
		/// <summary>
		/// The DBConnectionString app setting is a prefix with the database path appended directly,
		/// so the setting must end where the file path belongs.
		/// </summary>
		public	string dbConnectionString = string.Empty;
		/// <summary>
		/// Set only when the registration dialog returns Ignore, and cleared by the About handler
		/// once a license is valid; the part, import, report and designer paths receive it.
		/// </summary>
		private bool runDemo = false;

		//	Communication
		private SerialManager serialManager = null;
		/// <summary>
		/// Both managers are null before startup and while suspended; VisibleChanged treats a null
		/// serialManager as "connections not started".
		/// </summary>
		private EthernetManager ethernetManager = null;

		/// <summary>
		/// Has the same signature as ProcessActivity, so that method can be queued onto the UI
		/// thread with BeginInvoke.
		/// </summary>
		private delegate		void Test(string connection, char action, string idCode, string inventoryChangeAmount);
		#endregion

		public MainForm()
		{
			InitializeComponent();

			//  persist the window position and size in the registry
			m_windowState = new PersistWindowState();
			m_windowState.Parent = this;
			m_windowState.RegistryPath = "Software\\DrasaTor\\IMS";

			//	data path
			System.Diagnostics.BooleanSwitch customPathSwitch =
				new System.Diagnostics.BooleanSwitch("UseCustomDataPath",
				"Use Custom Data Path or Custom Data Path for Database and Reports");
			// The switch comes from the diagnostics configuration. When it is on, the DataPath app
			// setting is used as given, and the folder is not created.
			if(customPathSwitch.Enabled==true)
			{
				dataPath = System.Configuration.ConfigurationSettings.AppSettings["DataPath"];
			}
			else
			{
				// The default location is under the shared application-data folder, and it is
				// created if missing.
				dataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				dataPath += @"\RLWS\IMS";

				if (!System.IO.Directory.Exists(dataPath))
				{
					System.IO.Directory.CreateDirectory(dataPath);
				}
			}
			// Normalizes the path, e.g. "C:\Data" becomes "C:\Data\", so appending "IMS.mdb" gives
			// "C:\Data\IMS.mdb".
			if (!dataPath.EndsWith(@"\"))
				dataPath += @"\";
						
			//	db connection string
			dbConnectionString = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionString"] + dataPath + dbFileName;

			//	set tool tips
			ConnectionListBoxToolTip.SetToolTip(ConnectionListView, "Connection List: Display all connections and their status");
			ActivityListToolTip.SetToolTip(ActivityListBox, "Activity List: Displays activity information when communicating with indicator(s)");
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}

				// Each Command handler is removed before its manager is disposed, so the form
				// stops receiving that manager's events.
				if (serialManager!=null)
				{
					serialManager.Command -=new SerialManager.CommandEventHandler(SerialManagerCommandHandler);
					serialManager.Dispose();
					serialManager= null;
				}
				if (ethernetManager!=null)
				{
					ethernetManager.Command -=new EthernetManager.CommandEventHandler(EthernetManagerCommandHandler);
					ethernetManager.Dispose();
					ethernetManager= null;
				}

				if(m_windowState!=null)
				{
					m_windowState.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The File menu indices count the unnamed separators menuItem1 (index 1) and menuItem2
		/// (index 4). The Edit menu items and the activity context menu share the same Click
		/// handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ResourceManager resources = new ResourceManager(typeof(MainForm));
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.MenuFile = new System.Windows.Forms.MenuItem();
			this.MenuFileParts = new System.Windows.Forms.MenuItem();
			this.MenuFileImport = new System.Windows.Forms.MenuItem();
			this.MenuFileExport = new System.Windows.Forms.MenuItem();
			this.MenuFileBackup = new System.Windows.Forms.MenuItem();
			this.MenuFileRestore = new System.Windows.Forms.MenuItem();
			this.MenuFileSeparator1 = new System.Windows.Forms.MenuItem();
			this.MenuFileExit = new System.Windows.Forms.MenuItem();
			this.MenuEdit = new System.Windows.Forms.MenuItem();
			this.MenuEditClearActivityHistory = new System.Windows.Forms.MenuItem();
			this.MenuEditCopyActivityHistoryToClipboard = new System.Windows.Forms.MenuItem();
			this.MenuTools = new System.Windows.Forms.MenuItem();
			this.MenuToolsReports = new System.Windows.Forms.MenuItem();
			this.MenuToolsReportDesigner = new System.Windows.Forms.MenuItem();
			this.MenuToolsSeparator1 = new System.Windows.Forms.MenuItem();
			this.MenuToolsOptions = new System.Windows.Forms.MenuItem();
			this.MenuHelp = new System.Windows.Forms.MenuItem();
			this.MenuHelpAbout = new System.Windows.Forms.MenuItem();
			this.ConnectionListView = new System.Windows.Forms.ListView();
			this.ConnectionHeader = new System.Windows.Forms.ColumnHeader();
			this.StatusHeader = new System.Windows.Forms.ColumnHeader();
			this.ActivityListBox = new System.Windows.Forms.ListBox();
			this.ActivityListBoxContextMenu = new System.Windows.Forms.ContextMenu();
			this.MenuActivityListBoxClear = new System.Windows.Forms.MenuItem();
			this.MenuActivityListCopyToClipboard = new System.Windows.Forms.MenuItem();
			this.ActivityListToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.ConnectionListBoxToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.MenuFile,
																					 this.MenuEdit,
																					 this.MenuTools,
																					 this.MenuHelp});
			// 
			// MenuFile
			// 
			this.MenuFile.Index = 0;
			this.MenuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.MenuFileParts,
																					 this.menuItem1,
																					 this.MenuFileImport,
																					 this.MenuFileExport,
																					 this.menuItem2,
																					 this.MenuFileBackup,
																					 this.MenuFileRestore,
																					 this.MenuFileSeparator1,
																					 this.MenuFileExit});
			this.MenuFile.Text = "&File";
			// 
			// MenuFileParts
			// 
			this.MenuFileParts.Index = 0;
			this.MenuFileParts.Text = "&Parts...";
			this.MenuFileParts.Click += new System.EventHandler(this.MenuFileParts_Click);
			// 
			// MenuFileImport
			// 
			this.MenuFileImport.Index = 2;
			this.MenuFileImport.Text = "&Import...";
			this.MenuFileImport.Click += new System.EventHandler(this.MenuFileImport_Click);
			// 
			// MenuFileExport
			// 
			this.MenuFileExport.Index = 3;
			this.MenuFileExport.Text = "&Export...";
			this.MenuFileExport.Click += new System.EventHandler(this.MenuFileExport_Click);
			// 
			// MenuFileBackup
			// 
			this.MenuFileBackup.Index = 5;
			this.MenuFileBackup.Text = "&Backup...";
			this.MenuFileBackup.Click += new System.EventHandler(this.MenuFileBackup_Click);
			// 
			// MenuFileRestore
			// 
			this.MenuFileRestore.Index = 6;
			this.MenuFileRestore.Text = "&Restore...";
			this.MenuFileRestore.Click += new System.EventHandler(this.MenuFileRestore_Click);
			// 
			// MenuFileSeparator1
			// 
			this.MenuFileSeparator1.Index = 7;
			this.MenuFileSeparator1.Text = "-";
			// 
			// MenuFileExit
			// 
			this.MenuFileExit.Index = 8;
			this.MenuFileExit.Text = "E&xit";
			this.MenuFileExit.Click += new System.EventHandler(this.MenuFileExit_Click);
			// 
			// MenuEdit
			// 
			this.MenuEdit.Index = 1;
			this.MenuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.MenuEditClearActivityHistory,
																					  this.MenuEditCopyActivityHistoryToClipboard});
			this.MenuEdit.Text = "&Edit";
			this.MenuEdit.Popup += new System.EventHandler(this.MenuEdit_Popup);
			// 
			// MenuEditClearActivityHistory
			// 
			this.MenuEditClearActivityHistory.Index = 0;
			this.MenuEditClearActivityHistory.Text = "&Clear Activity History";
			this.MenuEditClearActivityHistory.Click += new System.EventHandler(this.MenuActivityListBoxClear_Click);
			// 
			// MenuEditCopyActivityHistoryToClipboard
			// 
			this.MenuEditCopyActivityHistoryToClipboard.Index = 1;
			this.MenuEditCopyActivityHistoryToClipboard.Text = "Copy Activity History to Clip&board";
			this.MenuEditCopyActivityHistoryToClipboard.Click += new System.EventHandler(this.MenuActivityListBoxCopyToClipboard_Click);
			// 
			// MenuTools
			// 
			this.MenuTools.Index = 2;
			this.MenuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.MenuToolsReports,
																					  this.MenuToolsReportDesigner,
																					  this.MenuToolsSeparator1,
																					  this.MenuToolsOptions});
			this.MenuTools.Text = "&Tools";
			// 
			// MenuToolsReports
			// 
			this.MenuToolsReports.Index = 0;
			this.MenuToolsReports.Text = "&Reports...";
			this.MenuToolsReports.Click += new System.EventHandler(this.MenuToolsReports_Click);
			// 
			// MenuToolsReportDesigner
			// 
			this.MenuToolsReportDesigner.Index = 1;
			this.MenuToolsReportDesigner.Text = "Report &Designer...";
			this.MenuToolsReportDesigner.Click += new System.EventHandler(this.MenuToolsReportDesigner_Click);
			// 
			// MenuToolsSeparator1
			// 
			this.MenuToolsSeparator1.Index = 2;
			this.MenuToolsSeparator1.Text = "-";
			// 
			// MenuToolsOptions
			// 
			this.MenuToolsOptions.Index = 3;
			this.MenuToolsOptions.Text = "&Options...";
			this.MenuToolsOptions.Click += new System.EventHandler(this.MenuToolsOptions_Click);
			// 
			// MenuHelp
			// 
			this.MenuHelp.Index = 3;
			this.MenuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.MenuHelpAbout});
			this.MenuHelp.Text = "&Help";
			// 
			// MenuHelpAbout
			// 
			this.MenuHelpAbout.Index = 0;
			this.MenuHelpAbout.Text = "&About...";
			this.MenuHelpAbout.Click += new System.EventHandler(this.MenuHelpAbout_Click);
			// 
			// ConnectionListView
			// 
			this.ConnectionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.ConnectionHeader,
																								  this.StatusHeader});
			this.ConnectionListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.ConnectionListView.FullRowSelect = true;
			this.ConnectionListView.Location = new System.Drawing.Point(0, 0);
			this.ConnectionListView.Name = "ConnectionListView";
			this.ConnectionListView.Size = new System.Drawing.Size(328, 128);
			this.ConnectionListView.TabIndex = 0;
			this.ConnectionListView.View = System.Windows.Forms.View.Details;
			// 
			// ConnectionHeader
			// 
			this.ConnectionHeader.Text = "Connection";
			this.ConnectionHeader.Width = 150;
			// 
			// StatusHeader
			// 
			this.StatusHeader.Text = "Status";
			this.StatusHeader.Width = 100;
			// 
			// ActivityListBox
			// 
			this.ActivityListBox.ContextMenu = this.ActivityListBoxContextMenu;
			this.ActivityListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.ActivityListBox.ItemHeight = 16;
			this.ActivityListBox.Location = new System.Drawing.Point(0, 128);
			this.ActivityListBox.Name = "ActivityListBox";
			this.ActivityListBox.Size = new System.Drawing.Size(328, 100);
			this.ActivityListBox.TabIndex = 1;
			// 
			// ActivityListBoxContextMenu
			// 
			this.ActivityListBoxContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									   this.MenuActivityListBoxClear,
																									   this.MenuActivityListCopyToClipboard});
			this.ActivityListBoxContextMenu.Popup += new System.EventHandler(this.ActivityListBoxContextMenu_Popup);
			// 
			// MenuActivityListBoxClear
			// 
			this.MenuActivityListBoxClear.Index = 0;
			this.MenuActivityListBoxClear.Text = "&Clear Activity List";
			this.MenuActivityListBoxClear.Click += new System.EventHandler(this.MenuActivityListBoxClear_Click);
			// 
			// MenuActivityListCopyToClipboard
			// 
			this.MenuActivityListCopyToClipboard.Index = 1;
			this.MenuActivityListCopyToClipboard.Text = "Co&py Activity History to Clipboard";
			this.MenuActivityListCopyToClipboard.Click += new System.EventHandler(this.MenuActivityListBoxCopyToClipboard_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			this.menuItem2.Text = "-";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 257);
			this.Controls.Add(this.ConnectionListView);
			this.Controls.Add(this.ActivityListBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.MainMenu;
			this.Name = "MainForm";
			this.Text = "Inventory Management System";
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.VisibleChanged += new System.EventHandler(this.MainForm_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		#region environment
		[STAThread]
		static void Main() 
		{
			// The form runs only when the provider reports this is the single instance; the
			// provider is disposed in either case.
			SingleInstanceProvider singleInstance = new SingleInstanceProvider("IMS-FF1E7CF4-5CFF-47cd-A1B3-7D6F2BC8D919");
			if (singleInstance.IsSingleInstance == true)
			{
				Application.Run(new MainForm());
			}
			singleInstance.Dispose();
		}

		//	Init the Db, License and Communication
		private void MainForm_VisibleChanged(object sender, System.EventArgs e)
		{
			//	Do this once after form loads
			if(this.Visible==true)
			{
				// This runs every time the form becomes visible. The database is checked before
				// the license, and the license prompt is skipped if the database check fails.
				if (!ValidateDatabase() || !ValidateRegistration())
				{
					// Queued: under Mono, Application.Exit while the form is still being shown
					// ends IMS with an unhandled exception.
					BeginInvoke(new MethodInvoker(Application.Exit));
					return;
				}

				//	Compact DB
				if (System.Configuration.ConfigurationSettings.AppSettings["CompactDB"]  == "Yes")
				{
					// The result is ignored. CheckDatabaseFormat has already compacted once, so
					// this is a second compaction.
					CompactDatabase(dbFileName, dbConnectionString);
				}
			
				// Only the connection startup is guarded, so the managers are created once even if
				// the form is shown again.
				if (serialManager==null)
				{
					ResumeConnections();
				}
			}
		}
		#endregion

		#region databse
		/// <summary>
		/// Copies the template database and report files in when they are absent, so existing data
		/// and edited reports are never overwritten here. Then it lets CheckDatabaseFormat decide
		/// validity, possibly after asking the user.
		/// </summary>
		private bool ValidateDatabase()
		{
			//	The database file does not exist, copy the template
			if (!File.Exists(dataPath + dbFileName))
			{
				CopyTemplateFileFromResource(dbFileName, dataPath);
			}

			if (!CheckDatabaseFormat())
			{
				return false;
			}

			//	Copy the reports if they don't exist already
			string[] reportFiles = new string[] { "Customer Report.rpx", "Supplier Report.rpx", "Short Part Report.rpx", "Long Part Report.rpx" };
			foreach(string report in reportFiles)
			{
				if (!File.Exists(dataPath + report))
				{
					CopyTemplateFileFromResource(report, dataPath);
				}
			}

			return true;
		}

		/// <summary>
		/// Runs COUNT(*) on the five required tables only to prove they exist; the counts are
		/// discarded. A missing table raises OleDbException and yields false. The finally block
		/// closes the connection on every path.
		/// </summary>
		private bool CheckDatabaseTables()
		{
			OleDbConnection dbConnection = new OleDbConnection(dbConnectionString);
			OleDbCommand dbCommand = new OleDbCommand();
			dbCommand.Connection = dbConnection;
			try
			{
				dbConnection.Open();
				dbCommand.CommandText = "SELECT COUNT(*) FROM EthernetConnectionTable";
				int count = (int) dbCommand.ExecuteScalar();
				dbCommand.CommandText = "SELECT COUNT(*) FROM PartTable";
				count = (int) dbCommand.ExecuteScalar();
				dbCommand.CommandText = "SELECT COUNT(*) FROM SerialPortTable";
				count = (int) dbCommand.ExecuteScalar();
				dbCommand.CommandText = "SELECT COUNT(*) FROM UserFieldLabelTable";
				count = (int) dbCommand.ExecuteScalar();
				dbCommand.CommandText = "SELECT COUNT(*) FROM Transactions";
				count = (int) dbCommand.ExecuteScalar();
			}
			catch(InvalidOperationException) 
			{
				return false;
			}
			catch(OleDbException) 
			{
				return false;
			}
			finally
			{
				dbCommand.Dispose();
				dbConnection.Close();
				dbConnection.Dispose();
				dbConnection=null;
			}
			return true;
		}

		//	Compact and check the tables in the database
		public bool CheckDatabaseFormat()
		{
			//	compact the DB so that we can tell if it is corrupt
			if(!CompactDatabase(dbFileName, dbConnectionString))
			{
				// If the user's repair choice succeeds, checking continues on the replacement
				// file; otherwise false makes the caller exit IMS.
				if(!HandleInvalidDatabase(string.Empty))
				{
					return false;
				}
			}

			//	check the tables that we need
			if(!CheckDatabaseTables())
			{
				// A successful repair returns true without checking the tables again;
				// ResumeConnections checks them later and exits if they are still missing.
				if(!HandleInvalidDatabase(string.Empty))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Pick a database of the user's choice, or...
		/// Overwrite the database with a template(all data will be lost)
		/// </summary>
		private bool HandleInvalidDatabase(string errorMessage)
		{
			// The buttons map to Yes = pick a backup file, No = reinstall the template, Cancel =
			// give up. A true result means the file at dataPath was replaced.
			DialogResult responce = MessageBox.Show("The database is corrupt:\n" + (errorMessage.Length > 0 ? "\n\n" : "\n") + "Repair Options:\nYes    = Restore a previously backed up database\nNo     = As a last resort, restore the template database (All data will be lost)\nCancel = Exit IMS (No repair is done)", "Database Error", MessageBoxButtons.YesNoCancel);

			switch (responce) 
			{
				case DialogResult.Yes:
				{
					//	Return true if restored
					OpenFileDialog openFileDialog = new OpenFileDialog();
					openFileDialog.AddExtension = true;
					openFileDialog.CheckFileExists = true;
					openFileDialog.Filter = "Access Database (*.mdb)|*.mdb";
					openFileDialog.FilterIndex = 1;
					openFileDialog.Multiselect = false;
					openFileDialog.RestoreDirectory = true;
					openFileDialog.ShowHelp = false;
					openFileDialog.Title = "Restore Database";
					if (openFileDialog.ShowDialog() == DialogResult.OK)
					{
						//	Copy file
						try
						{
							// Overwrites the current database in place; on failure the break falls
							// through to return false.
							File.Copy(openFileDialog.FileName, dataPath + dbFileName, true);
						}
						catch(Exception ex)
						{
							MessageBox.Show(ex.Message, "Restore Error");
							break;
						}
						MessageBox.Show("Restore Complete", "Database Restore");
						return true;
					}
					break;
				}
				case DialogResult.No:
				{
					//	Overwrite
					if (File.Exists(dataPath + dbFileName))
					{
						// The damaged file is removed before the template is written; the copy
						// result is not checked and true is returned.
						File.Delete(dataPath + dbFileName);
					}
					CopyTemplateFileFromResource(dbFileName, dataPath);
					return true;
				}
				case DialogResult.Cancel:
				default:
					break;
			}

			//	last resort application will exit
			return false;
		}

		/// <summary>
		/// Finds the embedded resource as "IMS." plus the file name, e.g. "IMS.Customer
		/// Report.rpx". It reads the whole resource into memory and writes it with FileMode.Create,
		/// replacing any existing file. It returns false for the listed exceptions.
		/// </summary>
		private bool CopyTemplateFileFromResource(string fileName, string dataPath)
		{
			//	Get the requested file from this assemblies resource stream
			Stream sr;
			try
			{
				sr = Assembly.GetExecutingAssembly().GetManifestResourceStream("IMS" + "." + fileName);
			}
			catch(ArgumentException)
			{
				return false;
			}
			catch(System.Security.SecurityException)
			{
				return false;
			}
 			
			//	Create the file at the dataPath
			byte[] bytes = new byte[sr.Length];
			sr.Read(bytes, 0, (int) sr.Length);
			sr.Close();
			// This parameter hides the field of the same name and gets its own trailing backslash.
			if (!dataPath.EndsWith(@"\"))
				dataPath += @"\";
			FileStream fs;
			try
			{
				fs = new FileStream(dataPath + fileName, FileMode.Create);
				fs.Write(bytes, 0, bytes.Length);
				fs.Close();
			}
			catch(ArgumentException)
			{
				return false;
			}
			catch(System.Security.SecurityException)
			{
				return false;
			}
			catch(System.IO.FileNotFoundException)
			{
				return false;
			}
			catch(System.IO.IOException) 
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Compact the database
		/// </summary>
		private bool CompactDatabase(string dbFile, string connectionString)
		{
			//	To save the database
			string tempFile = dataPath + "DB.tmp";
			Cursor.Current = Cursors.WaitCursor;
			
			//	previous file was compacted but was not copied back to the database from\previous run
			if (File.Exists(tempFile)) {
				File.Delete(tempFile);
			}

			//	Create the temporary compacted DB
			JetEngineClass jet = new JetEngineClass();
			// The compacted copy goes to a temp file in the Jet 4.0 format (Engine Type 5). A
			// database that cannot be compacted is reported as corrupt.
			try
			{
				jet.CompactDatabase(connectionString, "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + tempFile + ";Jet OLEDB:Engine Type=5");
			}
			catch(Exception)
			{
				Cursor.Current = Cursors.Default;
				return false;
			}

			//	since we can not compact in place
			File.Delete(dataPath + dbFile);
			File.Move(tempFile, dataPath + dbFile);
			Cursor.Current = Cursors.Default;
			return true;
		}
		#endregion

		#region registration
		/// <summary>
		/// A valid license returns true. Otherwise the registration dialog decides: OK continues,
		/// Ignore continues in demo mode, and any other result returns false so IMS exits. The
		/// provider is disposed on every path.
		/// </summary>
		private bool ValidateRegistration()
		{
			bool returnValue = true;
			
			//	Prompt with the registration form should it be neccessary
			RegistrationProvider registrationProvider = new RegistrationProvider(dataPath + licenseFileName, "IMS-");
			
			//	Check for the existance of a valid license
			if (registrationProvider.IsRegistered)
			{
				returnValue = true;
			}
			else
			{
				RegistrationForm regForm = new RegistrationForm(registrationProvider);
				DialogResult result = regForm.ShowDialog();
				if (result != DialogResult.OK)
				{
					//	Cancel with Demo
					if (result == DialogResult.Ignore)
					{
						//	We are running the demo app
						this.runDemo = true;
					}
					else
					{
						returnValue = false;
					}
				}
				regForm.Dispose();
			}
			registrationProvider.Dispose();

			return returnValue;
		}
		#endregion
		
		#region communication
		/// <summary>
		/// Unhooks and disposes both managers and sets them to null. Only rows showing "Open"
		/// become "Suspended"; the next ResumeConnections rebuilds every row.
		/// </summary>
		private void SuspendConnections()
		{
			Cursor.Current = Cursors.WaitCursor;
			//	Clean Up Comm Managers
			if (serialManager !=null)
			{
				serialManager.Command -=new SerialManager.CommandEventHandler(SerialManagerCommandHandler);
				serialManager.Dispose();
				serialManager= null;
			}
			if (ethernetManager !=null)
			{
				ethernetManager.Command -=new EthernetManager.CommandEventHandler(EthernetManagerCommandHandler);
				ethernetManager.Dispose();
				ethernetManager= null;
			}

			//clean up
			GC.Collect();
				
			//	Update Connection List with status
			foreach (ListViewItem connect in this.ConnectionListView.Items)
			{
				if (connect.SubItems[1].Text == "Open") {
					connect.SubItems[1].Text = "Suspended";
				}
			}
			Cursor.Current = Cursors.Default ;
		}

		/// <summary>
		/// Called at startup and after options, backup and restore. The tables are checked first
		/// because the database file may have just been replaced.
		/// </summary>
		private void ResumeConnections()
		{
			//	Check the DB that all the needed tables are there
			if(!CheckDatabaseTables())
			{
				MessageBox.Show("Invalid database\nIMS will now exit", "Database Error");
				Application.Exit();
				// Both managers stay null after this exit path.
				return;
			}

			Cursor.Current = Cursors.WaitCursor;

			//	Logging options from the config
			bool logTransactions = System.Configuration.ConfigurationSettings.AppSettings["LogTransactions"]  == "Yes";
			bool logCommunication = System.Configuration.ConfigurationSettings.AppSettings["CommunicationLog"] == "Yes";

			//	Set A Serial Manager
			serialManager = new SerialManager(dbConnectionString, logTransactions, logCommunication);

			//	Setup A Ethernet Manager
			ethernetManager = new EthernetManager(dbConnectionString, logTransactions, logCommunication);
			
			//	Wire event handlers
			serialManager.Command +=new SerialManager.CommandEventHandler(SerialManagerCommandHandler);
			ethernetManager.Command +=new EthernetManager.CommandEventHandler(EthernetManagerCommandHandler);

			//	Report connections and their status
			LoadConnections();
			Cursor.Current = Cursors.Default ;
		}

		/// <summary>
		/// Each connection string holds a name and a status separated by the first '|'. For
		/// example, "COM1|Open" shows "COM1" in the Connection column and "Open" in the Status
		/// column.
		/// </summary>
		private void LoadConnections()
		{			
			//	Clear the connectionList
			this.ConnectionListView.BeginUpdate();
			this.ConnectionListView.Items.Clear();

			//	Get the connection Lists from the Serial and Ethernet Managers and concat the ArrayLists
			ArrayList list = serialManager.Connections;
			list.AddRange(ethernetManager.Connections);

			//	Display Each Connection
			int index;
			ListViewItem listViewItem;
			foreach(string item in list)
			{
				index = item.IndexOf('|');
				listViewItem = this.ConnectionListView.Items.Add(item.Substring(0,index));
				listViewItem.SubItems.Add(item.Substring(index + 1));
			}

			this.ConnectionListView.EndUpdate();
		}
		#endregion
		
		#region menu action
		/// <summary>
		/// An ApplicationException from the part dialog is ignored, and the main form stays open.
		/// </summary>
		private void MenuFileParts_Click(object sender, System.EventArgs e)
		{
			try
			{
				PartForm partForm = new PartForm(dbConnectionString, runDemo);
				partForm.ShowDialog(this);
				partForm.Dispose();
			}
			catch(ApplicationException) {}
		}

		private void MenuFileExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
			Application.Exit();
		}

		/// <summary>
		/// The managers stay disposed while options are edited. New ones are built from the
		/// database afterwards, even if the dialog threw.
		/// </summary>
		private void MenuToolsOptions_Click(object sender, System.EventArgs e)
		{
			SuspendConnections();
			try
			{
				OptionForm optionForm = new OptionForm(dbConnectionString);
				optionForm.ShowDialog(this);
				optionForm.Dispose();
			}
			catch(ApplicationException) {}
			ResumeConnections();
		}

		/// <summary>
		/// Handle resize
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			// Splits the client area into two halves with integer division. At height 257, the
			// connection list is 128 high, and the activity list starts at y 128 and is also 128
			// high.
			this.ConnectionListView.Location = new Point(0, 0);
			this.ConnectionListView.Size = new Size(this.ClientSize.Width, this.ClientSize.Height / 2);

			this.ActivityListBox.Location = new Point(0, this.ClientSize.Height / 2);
			this.ActivityListBox.Size = new Size(this.ClientSize.Width, this.ClientSize.Height / 2);
		}

		/// <summary>
		/// Only an OleDbException from the constructor is caught; the import itself runs outside
		/// the try.
		/// </summary>
		private void MenuFileImport_Click(object sender, System.EventArgs e)
		{
			Import import;

			try 
			{
				import = new Import(dbConnectionString, "SELECT IDCode, AltPartNumber, AltPartNumber2, PartName, LotNumber, Inventory, Location, Threshold, LeadTime, StdBatchPackQty, Cost, Customer, Supplier, DateEntered, LastDateAccessed, UnitWeightPer1000, TareWeight, UserField1, UserField2, UserField3, UserField4, UserField5 FROM PartTable", this.runDemo);
			}
			catch(OleDbException ex) 
			{
				MessageBox.Show(ex.Message, "Import Error");
				return;			
			}

			import.ImportFromFile();
			import.Dispose();
		}

		/// <summary>
		/// Uses the same column list as import, so an exported file lists the same columns in the
		/// same order.
		/// </summary>
		private void MenuFileExport_Click(object sender, System.EventArgs e)
		{
			Export export = null;

			try 
			{
				export = new Export(dbConnectionString, "SELECT IDCode, AltPartNumber, AltPartNumber2, PartName, LotNumber, Inventory, Location, Threshold, LeadTime, StdBatchPackQty, Cost, Customer, Supplier, DateEntered, LastDateAccessed, UnitWeightPer1000, TareWeight, UserField1, UserField2, UserField3, UserField4, UserField5 FROM PartTable");
			}
			catch(OleDbException ex) 
			{
				MessageBox.Show(ex.Message, "Export Error");
				return;	
			}
			export.ExportToFile();
			export.Dispose();
		}

		/// <summary>
		/// An empty part table needs confirmation. A count failure has already been shown by
		/// GetPartCount, so the handler simply returns.
		/// </summary>
		private void MenuFileBackup_Click(object sender, System.EventArgs e)
		{
			//	Let them decide if error
			try
			{
				if (GetPartCount() == 0 && MessageBox.Show("There are 0 parts in the Part Table.\nBackup anyway?", "Information", MessageBoxButtons.YesNo) == DialogResult.No) {return;}
			}
			catch(ApplicationException) {return;}

			//	Prompt for where to backup the Db
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.AddExtension = true;
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.Filter = "Access Database (*.mdb)|*.mdb";
			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.Title = "Backup Database";
			// The suggested name ends in the current date as eight digits, year first.
			saveFileDialog.FileName = string.Format(CultureInfo.CurrentUICulture,"IMSDBBackup{0}.mdb",DateTime.Now.ToString("yyyyMMdd",CultureInfo.CurrentUICulture));
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				//	Show wait cursor
				Cursor.Current = Cursors.WaitCursor;

				// The managers are disposed before copying. The finally block resumes them even
				// when the copy fails and the catch returns.
				SuspendConnections();
				try
				{
					//	Copy file
					File.Copy(dataPath + dbFileName, saveFileDialog.FileName, true);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, "Backup Error");
					return;
				}
				finally
				{
					ResumeConnections();

					//	Default Cursor
					Cursor.Current = Cursors.Default;
				}

				MessageBox.Show("Backup Complete", "Database Backup");
			}
		}

		/// <summary>
		/// Count the number of records in the Parts Table
		/// </summary>
		/// <returns>The count is 0 because there are no records</returns>
		/// <exception cref="ApplicationException"><c>ApplicationException</c> is a database access error.</exception>
		private int GetPartCount() 
		{
			int count;
			OleDbConnection dbConnection = new OleDbConnection(dbConnectionString);
			OleDbCommand dbCommand = dbConnection.CreateCommand();
			
			try 
			{
				dbConnection.Open();
				dbCommand.CommandText = "SELECT COUNT(*) FROM PartTable";
				count = (int) dbCommand.ExecuteScalar();
			}
			catch(Exception ex) 
			{
				MessageBox.Show(ex.Message, "Database Error");
				throw new ApplicationException("Invalid Database");
			}
			finally
			{
				dbCommand.Dispose();
				dbConnection.Close();
				dbConnection.Dispose();
			}
			
			return count;
		}

		/// <summary>
		/// Unlike HandleInvalidDatabase, a restore does not compact the file. ResumeConnections
		/// then checks the restored tables and exits IMS if they are missing.
		/// </summary>
		private void MenuFileRestore_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.AddExtension = true;
			openFileDialog.CheckFileExists = true;
			openFileDialog.Filter = "Access Database (*.mdb)|*.mdb";
			openFileDialog.FilterIndex = 1;
			openFileDialog.Multiselect = false;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.ShowHelp = false;
			openFileDialog.Title = "Restore Database";
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				//	Show wait cursor
				Cursor.Current = Cursors.WaitCursor;

				//	Suspend All Connections while restore takes place
				SuspendConnections();

				try
				{
					//	Copy file
					File.Copy(openFileDialog.FileName, dataPath + dbFileName, true);
					MessageBox.Show("Restore Complete", "Database Restore");
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, "Restore Error");
				}
				
				//	Resume All Connections after the restore
				ResumeConnections();

				//	Restore Default Cursor
				Cursor.Current = Cursors.Default;
			}
		}

		private void MenuToolsReports_Click(object sender, System.EventArgs e)
		{
			// dataPath is where ValidateDatabase placed the .rpx report templates.
			ReportForm reportForm = new ReportForm(dataPath, dbConnectionString, this.runDemo);
			reportForm.ShowDialog();
			reportForm.Dispose();
		}

		private void MenuToolsReportDesigner_Click(object sender, System.EventArgs e)
		{
			// Drops the trailing backslash before the path is written out.
			string tempPath = dataPath.Substring(0, dataPath.Length - 1);
			
			//	Create a temporary file with the needed info
			try
			{
				// The temp file holds four lines for the external designer: the license mode, the
				// data path, the connection string and a default query. Any failure, including
				// failure to start the executable, is reported in one message.
				StreamWriter sw = new StreamWriter(Path.GetTempPath() + "DiamondReports.txt");
			
				//	Demo or Registered
				sw.WriteLine(this.runDemo? "Demo" : "Registered");

				//	the data path
				sw.WriteLine(tempPath);

				//	The connection string
				sw.WriteLine(dbConnectionString);

				//	The default SQL statement
				sw.WriteLine("SELECT * FROM [PartTable], [UserFieldLabelTable]");
				sw.Close();

				Cursor.Current = Cursors.WaitCursor;
				System.Diagnostics.Process.Start("DiamondReports.exe");
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error Starting the Report Designer\n" + ex.Message, "Report Designer Error");
			}
			Cursor.Current = Cursors.Default;
		}

		private void MenuHelpAbout_Click(object sender, System.EventArgs e)
		{
			// The About form may register the product. Demo mode is only ever switched off here,
			// never back on.
			RegistrationProvider registrationProvider = new RegistrationProvider(dataPath + licenseFileName, "IMS-");
			AboutForm aboutForm = new AboutForm(registrationProvider);
			aboutForm.ShowDialog(this);
			
			//	if it was demo and we are now registered disable demo
			if(this.runDemo && registrationProvider.IsRegistered)
			{
				this.runDemo = false;
			}
			registrationProvider.Dispose();
			aboutForm.Dispose();
		}

		//	Event Handlers
		private void EthernetManagerCommandHandler(object sender,EthernetManager.CommandEventArgs args)
		{
			// Both manager handlers pass their event fields into ProcessActivity, which handles
			// calls from any thread.
			ProcessActivity(args.Connection, args.Action, args.IDCode, args.InventoryChangeAmount);
		}

		private void SerialManagerCommandHandler(object sender,SerialManager.CommandEventArgs args)
		{
			ProcessActivity(args.Connection, args.Action, args.IDCode, args.InventoryChangeAmount);
		}

		/// <summary>
		/// When called off the UI thread, it queues itself with the same arguments through
		/// BeginInvoke and returns. Otherwise it builds an entry, e.g. connection COM1, '+', ID
		/// A12, amount 5 gives "...: Connection COM1 is adding inventory (5) for ID Code A12".
		/// </summary>
		private void ProcessActivity(string connection, char action, string idCode, string inventoryChangeAmount)
		{
			if (this.InvokeRequired)
			{
				Test test = new Test(this.ProcessActivity);
				object[] parms = new object [] {connection, action, idCode, inventoryChangeAmount};
				this.BeginInvoke(test, parms);
			}
			else
			{
				//	Create a log entry
				string entry = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + ": Connection " + connection + " is ";
				switch (action)
				{
					case '?':
						entry += "querying ID Code " + idCode;
						break;
					case '+':
						entry += "adding inventory (" + inventoryChangeAmount.ToString() + ") for ID Code " + idCode;
						break;
					case '-':
						entry += "subtracting inventory (" + inventoryChangeAmount.ToString() + ") for ID Code " + idCode;
						break;
						
					case '*':
						entry += "issuing a Non-Add (" + inventoryChangeAmount + ") for ID Code " + idCode;
						break;
					// A ',' adds no text, so that entry ends with "is ".
					case ',':
						break;
					default:
						entry += "sending an unknown command (" + action + ")";
						break;
				}

				Monitor.Enter(ActivityListBox);
				// The list holds at most 500 entries; at 500 the oldest is removed before adding.
				// Selecting the new entry scrolls it into view.
				if (ActivityListBox.Items.Count >= 500)
				{
					ActivityListBox.Items.RemoveAt(0);
				}
				ActivityListBox.SelectedIndex = ActivityListBox.Items.Add(entry);
				Monitor.Exit(ActivityListBox);
				// The popup handlers normally run only when a menu opens, so they are called here
				// to keep the Clear and Copy items enabled to match the list.
				ActivityListBoxContextMenu_Popup(this, new EventArgs());
				MenuEdit_Popup(this, new EventArgs());
			}
		}
			
		private void MenuActivityListBoxClear_Click(object sender, System.EventArgs e)
		{
			ActivityListBox.Items.Clear();
		}

		/// <summary>
		/// Each entry is followed by CRLF, including the last one; an empty list copies an empty
		/// string.
		/// </summary>
		private void MenuActivityListBoxCopyToClipboard_Click(object sender, System.EventArgs e)
		{
			//	Copy all items to a string
			string clippy = string.Empty;
			foreach(string str in ActivityListBox.Items)
			{
				clippy += str + "\r\n";
			}
			Clipboard.SetDataObject(clippy);
		}
		
		/// <summary>
		/// Clear and Copy are enabled only while the list has entries.
		/// </summary>
		private void ActivityListBoxContextMenu_Popup(object sender, System.EventArgs e)
		{
			MenuActivityListBoxClear.Enabled = ActivityListBox.Items.Count > 0;
			MenuActivityListCopyToClipboard.Enabled = ActivityListBox.Items.Count > 0;
		}

		private void MenuEdit_Popup(object sender, System.EventArgs e)
		{
			MenuEditClearActivityHistory.Enabled = ActivityListBox.Items.Count > 0;
			MenuEditCopyActivityHistoryToClipboard.Enabled = ActivityListBox.Items.Count > 0;
		}
		#endregion
	}
}
