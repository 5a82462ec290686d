using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DataDynamics.ActiveReports.DataSources;

namespace DataDynamics.ActiveReports.ReportDesigner
{
	/// <summary>
	/// The report designer's main window: it shows the opened report run against the IMS
	/// database, and its menu opens the Open and Export dialogs.
	/// </summary>
	public class DiamondReportsForm : System.Windows.Forms.Form
	{
		private MainMenu mainMenu;
		private MenuItem menuFile;
		private MenuItem menuFileOpen;
		private MenuItem menuFileExport;
		private MenuItem menuFileSeparator;
		private MenuItem menuFileExit;
		private DataDynamics.ActiveReports.Viewer.Viewer reportViewer;
		private OpenFileDialog ofd;

		private ActiveReport report = null;
		// Only a "Registered" first line in the settings file ends demo mode.
		private bool runDemo = true;
		private string dataPath = null;
		private string dbConnectionString = null;
		private string sql = null;

		/// <summary>
		/// IMS's Tools > Report Designer writes DiamondReports.txt in the temp folder and starts
		/// this program.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.Run(new DiamondReportsForm(Path.GetTempPath() + "DiamondReports.txt"));
		}

		/// <summary>
		/// Reads the settings file, one value per line: Demo or Registered, the data path, the
		/// connection string and the SQL. Without it the program stays in demo mode and reports
		/// run without data.
		/// </summary>
		public DiamondReportsForm(string settingsFile)
		{
			InitializeComponent();
			if (File.Exists(settingsFile))
			{
				using (StreamReader sr = new StreamReader(settingsFile))
				{
					runDemo = sr.ReadLine() != "Registered";
					dataPath = sr.ReadLine();
					dbConnectionString = sr.ReadLine();
					sql = sr.ReadLine();
				}
			}
			ofd.InitialDirectory = dataPath;
		}

		private void InitializeComponent()
		{
			this.mainMenu = new MainMenu();
			this.menuFile = new MenuItem("&File");
			this.menuFileOpen = new MenuItem("&Open...", new EventHandler(this.menuFileOpen_Click));
			this.menuFileExport = new MenuItem("&Export...", new EventHandler(this.menuFileExport_Click));
			this.menuFileSeparator = new MenuItem("-");
			this.menuFileExit = new MenuItem("E&xit", new EventHandler(this.menuFileExit_Click));
			this.reportViewer = new DataDynamics.ActiveReports.Viewer.Viewer();
			this.ofd = new OpenFileDialog();
			this.mainMenu.MenuItems.Add(this.menuFile);
			this.menuFile.MenuItems.AddRange(new MenuItem[] { this.menuFileOpen, this.menuFileExport, this.menuFileSeparator, this.menuFileExit });
			this.reportViewer.Dock = DockStyle.Fill;
			this.ofd.Filter = "Report Layouts (*.rpx)|*.rpx";
			this.ClientSize = new System.Drawing.Size(900, 700);
			this.Controls.Add(this.reportViewer);
			this.Menu = this.mainMenu;
			this.Text = "Diamond Reports";
			this.Shown += new EventHandler(this.menuFileOpen_Click);
		}

		/// <summary>
		/// The pages of the report last run, stamped in demo mode; null before any report opens.
		/// </summary>
		public DataDynamics.ActiveReports.Document.Document ReportDocument
		{
			get { return report == null ? null : report.Document; }
		}

		/// <summary>
		/// Nothing here edits a layout; the dialogs mark each report they open as unmodified.
		/// </summary>
		public bool ARDesignerIsDirty { get; set; }

		/// <summary>
		/// Shows the Open dialog when open is set and opens the chosen layout; true when a report
		/// was opened. Only the Open dialog's button calls this, with true.
		/// </summary>
		public bool CallDialog(bool open)
		{
			if (!open || ofd.ShowDialog(this) != DialogResult.OK)
			{
				return false;
			}
			try
			{
				LoadReportFromFile(ofd.FileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "The report could not be opened:\n" + ex.Message, "Open Error");
				return false;
			}
			SetFileTitle(ofd.FileName);
			ARDesignerIsDirty = false;
			return true;
		}

		/// <summary>
		/// Opens a layout file and records it in Settings\Recent.xml beside the program.
		/// </summary>
		public void LoadReportFromFile(string fileName)
		{
			ActiveReport loaded = new ActiveReport();
			loaded.LoadLayout(fileName);
			ShowReport(loaded);

			DataSet dsRecent = new DataSet("RecentData");
			dsRecent.Locale = CultureInfo.InvariantCulture;
			string recentFile = Path.Combine(Path.Combine(Application.StartupPath, "Settings"), "Recent.xml");
			if (File.Exists(recentFile))
			{
				dsRecent.ReadXml(recentFile);
			}
			DataTable dtRecent = dsRecent.Tables["Reports"];
			if (dtRecent == null)
			{
				dtRecent = dsRecent.Tables.Add("Reports");
				dtRecent.Columns.Add("ReportPath", typeof(string));
				dtRecent.Columns.Add("TimeStamp", typeof(DateTime));
			}
			dtRecent.Rows.Add(Path.GetFullPath(fileName), DateTime.Now);
			dsRecent.WriteXml(recentFile, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// Opens a layout from a stream, as an add-in hands it over.
		/// </summary>
		public void SetReportViaStream(Stream stream)
		{
			ActiveReport loaded = new ActiveReport();
			loaded.LoadLayout(stream);
			ShowReport(loaded);
		}

		public void SetFileTitle(string title)
		{
			this.Text = "Diamond Reports - " + title;
		}

		/// <summary>
		/// Runs the report on the IMS database with IMS's SQL, stamps every page in demo mode as
		/// IMS does, and shows the pages.
		/// </summary>
		private void ShowReport(ActiveReport newReport)
		{
			OleDBDataSource ds = null;
			if (dbConnectionString != null)
			{
				ds = new OleDBDataSource();
				ds.ConnectionString = dbConnectionString;
				ds.SQL = sql;
			}
			newReport.DataSource = ds;
			newReport.Run();
			if (runDemo)
			{
				foreach (DataDynamics.ActiveReports.Document.Page page in newReport.Document.Pages)
				{
					page.DrawText("Evaluation Copy of IMS", 1, page.Height - 1, 3, 1);
				}
			}
			report = newReport;
			reportViewer.Document = report.Document;
		}

		/// <summary>
		/// The Open dialog's New Report only closes it, so an empty report is opened first; a
		/// report chosen in the dialog replaces it.
		/// </summary>
		private void menuFileOpen_Click(object sender, EventArgs e)
		{
			ActiveReport newReport = new ActiveReport();
			newReport.Sections.Add(new PageHeader());
			newReport.Sections.Add(new Detail());
			newReport.Sections.Add(new PageFooter());
			foreach (Section section in newReport.Sections)
			{
				section.Name = section.GetType().Name;
				section.Height = 0.25f;
			}
			ShowReport(newReport);
			SetFileTitle("New Report");
			ARDesignerIsDirty = false;

			OpenReportDialog dialog = new OpenReportDialog();
			dialog.ParentFormHolder = this;
			dialog.ShowDialog(this);
		}

		private void menuFileExport_Click(object sender, EventArgs e)
		{
			Export dialog = new Export();
			dialog.ParentFormHolder = this;
			dialog.ShowDialog(this);
		}

		private void menuFileExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
