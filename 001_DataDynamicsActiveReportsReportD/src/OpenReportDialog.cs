/*
 * Shows a fixed-size start dialog that lists a "New Report" entry, the add-ins found in the
 * application folder and recently used report files, then passes the user's choice to the owning
 * DiamondReportsForm. On load, add-ins are listed first, each tagged "Add" followed by its
 * location. Recent reports from Settings\Recent.xml come next, each tagged with its full path. A
 * double-click acts on the first three characters of the tag, and the Open button uses the
 * parent's own dialog. ParentFormHolder must be set before the user clicks Open or picks an add-in
 * or report, because those paths call into it.
 */
namespace DataDynamics.ActiveReports.ReportDesigner {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Data;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	/// <summary>
	/// Summary description for OpenReportDialog.
	/// </summary>
	public class OpenReportDialog : System.Windows.Forms.Form {

        private Button btnOpen;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ListView lvRecent;
        private Label lblRecent;
        private Panel pnlRight;
        /// <summary>
        /// Stays null until ParentFormHolder is assigned.
        /// </summary>
        private DiamondReportsForm m_Parent = null;
        private Panel pblFill;
        private ImageList imageDialog;

        public OpenReportDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if(components != null) {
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
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {"New Report"}, 0, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))));
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OpenReportDialog));
            this.btnOpen = new System.Windows.Forms.Button();
            this.lvRecent = new System.Windows.Forms.ListView();
            this.imageDialog = new System.Windows.Forms.ImageList(this.components);
            this.lblRecent = new System.Windows.Forms.Label();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.pblFill = new System.Windows.Forms.Panel();
            this.pnlRight.SuspendLayout();
            this.pblFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOpen
            // 
            this.btnOpen.ForeColor = System.Drawing.Color.Black;
            this.btnOpen.Location = new System.Drawing.Point(8, 20);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(64, 24);
            this.btnOpen.TabIndex = 0;
            this.btnOpen.Text = "&Open...";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // lvRecent
            // 
            this.lvRecent.Dock = System.Windows.Forms.DockStyle.Fill;
            listViewItem1.Tag = "New";
            this.lvRecent.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
                                                                                      listViewItem1});
            this.lvRecent.LargeImageList = this.imageDialog;
            this.lvRecent.Location = new System.Drawing.Point(4, 20);
            this.lvRecent.Name = "lvRecent";
            this.lvRecent.Size = new System.Drawing.Size(301, 237);
            this.lvRecent.TabIndex = 1;
            this.lvRecent.DoubleClick += new System.EventHandler(this.lvRecent_DoubleClick);
            // 
            // imageDialog
            // 
            this.imageDialog.ImageSize = new System.Drawing.Size(16, 16);
            this.imageDialog.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageDialog.ImageStream")));
            this.imageDialog.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // lblRecent
            // 
            this.lblRecent.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblRecent.Location = new System.Drawing.Point(4, 4);
            this.lblRecent.Name = "lblRecent";
            this.lblRecent.Size = new System.Drawing.Size(301, 16);
            this.lblRecent.TabIndex = 0;
            this.lblRecent.Text = "Reports";
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.btnOpen);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(313, 4);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(80, 261);
            this.pnlRight.TabIndex = 1;
            // 
            // pblFill
            // 
            this.pblFill.Controls.Add(this.lvRecent);
            this.pblFill.Controls.Add(this.lblRecent);
            this.pblFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pblFill.DockPadding.All = 4;
            this.pblFill.Location = new System.Drawing.Point(4, 4);
            this.pblFill.Name = "pblFill";
            this.pblFill.Size = new System.Drawing.Size(309, 261);
            this.pblFill.TabIndex = 0;
            // 
            // OpenReportDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(397, 269);
            this.Controls.Add(this.pblFill);
            this.Controls.Add(this.pnlRight);
            this.DockPadding.All = 4;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenReportDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Diamond Reports - Open";
            this.Load += new System.EventHandler(this.OpenReportDialog_Load);
            this.pnlRight.ResumeLayout(false);
            this.pblFill.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region OpenReportDialog - Control Initialization

        /// <summary>
        /// Property places a reference to the form that's holding this dialog.
        /// </summary>
		public DiamondReportsForm ParentFormHolder {
			get {
				return m_Parent;
			}
			set {
				m_Parent = value;
			}
		}
		#endregion
		#region OpenReportDialog Events
        private void btnOpen_Click(object sender, System.EventArgs e) {

			// A false result keeps this dialog open so the user can choose again.
			if (ParentFormHolder.CallDialog(true)) {
				this.Close();
			}

        }

        private void OpenReportDialog_Load(object sender, System.EventArgs e) {
			LoadAddIns();
			LoadRecentReports();

        }

        private void lvRecent_DoubleClick(object sender, System.EventArgs e) {
			try	{
				// The first three tag characters pick the case. "New" closes without loading
				// anything. If nothing is selected, SelectedItems[0] throws and the catch below
				// reports it.
				switch(lvRecent.SelectedItems[0].Tag.ToString().Substring(0,3)) {
					case "New":
						this.Close();
						break;
					case "Add":
						//try to load assembly					
						AddInManager amAddins = new AddInManager();
						string strAddInTag = lvRecent.SelectedItems[0].Tag.ToString();
						// Drops the "Add" prefix to get the location, so "AddC:\x.dll" becomes
						// "C:\x.dll". A null report leaves the dialog open.
						ActiveReport arTemp = amAddins.RunAddIn(strAddInTag.Substring(3,strAddInTag.Length-3),ParentFormHolder);
						if (arTemp != null) {				
							MemoryStream msSave = new MemoryStream();					
							arTemp.SaveLayout(msSave);
							// The stream is rewound after SaveLayout so the parent reads the
							// layout from its start.
							msSave.Position = 0;
							ParentFormHolder.SetReportViaStream(msSave);
							// The add-in location becomes the title, and the designer is marked
							// clean because nothing has been edited yet.
							ParentFormHolder.SetFileTitle(strAddInTag.Substring(3));
							ParentFormHolder.ARDesignerIsDirty = false;
							this.Close();
						}
						break;
					default:
						ParentFormHolder.LoadReportFromFile(lvRecent.SelectedItems[0].Tag.ToString());
						ParentFormHolder.SetFileTitle(lvRecent.SelectedItems[0].Tag.ToString());			
						ParentFormHolder.ARDesignerIsDirty = false;
						this.Close();
						break;
				
				} 
			}
			//Set to inconclusive exceptions, some can be tough to trap coherently
			catch(Exception err) {				
				// Shows the inner exception's text when there is one, otherwise the caught
				// exception's text.
				MessageBox.Show("Error Occurred in: " + (err.InnerException != null ? err.InnerException : err).ToString());
			}
        }
		#endregion
		#region OpenReportDialog - Dialog/Stream Helper Routines
		
		/// <summary>
		/// Loads add-ins from the application folder upon control load
		/// </summary>
		private void LoadAddIns() {			
			AddInManager amAddins = new AddInManager();
			AddIn[] apAdds = amAddins.GetAddIns(Application.StartupPath);
			for (int i = 0; i < apAdds.Length;i++) {				
				// An add-in with an icon gets it appended to the image list and uses the new last
				// index. One without an icon uses image 2.
				if (apAdds[i].Icon.Length > 0) {
					System.Drawing.Icon icoTemp = new System.Drawing.Icon(apAdds[i].Icon);
					imageDialog.Images.Add(icoTemp);					
					icoTemp.Dispose();
					lvRecent.Items.Add(apAdds[i].Name,imageDialog.Images.Count-1);					
				} else {
					lvRecent.Items.Add(apAdds[i].Name,2);
				}
				// Tags the item just added, which is always the last one in the list.
				lvRecent.Items[lvRecent.Items.Count-1].Tag = "Add" + apAdds[i].Location;
				
			}
		}

        /// <summary>
        /// Upon Control Load the Program will load reports  
        /// </summary>
        private void LoadRecentReports() {

            try {
                DataSet dsRecent = new DataSet("RecentData");
                dsRecent.Locale = System.Globalization.CultureInfo.InvariantCulture;

                DataTable dtRecent;

                if (File.Exists(Application.StartupPath + "\\Settings\\Recent.xml") == true) {
                    dsRecent.ReadXml(Application.StartupPath + "\\Settings\\Recent.xml");
                    dtRecent = dsRecent.Tables["Reports"];
                    //load list box
                    DataView dvRecent = new DataView(dsRecent.Tables["Reports"]);                    
                    // An ascending sort puts the oldest entries first, so they are listed first.
                    dvRecent.Sort = "TimeStamp";
					ArrayList arrRepNames = new ArrayList();
                    for (int i = 0; i < dvRecent.Count; i++) {
                        DataRowView drvTemp = dvRecent[i];
                        if (File.Exists(drvTemp["ReportPath"].ToString()) == true) {
							bool blnRepeat = true;
							// blnRepeat stays true only while the path has not been seen. The
							// comparison is exact and case-sensitive, and the first (oldest)
							// occurrence wins.
							for (int j = 0;j < arrRepNames.Count && blnRepeat != false; j++) {
								if (String.Compare(arrRepNames[j].ToString(),drvTemp["ReportPath"].ToString())==0) {
									blnRepeat = false;
								}
							}
							if (blnRepeat) {
								arrRepNames.Add(drvTemp["ReportPath"].ToString());
								// A path with no separator is skipped. For "C:\r\Sales.rpx",
								// idxOfStart is 4 and idxOfPeriod is 10, so Substring(5, 5) shows
								// "Sales" with image 1.
								int idxOfStart = drvTemp["ReportPath"].ToString().LastIndexOfAny(new char[] {'\\', '/'});
								if (idxOfStart != -1) {
									int idxOfPeriod = drvTemp["ReportPath"].ToString().LastIndexOf(".");
									// A period before the last separator, as in a folder name,
									// counts as having no extension.
									if (idxOfPeriod < idxOfStart) {
										// No extension: the whole file name is shown.
										idxOfPeriod = drvTemp["ReportPath"].ToString().Length;
									}
									lvRecent.Items.Add(drvTemp["ReportPath"].ToString().Substring(idxOfStart+1,(idxOfPeriod-idxOfStart-1)),1);								
									lvRecent.Items[lvRecent.Items.Count-1].Tag = drvTemp["ReportPath"].ToString();
								}
							}
						}
                    }
                } else {
                    // no Recent File
                    dtRecent = dsRecent.Tables.Add("Reports");
                    // Builds the empty Reports table and writes it with its schema, so a later
                    // ReadXml finds the table with typed columns. If the Settings folder is
                    // missing, the write throws and the catch shows it.
                    dtRecent.Columns.Add("ReportPath", typeof(string));
                    dtRecent.Columns.Add("TimeStamp", typeof(System.DateTime));
                    dsRecent.WriteXml(Application.StartupPath + "\\Settings\\Recent.xml", XmlWriteMode.WriteSchema);
                }
            } catch (Exception exp) {
                // Items added before a failure stay in the list.
                MessageBox.Show(exp.ToString());
            }
        }
		#endregion
    }
}
