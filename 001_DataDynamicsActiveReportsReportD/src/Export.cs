/*
 * A dialog that lets the user pick an export format, adjust that format's settings in a property
 * grid, and write the parent form's report document to a file of their choosing. Choosing a format
 * creates a fresh export object and binds it to the grid. The OK handler then checks the object's
 * runtime type, asks for a file name and exports. The parent form must be supplied through
 * Show(parent) or ParentFormHolder before OK, because its ReportDocument is what gets exported. A
 * canceled save dialog is signaled by a private exception so that every branch leaves through the
 * same exit path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using DataDynamics.ActiveReports.Export.Pdf;
using DataDynamics.ActiveReports.Export.Rtf;
using DataDynamics.ActiveReports.Export.Tiff;
using DataDynamics.ActiveReports.Export.Html;
using DataDynamics.ActiveReports.Export.Xls;
using DataDynamics.ActiveReports.Export.Text;

namespace DataDynamics.ActiveReports.ReportDesigner
{
    public class Export : System.Windows.Forms.Form
    {
        /// <summary>
        /// The user canceled the dialog.
        /// </summary>
        private class UserCanceledDialogException : System.ApplicationException
        {
            public UserCanceledDialogException() : base()
            {
            }
        }

        /// <summary>
        /// Holds the RDF version so the property grid has an object to edit for RDF, as it does for
        /// the library's export components. Its value defaults to Rdf2004.
        /// </summary>
        private class RdfDocumentSettings
        {
            private DataDynamics.ActiveReports.Document.RdfFormat rdfVersion;
            public RdfDocumentSettings()
	        {
                rdfVersion = DataDynamics.ActiveReports.Document.RdfFormat.Rdf2004;
            }

            public DataDynamics.ActiveReports.Document.RdfFormat RdfVersion
            {
                get { return this.rdfVersion; }
                set { this.rdfVersion = value; }
            }
        }

		private System.Windows.Forms.Label lblExport;
		private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.ComboBox cboExportFormat;
		private System.Windows.Forms.Label lblExportFormat;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblPDFFilename;
		private System.Windows.Forms.TextBox txtPDFFilename;
		private System.Windows.Forms.TextBox txtHTMLFolder;
		private System.Windows.Forms.Label lblHTMLFolder;
		private System.Windows.Forms.Button btnHTMLFolder;
		private System.Windows.Forms.TextBox txtHTMLTitle;
		private System.Windows.Forms.Label lblHTMLTitle;
		private System.Windows.Forms.Label lblHTMLCharset;
		private System.Windows.Forms.CheckBox chkCreateFrames;
		private System.Windows.Forms.Panel pBanner;
		private System.Windows.Forms.Label lblExportOptions;
		private System.Windows.Forms.Button btnPDFFileName;
		private System.Windows.Forms.ComboBox cboHTMLCharSet;
		private System.Windows.Forms.CheckBox chkMultiPageOutput;
		private System.Windows.Forms.ComboBox cboHTMLBookMark;
		private System.Windows.Forms.Label lblHTMLBookMArk;
		private System.Windows.Forms.CheckBox chkHTMLIncludeHtmlHeader;
		private System.Windows.Forms.CheckBox chkHTMLIncludePageMargins;
		private System.Windows.Forms.CheckBox chkHTMLRemoveVerticalSpace;
		private System.Windows.Forms.ComboBox cboPDFVersion;
		private System.Windows.Forms.Label lblPDFVersion;
		private System.Windows.Forms.CheckBox chkPDFShowBookmarks;
		private System.Windows.Forms.CheckBox chkExportBookmarks;
        private PropertyGrid propertyGrid1;
		private System.Windows.Forms.SaveFileDialog sfd;
        private CheckedListBox lstFonts;
		
        /// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Null until a format is chosen. While it is null, OK matches no branch and the form
        /// simply closes.
        /// </summary>
        private Object exportComponent = null;

        /// <summary>
        /// Source of the report document to export. It is read only when OK is clicked.
        /// </summary>
        private DiamondReportsForm m_Parent = null;

		public Export()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.pBanner = new System.Windows.Forms.Panel();
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblExport = new System.Windows.Forms.Label();
			this.cboExportFormat = new System.Windows.Forms.ComboBox();
			this.lblExportFormat = new System.Windows.Forms.Label();
			this.lblExportOptions = new System.Windows.Forms.Label();
			this.sfd = new System.Windows.Forms.SaveFileDialog();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.chkExportBookmarks = new System.Windows.Forms.CheckBox();
			this.chkPDFShowBookmarks = new System.Windows.Forms.CheckBox();
			this.lstFonts = new System.Windows.Forms.CheckedListBox();
			this.cboPDFVersion = new System.Windows.Forms.ComboBox();
			this.lblPDFVersion = new System.Windows.Forms.Label();
			this.lblPDFFilename = new System.Windows.Forms.Label();
			this.btnPDFFileName = new System.Windows.Forms.Button();
			this.txtPDFFilename = new System.Windows.Forms.TextBox();
			this.chkHTMLRemoveVerticalSpace = new System.Windows.Forms.CheckBox();
			this.chkMultiPageOutput = new System.Windows.Forms.CheckBox();
			this.chkHTMLIncludePageMargins = new System.Windows.Forms.CheckBox();
			this.chkCreateFrames = new System.Windows.Forms.CheckBox();
			this.chkHTMLIncludeHtmlHeader = new System.Windows.Forms.CheckBox();
			this.cboHTMLBookMark = new System.Windows.Forms.ComboBox();
			this.lblHTMLBookMArk = new System.Windows.Forms.Label();
			this.cboHTMLCharSet = new System.Windows.Forms.ComboBox();
			this.lblHTMLCharset = new System.Windows.Forms.Label();
			this.txtHTMLTitle = new System.Windows.Forms.TextBox();
			this.lblHTMLTitle = new System.Windows.Forms.Label();
			this.btnHTMLFolder = new System.Windows.Forms.Button();
			this.lblHTMLFolder = new System.Windows.Forms.Label();
			this.txtHTMLFolder = new System.Windows.Forms.TextBox();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.pBanner.SuspendLayout();
			this.SuspendLayout();
			// 
			// pBanner
			// 
			this.pBanner.BackColor = System.Drawing.Color.White;
			this.pBanner.Controls.Add(this.lblDescription);
			this.pBanner.Controls.Add(this.lblExport);
			this.pBanner.Location = new System.Drawing.Point(0, 0);
			this.pBanner.Name = "pBanner";
			this.pBanner.Size = new System.Drawing.Size(408, 56);
			this.pBanner.TabIndex = 0;
			// 
			// lblDescription
			// 
			this.lblDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDescription.Location = new System.Drawing.Point(24, 32);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(200, 16);
			this.lblDescription.TabIndex = 1;
			this.lblDescription.Text = "Select the export file format options";
			// 
			// lblExport
			// 
			this.lblExport.AutoSize = true;
			this.lblExport.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblExport.Location = new System.Drawing.Point(8, 8);
			this.lblExport.Name = "lblExport";
			this.lblExport.Size = new System.Drawing.Size(50, 20);
			this.lblExport.TabIndex = 0;
			this.lblExport.Text = "Export";
			// 
			// cboExportFormat
			// 
			this.cboExportFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboExportFormat.Items.AddRange(new object[] {
																 "Rich Text Format (RTF)",
																 "Portable Document Format (PDF)",
																 "HTML",
																 "Microsoft Excel WorkSheet (XLS)",
																 "Tagged Image File Format (TIFF)",
																 "Text",
																 "ActiveReport Document Format (RDF)"});
			this.cboExportFormat.Location = new System.Drawing.Point(104, 72);
			this.cboExportFormat.Name = "cboExportFormat";
			this.cboExportFormat.Size = new System.Drawing.Size(264, 21);
			this.cboExportFormat.TabIndex = 1;
			this.cboExportFormat.SelectedIndexChanged += new System.EventHandler(this.cboExportFormat_SelectedIndexChanged);
			// 
			// lblExportFormat
			// 
			this.lblExportFormat.Location = new System.Drawing.Point(8, 72);
			this.lblExportFormat.Name = "lblExportFormat";
			this.lblExportFormat.Size = new System.Drawing.Size(88, 16);
			this.lblExportFormat.TabIndex = 2;
			this.lblExportFormat.Text = "File Format";
			this.lblExportFormat.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// lblExportOptions
			// 
			this.lblExportOptions.Location = new System.Drawing.Point(8, 96);
			this.lblExportOptions.Name = "lblExportOptions";
			this.lblExportOptions.Size = new System.Drawing.Size(88, 16);
			this.lblExportOptions.TabIndex = 4;
			this.lblExportOptions.Text = "Options:";
			// 
			// sfd
			// 
			this.sfd.FileName = "ReportExport";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(216, 352);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(296, 352);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			// 
			// chkExportBookmarks
			// 
			this.chkExportBookmarks.Location = new System.Drawing.Point(0, 0);
			this.chkExportBookmarks.Name = "chkExportBookmarks";
			this.chkExportBookmarks.TabIndex = 0;
			// 
			// chkPDFShowBookmarks
			// 
			this.chkPDFShowBookmarks.Location = new System.Drawing.Point(0, 0);
			this.chkPDFShowBookmarks.Name = "chkPDFShowBookmarks";
			this.chkPDFShowBookmarks.TabIndex = 0;
			// 
			// lstFonts
			// 
			this.lstFonts.Location = new System.Drawing.Point(0, 0);
			this.lstFonts.Name = "lstFonts";
			this.lstFonts.TabIndex = 0;
			// 
			// cboPDFVersion
			// 
			this.cboPDFVersion.Location = new System.Drawing.Point(0, 0);
			this.cboPDFVersion.Name = "cboPDFVersion";
			this.cboPDFVersion.TabIndex = 0;
			// 
			// lblPDFVersion
			// 
			this.lblPDFVersion.Location = new System.Drawing.Point(0, 0);
			this.lblPDFVersion.Name = "lblPDFVersion";
			this.lblPDFVersion.TabIndex = 0;
			// 
			// lblPDFFilename
			// 
			this.lblPDFFilename.Location = new System.Drawing.Point(0, 0);
			this.lblPDFFilename.Name = "lblPDFFilename";
			this.lblPDFFilename.TabIndex = 0;
			// 
			// btnPDFFileName
			// 
			this.btnPDFFileName.Location = new System.Drawing.Point(0, 0);
			this.btnPDFFileName.Name = "btnPDFFileName";
			this.btnPDFFileName.TabIndex = 0;
			// 
			// txtPDFFilename
			// 
			this.txtPDFFilename.Location = new System.Drawing.Point(0, 0);
			this.txtPDFFilename.Name = "txtPDFFilename";
			this.txtPDFFilename.TabIndex = 0;
			this.txtPDFFilename.Text = "";
			// 
			// chkHTMLRemoveVerticalSpace
			// 
			this.chkHTMLRemoveVerticalSpace.Location = new System.Drawing.Point(0, 0);
			this.chkHTMLRemoveVerticalSpace.Name = "chkHTMLRemoveVerticalSpace";
			this.chkHTMLRemoveVerticalSpace.TabIndex = 0;
			// 
			// chkMultiPageOutput
			// 
			this.chkMultiPageOutput.Location = new System.Drawing.Point(0, 0);
			this.chkMultiPageOutput.Name = "chkMultiPageOutput";
			this.chkMultiPageOutput.TabIndex = 0;
			// 
			// chkHTMLIncludePageMargins
			// 
			this.chkHTMLIncludePageMargins.Location = new System.Drawing.Point(0, 0);
			this.chkHTMLIncludePageMargins.Name = "chkHTMLIncludePageMargins";
			this.chkHTMLIncludePageMargins.TabIndex = 0;
			// 
			// chkCreateFrames
			// 
			this.chkCreateFrames.Location = new System.Drawing.Point(0, 0);
			this.chkCreateFrames.Name = "chkCreateFrames";
			this.chkCreateFrames.TabIndex = 0;
			// 
			// chkHTMLIncludeHtmlHeader
			// 
			this.chkHTMLIncludeHtmlHeader.Location = new System.Drawing.Point(0, 0);
			this.chkHTMLIncludeHtmlHeader.Name = "chkHTMLIncludeHtmlHeader";
			this.chkHTMLIncludeHtmlHeader.TabIndex = 0;
			// 
			// cboHTMLBookMark
			// 
			this.cboHTMLBookMark.Location = new System.Drawing.Point(0, 0);
			this.cboHTMLBookMark.Name = "cboHTMLBookMark";
			this.cboHTMLBookMark.TabIndex = 0;
			// 
			// lblHTMLBookMArk
			// 
			this.lblHTMLBookMArk.Location = new System.Drawing.Point(0, 0);
			this.lblHTMLBookMArk.Name = "lblHTMLBookMArk";
			this.lblHTMLBookMArk.TabIndex = 0;
			// 
			// cboHTMLCharSet
			// 
			this.cboHTMLCharSet.Location = new System.Drawing.Point(0, 0);
			this.cboHTMLCharSet.Name = "cboHTMLCharSet";
			this.cboHTMLCharSet.TabIndex = 0;
			// 
			// lblHTMLCharset
			// 
			this.lblHTMLCharset.Location = new System.Drawing.Point(0, 0);
			this.lblHTMLCharset.Name = "lblHTMLCharset";
			this.lblHTMLCharset.TabIndex = 0;
			// 
			// txtHTMLTitle
			// 
			this.txtHTMLTitle.Location = new System.Drawing.Point(0, 0);
			this.txtHTMLTitle.Name = "txtHTMLTitle";
			this.txtHTMLTitle.TabIndex = 0;
			this.txtHTMLTitle.Text = "";
			// 
			// lblHTMLTitle
			// 
			this.lblHTMLTitle.Location = new System.Drawing.Point(0, 0);
			this.lblHTMLTitle.Name = "lblHTMLTitle";
			this.lblHTMLTitle.TabIndex = 0;
			// 
			// btnHTMLFolder
			// 
			this.btnHTMLFolder.Location = new System.Drawing.Point(0, 0);
			this.btnHTMLFolder.Name = "btnHTMLFolder";
			this.btnHTMLFolder.TabIndex = 0;
			// 
			// lblHTMLFolder
			// 
			this.lblHTMLFolder.Location = new System.Drawing.Point(0, 0);
			this.lblHTMLFolder.Name = "lblHTMLFolder";
			this.lblHTMLFolder.TabIndex = 0;
			// 
			// txtHTMLFolder
			// 
			this.txtHTMLFolder.Location = new System.Drawing.Point(0, 0);
			this.txtHTMLFolder.Name = "txtHTMLFolder";
			this.txtHTMLFolder.TabIndex = 0;
			this.txtHTMLFolder.Text = "";
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CommandsVisibleIfAvailable = true;
			this.propertyGrid1.LargeButtons = false;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(104, 96);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(264, 248);
			this.propertyGrid1.TabIndex = 12;
			this.propertyGrid1.Text = "pg";
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// Export
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(376, 383);
			this.Controls.Add(this.propertyGrid1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblExportOptions);
			this.Controls.Add(this.lblExportFormat);
			this.Controls.Add(this.cboExportFormat);
			this.Controls.Add(this.pBanner);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Export";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ActiveReports Export";
			this.pBanner.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        public DiamondReportsForm ParentFormHolder
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        /// <summary>
        /// Stores the parent before showing the form without blocking, so a later OK can reach the
        /// parent's ReportDocument.
        /// </summary>
        public void Show(DiamondReportsForm parent)
        {
            m_Parent = parent;
            base.Show();
        }        


        /// <summary>
        /// Each branch first asks for a file name and exports only after a name is given. Any
        /// failure, including a missing parent, ends in the general catch.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                if (exportComponent is HtmlExport)
                {
                    string fileName = PromptSaveFile("HTML Files", ".html");
                    HtmlExport htmlExportComponent = exportComponent as HtmlExport;
                    // The parent's ReportDocument is cast to the library Document type for each
                    // export call. If no parent was set, reading ParentFormHolder here throws, and
                    // the error message is shown.
                    htmlExportComponent.Export((DataDynamics.ActiveReports.Document.Document) this.ParentFormHolder.ReportDocument, fileName);

                }
                else if (exportComponent is PdfExport)
                {
                    string fileName = PromptSaveFile("Portable Document Format", ".pdf");
                    PdfExport pdfExportComponent = exportComponent as PdfExport;
                    pdfExportComponent.Export((DataDynamics.ActiveReports.Document.Document)this.ParentFormHolder.ReportDocument, fileName);
                }
                else if (exportComponent is RtfExport)
                {
                    string fileName = PromptSaveFile("Rich Text Format", ".rtf");
                    RtfExport rtfExportComponent = exportComponent as RtfExport;
                    rtfExportComponent.Export((DataDynamics.ActiveReports.Document.Document)this.ParentFormHolder.ReportDocument, fileName);
                }
                else if (exportComponent is TextExport)
                {
                    string fileName = PromptSaveFile("Plain Text Format", ".txt");
                    TextExport textExportComponent = exportComponent as TextExport;
                    textExportComponent.Export((DataDynamics.ActiveReports.Document.Document)this.ParentFormHolder.ReportDocument, fileName);
                }
                else if (exportComponent is TiffExport)
                {
                    string fileName = PromptSaveFile("TIFF Format", ".tiff");
                    TiffExport tiffExportComponent = exportComponent as TiffExport;
                    tiffExportComponent.Export((DataDynamics.ActiveReports.Document.Document)this.ParentFormHolder.ReportDocument, fileName);
                }
                else if (exportComponent is XlsExport)
                {
                    string fileName = PromptSaveFile("Excel File Format", ".xls");
                    XlsExport xlsExportComponent = exportComponent as XlsExport;
                    xlsExportComponent.Export((DataDynamics.ActiveReports.Document.Document)this.ParentFormHolder.ReportDocument, fileName);
                }
                else if (exportComponent is RdfDocumentSettings)
                {
                    string fileName = PromptSaveFile("ActiveReports Document", ".rdf");
                    DataDynamics.ActiveReports.Document.Document doc = this.ParentFormHolder.ReportDocument;
                    // With no document loaded the export fails and the error below is shown.
                    if( doc == null )
                        throw new InvalidOperationException("No report document is loaded.");
                    // The version chosen in the grid decides which RDF format Save writes.
                    doc.Save(fileName, ((RdfDocumentSettings)exportComponent).RdfVersion);
                }
            }
            catch (UserCanceledDialogException)
            {
                return;         // Do nothing, just return from the function.
            }
            catch (Exception ex)
            {
				// The full exception text goes only to the console. The user sees a generic
				// message instead.
				Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show(this,"An Error occurred during the export. This window will be closed.","Export Error",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                // Runs after a successful export, a failure, and a cancel alike, because the
                // return in the cancel handler still passes through finally. The cursor is reset
                // and the dialog closes in every case.
                this.Cursor = Cursors.Default;
                this.Close();
            }
        }

        /// <summary>
        /// Prompts the user to pick out a save file, with the given extension, and with the specified descriptive text.
        /// </summary>
        private string PromptSaveFile(string caption, string fileExtension)
        {
            // For example, "HTML Files" and ".html" give the filter "HTML Files (*.html)|*.html",
            // which offers a single file type.
            this.sfd.Filter = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                                            "{0} (*{1})|*{1}",
                                            caption, fileExtension);

            // The suggested name is reset on every call, for example to "Report.pdf". This
            // replaces the "ReportExport" name set at design time and any name chosen earlier.
            this.sfd.FileName = "Report" + fileExtension;
            this.sfd.FilterIndex = 0;
            // After the dialog closes, the process's current directory goes back to what it was,
            // even if the user browsed elsewhere.
            this.sfd.RestoreDirectory = true;
            this.sfd.DefaultExt = fileExtension;

            if (this.sfd.ShowDialog() == DialogResult.OK)
            {
                return this.sfd.FileName;
            }

            // Any result other than OK, such as Cancel or closing the dialog, is turned into the
            // cancel exception instead of returning an empty name.
            throw new UserCanceledDialogException();
        }

        private void cboExportFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The cases compare the displayed item text, so they must match the strings added to
            // cboExportFormat exactly. Text with no matching case leaves the previous export
            // object in place.
            switch(cboExportFormat.SelectedItem.ToString())
            {
                case "Text":
                    exportComponent = new TextExport();
                    break;
                case "Portable Document Format (PDF)":
                    exportComponent = new PdfExport();
                    break;
                case "Rich Text Format (RTF)":
                    exportComponent = new RtfExport();
                    break;
                case "Microsoft Excel WorkSheet (XLS)":
                    exportComponent = new XlsExport();
                    break;
                case "HTML":
                    exportComponent = new HtmlExport();
                    break;
                case "Tagged Image File Format (TIFF)":
                    exportComponent = new TiffExport();
                    break;
                case "ActiveReport Document Format (RDF)":
                    exportComponent = new RdfDocumentSettings();
                    break;
            }
            // The grid edits this same instance, which btnOK_Click later exports with. Choosing a
            // format again creates a new instance, so settings changed earlier in the grid are
            // lost.
            propertyGrid1.SelectedObject = exportComponent;
        }

	}
}
