/*
 * Lists the .rpx report layouts found in the data folder and lets the user print, preview or
 * export the selected one. Each action loads the chosen layout, binds it to an OLE DB source built
 * from the stored connection string and one fixed query, and runs it. In demo mode each action
 * stamps an evaluation notice on every page. Printing and exporting run the report here, but
 * preview hands the unrun report to ReportViewerForm, which runs and stamps it itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Export.Html;
using DataDynamics.ActiveReports.Export.Pdf;
using DataDynamics.ActiveReports.Export.Rtf;
using DataDynamics.ActiveReports.Export.Text;
using DataDynamics.ActiveReports.Export.Tiff;
using DataDynamics.ActiveReports.Export.Xls;
using System.IO;

namespace IMS
{
	/// <summary>
	/// Summary description for ReportForm.
	/// </summary>
	public class ReportForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox ReportListBox;
		private System.Windows.Forms.Button PrintButton;
		private System.Windows.Forms.Button PreviewButton;
		private System.Windows.Forms.Button CloseButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Folder holding the .rpx files; the handlers join it to the list entry with a backslash
		/// to rebuild each file's path.
		/// </summary>
		private string dataPath;
		/// <summary>
		/// When true, every printed, previewed or exported page gets the evaluation text.
		/// </summary>
		private bool runDemo = false;
		private HtmlExport htmlExport;
		private System.Windows.Forms.Button ExportButton;
		private PdfExport pdfExport;
		private RtfExport rtfExport;
		private TextExport textExport;
		private TiffExport tiffExport;
		private XlsExport xlsExport;
		private string dbConnectionString;

		public ReportForm(string dataPath, string connectionString, bool demo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.dataPath = dataPath;
			dbConnectionString = connectionString;
			runDemo = demo;
			// The list must be filled before the first entry can be selected below.
			LoadReportList();
			// With no layouts there is nothing to select, so Print, Preview and Export are turned off.
			if (ReportListBox.Items.Count > 0)
			{
				// Selecting an entry up front gives the handlers a non-null SelectedItem to build
				// the layout path from.
				ReportListBox.SelectedIndex = 0;
			}
			else
			{
				PrintButton.Enabled = PreviewButton.Enabled = ExportButton.Enabled = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReportForm));
			this.ReportListBox = new System.Windows.Forms.ListBox();
			this.PrintButton = new System.Windows.Forms.Button();
			this.PreviewButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.htmlExport = new DataDynamics.ActiveReports.Export.Html.HtmlExport();
			this.ExportButton = new System.Windows.Forms.Button();
			this.pdfExport = new DataDynamics.ActiveReports.Export.Pdf.PdfExport();
			this.rtfExport = new DataDynamics.ActiveReports.Export.Rtf.RtfExport();
			this.textExport = new DataDynamics.ActiveReports.Export.Text.TextExport();
			this.tiffExport = new DataDynamics.ActiveReports.Export.Tiff.TiffExport();
			this.xlsExport = new DataDynamics.ActiveReports.Export.Xls.XlsExport();
			this.SuspendLayout();
			// 
			// ReportListBox
			// 
			this.ReportListBox.Location = new System.Drawing.Point(8, 8);
			this.ReportListBox.Name = "ReportListBox";
			this.ReportListBox.Size = new System.Drawing.Size(184, 251);
			this.ReportListBox.TabIndex = 0;
			// 
			// PrintButton
			// 
			this.PrintButton.Location = new System.Drawing.Point(200, 8);
			this.PrintButton.Name = "PrintButton";
			this.PrintButton.TabIndex = 1;
			this.PrintButton.Text = "&Print";
			this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
			// 
			// PreviewButton
			// 
			this.PreviewButton.Location = new System.Drawing.Point(200, 40);
			this.PreviewButton.Name = "PreviewButton";
			this.PreviewButton.TabIndex = 2;
			this.PreviewButton.Text = "Pre&view";
			this.PreviewButton.Click += new System.EventHandler(this.PreviewButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Location = new System.Drawing.Point(200, 232);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.TabIndex = 3;
			this.CloseButton.Text = "&Close";
			// 
			// ExportButton
			// 
			this.ExportButton.Location = new System.Drawing.Point(200, 72);
			this.ExportButton.Name = "ExportButton";
			this.ExportButton.TabIndex = 4;
			this.ExportButton.Text = "&Export";
			this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
			// 
			// textExport
			// 
			this.textExport.Encoding = ((System.Text.Encoding)(resources.GetObject("textExport.Encoding")));
			// 
			// tiffExport
			// 
			this.tiffExport.Dither = false;
			// 
			// xlsExport
			// 
			this.xlsExport.Tweak = 0;
			// 
			// ReportForm
			// 
			this.AcceptButton = this.CloseButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(282, 266);
			this.Controls.Add(this.ExportButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.PreviewButton);
			this.Controls.Add(this.PrintButton);
			this.Controls.Add(this.ReportListBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReportForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Reports";
			this.ResumeLayout(false);

		}
		#endregion

		private void LoadReportList()
		{
			DirectoryInfo rptDirInfo = new DirectoryInfo(dataPath);

			foreach (FileInfo fileInfo in rptDirInfo.GetFiles("*.rpx"))
			{
				string rptName = fileInfo.Name;
				// The extension is dropped for display, for example "Parts.rpx" becomes "Parts";
				// the handlers add ".rpx" back.
				rptName = Path.GetFileNameWithoutExtension(rptName);
				ReportListBox.Items.Add(rptName);
			}
		}

		private void PrintButton_Click(object sender, System.EventArgs e)
		{
			ActiveReport report = new ActiveReport();
			try
			{
				report.LoadLayout(dataPath + @"\" + (string)ReportListBox.SelectedItem + ".rpx");
				OleDBDataSource ds = new OleDBDataSource();
				ds.ConnectionString = dbConnectionString;
				// Both tables are listed with no join condition, so each PartTable row is paired
				// with each UserFieldLabelTable row: with 10 parts and one label row, the report
				// gets 10 rows.
				ds.SQL = "SELECT * FROM PartTable, UserFieldLabelTable";
				report.DataSource = ds;
				report.Run();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error creating report:\n" + ex.Message, "Report Error");
				return;
			}
			// Stamping happens after Run because the document's pages exist only once the report
			// has run.
			if (runDemo)
			{
				foreach (DataDynamics.ActiveReports.Document.Page page in report.Document.Pages)
				{
					// Draws the notice one unit above the page's bottom edge, so it lands at the
					// foot of each page.
					page.DrawText("Evaluation Copy of IMS", 1, page.Height - 1, 3, 1);
				}
			}
			report.Document.Print(true, false, true);
		}

		private void PreviewButton_Click(object sender, System.EventArgs e)
		{
			ActiveReport report = new ActiveReport();
			try
			{
				// Only the layout is loaded here; the viewer's constructor calls Run and applies
				// the demo stamp.
				report.LoadLayout(dataPath + @"\" + (string)ReportListBox.SelectedItem + ".rpx");
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error creating report:\n" + ex.Message, "Report Error");
				return;
			}
			OleDBDataSource ds = new OleDBDataSource();
			ds.ConnectionString = dbConnectionString;
			ds.SQL = "SELECT * FROM PartTable, UserFieldLabelTable";
			report.DataSource = ds;
			// The wait cursor covers the report run inside the viewer's constructor.
			Cursor.Current = Cursors.WaitCursor;
			ReportViewerForm rptViewer;
			try
			{
				// A failed run inside the viewer shows its own message and rethrows, so no viewer
				// is shown.
				rptViewer = new ReportViewerForm(report, runDemo);
			}
			catch (Exception)
			{
				// The viewer has already shown the error.
				Cursor.Current = Cursors.Default;
				return;
			}
			rptViewer.Show();
			// Keeps the wait cursor until the viewer reports itself visible.
			do 
			{
				;
			}
			while (!rptViewer.Visible);

			Cursor.Current = Cursors.Default;
		}

		private void ExportButton_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();

			sfd.AddExtension = true;
			sfd.CheckPathExists = true;
			sfd.CreatePrompt = false;
			sfd.Filter = "HTML File (*.html)|*.html" +
				"|PDF File (*.pdf)|*.pdf" +
				"|RTF File (*.rtf)|*.rtf" +
				"|Text File (*.txt)|*.txt" +
				"|TIFF File (*.tif)|*.tif" +
				 "|XLS File (*.xls)|*.xls";
			sfd.OverwritePrompt = true;
			sfd.RestoreDirectory = true;
			sfd.ShowHelp = false;
			sfd.Title = "Export IMS Report";

			// Choosing cancel in the save dialog ends the handler with no report run.
			if (sfd.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				ActiveReport report = new ActiveReport();
				try
				{
					report.LoadLayout(dataPath + @"\" + (string)ReportListBox.SelectedItem + ".rpx");
					OleDBDataSource ds = new OleDBDataSource();
					ds.ConnectionString = dbConnectionString;
					ds.SQL = "SELECT * FROM PartTable, UserFieldLabelTable";
					report.DataSource = ds;
					report.Run();
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Error creating report:\n" + ex.Message, "Report Error");
					return;
				}
				if (runDemo)
				{
					foreach (DataDynamics.ActiveReports.Document.Page page in report.Document.Pages)
					{
						page.DrawText("Evaluation Copy of IMS", 1, page.Height - 1, 3, 1);
					}
				}
				// FilterIndex is 1-based and follows the order of the Filter string: 1 HTML, 2
				// PDF, 3 RTF, 4 text, 5 TIFF, 6 XLS.
				switch (sfd.FilterIndex)
				{
					case 1: htmlExport.Export(report.Document, sfd.FileName);
						break;

					case 2: pdfExport.Export(report.Document, sfd.FileName);
						break;

					case 3: rtfExport.Export(report.Document, sfd.FileName);
						break;

					case 4: textExport.Export(report.Document, sfd.FileName);
						break;

					case 5: tiffExport.Export(report.Document, sfd.FileName);
						break;

					case 6: xlsExport.Export(report.Document, sfd.FileName);
						break;

					// Any other index gets an error message and no file is written.
					default:
						Cursor.Current = Cursors.Default;
						MessageBox.Show("Invalid export file format", "Export Error");
						return;
				}
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Export Complete", "Report Export");
			}
		}
	}
}
