/*
 * Runs an options dialog that opens one OLE DB connection and shares it with three settings pages
 * hosted in a common panel. The tree view picks the visible page. BeforeSelect hides the outgoing
 * node's page, and AfterSelect shows the incoming one and sets the heading. Pressing OK saves
 * every page. Cancel saves nothing. Dispose releases the pages, the tree and the connection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;

namespace IMS
{
	/// <summary>
	/// Summary description for OptionForm.
	/// </summary>
	public class OptionForm : System.Windows.Forms.Form
	{
	    private System.Windows.Forms.GroupBox SeparatorGroupBox;
	    private System.Windows.Forms.Panel OptionPanel;
	    private System.Windows.Forms.Label OptionLabel;
	    private System.Windows.Forms.TreeView OptionTreeView;
	    /// <summary>
	    /// Opened in the constructor and passed to every page, so it must stay open until Dispose
	    /// closes it.
	    /// </summary>
	    private System.Data.OleDb.OleDbConnection dbConnection;
	    private SerialPage serialPage;
	    private EthernetPage ethernetPage;
	    private System.Windows.Forms.Button OKButton;
	    private System.Windows.Forms.Button CancelButton1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// User Field Labels Page object
		private UserFieldLabelPage userFieldLabelPage = null;

		// Perform initialization (open the database, create pages, initialize nodes of tree)
		public OptionForm(string connectionString)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Open the database
			dbConnection = new OleDbConnection(connectionString);
			
			// If opening fails, the provider's message is shown and an ApplicationException is
			// thrown before any page exists, so the caller must catch it and not show the form.
			try 
			{
				dbConnection.Open();
			}
			catch (Exception e)
			{
				MessageBox.Show( e.Message, "Database Error" );
				throw new ApplicationException("Invalid Database");
			}

			// Create and initialize the pages
			serialPage = new SerialPage(dbConnection);
			// All pages share OptionPanel and start hidden. Only the tree's select handlers change
			// which one is visible.
			serialPage.Parent = OptionPanel;
			serialPage.Hide();

			ethernetPage = new EthernetPage(dbConnection);
			ethernetPage.Parent = OptionPanel;
			ethernetPage.Hide();

			// Selecting Nodes[0] after this raises the select events. "Communication" matches no
			// page case, so the dialog opens with the default heading and an empty panel.
			userFieldLabelPage = new UserFieldLabelPage(dbConnection);
			userFieldLabelPage.Parent = OptionPanel;
			userFieldLabelPage.Hide();

			// Cause the tree view to display all of the tree nodes
			OptionTreeView.ExpandAll();

			// Set the default tree node
			OptionTreeView.SelectedNode = OptionTreeView.Nodes[0];
		}

		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When called from the finalizer, managed objects are left alone and only the base
			// cleanup runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The pages and tree are disposed explicitly here, then the connection opened in
				// the constructor.
				OptionTreeView.Dispose();
				serialPage.Dispose();
				ethernetPage.Dispose();
				userFieldLabelPage.Dispose();
				dbConnection.Dispose();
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
            this.SeparatorGroupBox = new System.Windows.Forms.GroupBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.OptionPanel = new System.Windows.Forms.Panel();
            this.OptionLabel = new System.Windows.Forms.Label();
            this.OptionTreeView = new System.Windows.Forms.TreeView();
            this.CancelButton1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // SeparatorGroupBox
            // 
            this.SeparatorGroupBox.Location = new System.Drawing.Point(207, 439);
            this.SeparatorGroupBox.Name = "SeparatorGroupBox";
            this.SeparatorGroupBox.Size = new System.Drawing.Size(520, 8);
            this.SeparatorGroupBox.TabIndex = 3;
            this.SeparatorGroupBox.TabStop = false;
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(560, 456);
            this.OKButton.Name = "OKButton";
            this.OKButton.TabIndex = 4;
            this.OKButton.Text = "&OK";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // OptionPanel
            // 
            this.OptionPanel.Location = new System.Drawing.Point(207, 47);
            this.OptionPanel.Name = "OptionPanel";
            this.OptionPanel.Size = new System.Drawing.Size(520, 384);
            this.OptionPanel.TabIndex = 2;
            // 
            // OptionLabel
            // 
            this.OptionLabel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.OptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OptionLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.OptionLabel.Location = new System.Drawing.Point(207, 7);
            this.OptionLabel.Name = "OptionLabel";
            this.OptionLabel.Size = new System.Drawing.Size(520, 40);
            this.OptionLabel.TabIndex = 1;
            this.OptionLabel.Text = "Please choose a more specific option";
            this.OptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OptionTreeView
            // 
            this.OptionTreeView.HideSelection = false;
            this.OptionTreeView.ImageIndex = -1;
            this.OptionTreeView.Location = new System.Drawing.Point(7, 7);
            this.OptionTreeView.Name = "OptionTreeView";
            this.OptionTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            new System.Windows.Forms.TreeNode("Communication", new System.Windows.Forms.TreeNode[] {
                    new System.Windows.Forms.TreeNode("Serial"),
                    new System.Windows.Forms.TreeNode("Ethernet")}),
            new System.Windows.Forms.TreeNode("User Field Labels")});
            this.OptionTreeView.SelectedImageIndex = -1;
            this.OptionTreeView.Size = new System.Drawing.Size(192, 472);
            this.OptionTreeView.TabIndex = 0;
            this.OptionTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OptionTreeView_AfterSelect);
            this.OptionTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OptionTreeView_BeforeSelect);
            // 
            // CancelButton1
            // 
            this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton1.Location = new System.Drawing.Point(648, 456);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.TabIndex = 5;
            this.CancelButton1.Text = "&Cancel";
            // 
            // OptionForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new System.Drawing.Size(734, 486);
            this.Controls.Add(this.CancelButton1);
            this.Controls.Add(this.SeparatorGroupBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.OptionPanel);
            this.Controls.Add(this.OptionLabel);
            this.Controls.Add(this.OptionTreeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Saves all three pages, including ones never visited. The button's DialogResult then
		/// closes the dialog when it is shown modally.
		/// </summary>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			serialPage.Save();
			ethernetPage.Save();
			userFieldLabelPage.Save();
		}

        /// <summary>
        /// SelectedNode is still the old node here, so its page is hidden before the new one
        /// appears. For example, moving from Serial to Ethernet hides serialPage here, and
        /// AfterSelect then shows ethernetPage.
        /// </summary>
        private void OptionTreeView_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // If a node is selected
            if (OptionTreeView.SelectedNode != null)
            {
                // Perform action based on name
                switch (OptionTreeView.SelectedNode.Text)
                {
                    // These strings must match the node texts built in InitializeComponent, or no
                    // page is hidden.
                    case "Serial":
                        serialPage.Hide();
                        break;
                    case "Ethernet":
                        ethernetPage.Hide();
                        break;
                    case "User Field Labels":
                        userFieldLabelPage.Hide();
                        break;
                }
            }
        }

        /// <summary>
        /// By now SelectedNode is the newly chosen node.
        /// </summary>
        private void OptionTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // If no node is selected display default message
            if (OptionTreeView.SelectedNode == null)
            {
                OptionLabel.Text = "No option is selected";
                return;
            }

            // Perform action based on name
            switch (OptionTreeView.SelectedNode.Text)
            {
                case "Serial":
                    OptionLabel.Text = "Communication - Serial";
                    serialPage.Show();
                    break;
                case "Ethernet":
                    OptionLabel.Text = "Communication - Ethernet";
                    ethernetPage.Show();
                    break;
                case "User Field Labels":
                    OptionLabel.Text = "User Field Labels";
                    userFieldLabelPage.Show();
                    break;

                // Group nodes such as "Communication" land here. BeforeSelect already hid the
                // previous page, so the panel stays empty.
                default:
                    OptionLabel.Text = "Please choose a more specific option";
                    break;
            }


            // Cause the form to be the top window
            BringToFront();
        }

    }
}
