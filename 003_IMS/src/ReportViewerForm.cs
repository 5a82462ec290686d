/*
 * Runs the report passed to it in its constructor, adds the evaluation text to every page in demo
 * mode, and shows the finished document in a viewer that fills the maximized form. If the run
 * fails, the constructor shows the error and rethrows, so the caller never gets a form with an
 * empty viewer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Export.Html;
using DataDynamics.ActiveReports.Viewer;

namespace IMS
{
	/// <summary>
	/// Summary description for ReportViewerForm.
	/// </summary>
	public class ReportViewerForm : System.Windows.Forms.Form
	{
		private DataDynamics.ActiveReports.Viewer.Viewer reportViewer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReportViewerForm(ActiveReport report, bool runDemo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			try
			{
				report.Run();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error creating report:\n" + ex.Message, "Report Error");
				// Rethrowing keeps the original exception, and ReportForm catches it.
				throw;
			}
			if (runDemo)
			{
				foreach (DataDynamics.ActiveReports.Document.Page page in report.Document.Pages)
				{
					page.DrawText("Evaluation Copy of IMS", 1, page.Height - 1, 3, 1);
				}
			}
			// The document is handed over after stamping, so the viewer shows the stamped pages.
			reportViewer.Document = report.Document;
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.reportViewer = new DataDynamics.ActiveReports.Viewer.Viewer();
			this.SuspendLayout();
			// 
			// reportViewer
			// 
			this.reportViewer.BackColor = System.Drawing.SystemColors.Control;
			this.reportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportViewer.Location = new System.Drawing.Point(0, 0);
			this.reportViewer.Name = "reportViewer";
			this.reportViewer.ReportViewer.CurrentPage = 0;
			this.reportViewer.ReportViewer.MultiplePageCols = 3;
			this.reportViewer.ReportViewer.MultiplePageRows = 2;
			this.reportViewer.Size = new System.Drawing.Size(312, 318);
			this.reportViewer.TabIndex = 0;
			this.reportViewer.TableOfContents.Text = "Contents";
			this.reportViewer.TableOfContents.Width = 200;
			this.reportViewer.Toolbar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			// 
			// ReportViewerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(312, 318);
			this.Controls.Add(this.reportViewer);
			this.Name = "ReportViewerForm";
			this.ShowInTaskbar = false;
			this.Text = "Report Viewer";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
