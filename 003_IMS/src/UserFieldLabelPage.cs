/*
 * Edits five user field labels kept in the first row of UserFieldLabelTable. The constructor takes
 * an open connection and loads the labels into the text boxes. Save copies the text boxes back
 * into that row and writes it to the database through the same adapter. The adapter, table and
 * command builder made during loading are shared by Save and released in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace IMS {
	/// <summary>
	/// Summary description for UserFieldLabelPage.
	/// </summary>
	public class UserFieldLabelPage : System.Windows.Forms.UserControl {
		private System.Windows.Forms.Label UserField1Label;
		private System.Windows.Forms.TextBox UserField1LabelTextBox;
		private System.Windows.Forms.Label UserField2Label;
		private System.Windows.Forms.TextBox UserField2LabelTextBox;
		private System.Windows.Forms.Label UserField3Label;
		private System.Windows.Forms.TextBox UserField3LabelTextBox;
		private System.Windows.Forms.Label UserField4Label;
		private System.Windows.Forms.TextBox UserField4LabelTextBox;
		private System.Windows.Forms.Label UserField5Label;
		private System.Windows.Forms.TextBox UserField5LabelTextBox;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private OleDbConnection	    dbConnection = null;
		private	OleDbDataAdapter    dataAdapter = null;
		private DataTable			dataTable = null;
		private OleDbCommandBuilder	cmdBuilder = null;

		public UserFieldLabelPage(OleDbConnection connection) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// The connection must be set before LoadUserFields, which builds the adapter on it.
			dbConnection = connection;
			LoadUserFields();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if ( components != null ) {
					components.Dispose();
				}
				dataAdapter.Dispose();
				dataTable.Dispose();
				cmdBuilder.Dispose();
				// The connection came from the caller, so it is only released here, not disposed.
				dbConnection = null;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.UserField1Label = new System.Windows.Forms.Label();
            this.UserField1LabelTextBox = new System.Windows.Forms.TextBox();
            this.UserField2Label = new System.Windows.Forms.Label();
            this.UserField2LabelTextBox = new System.Windows.Forms.TextBox();
            this.UserField3Label = new System.Windows.Forms.Label();
            this.UserField3LabelTextBox = new System.Windows.Forms.TextBox();
            this.UserField4Label = new System.Windows.Forms.Label();
            this.UserField4LabelTextBox = new System.Windows.Forms.TextBox();
            this.UserField5Label = new System.Windows.Forms.Label();
            this.UserField5LabelTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// UserField1Label
			// 
			this.UserField1Label.Location = new System.Drawing.Point(8, 8);
			this.UserField1Label.Name = "UserField1Label";
			this.UserField1Label.TabIndex = 0;
			this.UserField1Label.Text = "User Field 1 Label:";
			this.UserField1Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UserField1LabelTextBox
			// 
            this.UserField1LabelTextBox.Location = new System.Drawing.Point(112, 8);
            this.UserField1LabelTextBox.MaxLength = 64;
			this.UserField1LabelTextBox.Name = "UserField1LabelTextBox";
			this.UserField1LabelTextBox.Size = new System.Drawing.Size(144, 20);
			this.UserField1LabelTextBox.TabIndex = 1;
			this.UserField1LabelTextBox.Text = "";
			// 
			// UserField2Label
			// 
			this.UserField2Label.Location = new System.Drawing.Point(8, 32);
			this.UserField2Label.Name = "UserField2Label";
			this.UserField2Label.TabIndex = 2;
			this.UserField2Label.Text = "User Field 2 Label:";
			this.UserField2Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UserField2LabelTextBox
			// 
            this.UserField2LabelTextBox.Location = new System.Drawing.Point(112, 32);
            this.UserField2LabelTextBox.MaxLength = 64;
			this.UserField2LabelTextBox.Name = "UserField2LabelTextBox";
			this.UserField2LabelTextBox.Size = new System.Drawing.Size(144, 20);
			this.UserField2LabelTextBox.TabIndex = 3;
			this.UserField2LabelTextBox.Text = "";
			// 
			// UserField3Label
			// 
			this.UserField3Label.Location = new System.Drawing.Point(8, 56);
			this.UserField3Label.Name = "UserField3Label";
			this.UserField3Label.TabIndex = 4;
			this.UserField3Label.Text = "User Field 3 Label:";
			this.UserField3Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UserField3LabelTextBox
			// 
            this.UserField3LabelTextBox.Location = new System.Drawing.Point(112, 56);
            this.UserField3LabelTextBox.MaxLength = 64;
			this.UserField3LabelTextBox.Name = "UserField3LabelTextBox";
			this.UserField3LabelTextBox.Size = new System.Drawing.Size(144, 20);
			this.UserField3LabelTextBox.TabIndex = 5;
			this.UserField3LabelTextBox.Text = "";
			// 
			// UserField4Label
			// 
			this.UserField4Label.Location = new System.Drawing.Point(8, 80);
			this.UserField4Label.Name = "UserField4Label";
			this.UserField4Label.TabIndex = 6;
			this.UserField4Label.Text = "User Field 4 Label:";
			this.UserField4Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UserField4LabelTextBox
			// 
            this.UserField4LabelTextBox.Location = new System.Drawing.Point(112, 80);
            this.UserField4LabelTextBox.MaxLength = 64;
			this.UserField4LabelTextBox.Name = "UserField4LabelTextBox";
			this.UserField4LabelTextBox.Size = new System.Drawing.Size(144, 20);
			this.UserField4LabelTextBox.TabIndex = 7;
			this.UserField4LabelTextBox.Text = "";
			// 
			// UserField5Label
			// 
			this.UserField5Label.Location = new System.Drawing.Point(8, 104);
			this.UserField5Label.Name = "UserField5Label";
			this.UserField5Label.TabIndex = 8;
			this.UserField5Label.Text = "User Field 5 Label:";
			this.UserField5Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UserField5LabelTextBox
			// 
            this.UserField5LabelTextBox.Location = new System.Drawing.Point(112, 104);
            this.UserField5LabelTextBox.MaxLength = 64;
			this.UserField5LabelTextBox.Name = "UserField5LabelTextBox";
			this.UserField5LabelTextBox.Size = new System.Drawing.Size(144, 20);
			this.UserField5LabelTextBox.TabIndex = 9;
			this.UserField5LabelTextBox.Text = "";
			// 
			// UserFieldLabelPage
			// 
			this.Controls.Add(this.UserField1Label);
			this.Controls.Add(this.UserField1LabelTextBox);
			this.Controls.Add(this.UserField2Label);
			this.Controls.Add(this.UserField2LabelTextBox);
			this.Controls.Add(this.UserField3Label);
			this.Controls.Add(this.UserField3LabelTextBox);
			this.Controls.Add(this.UserField4Label);
			this.Controls.Add(this.UserField4LabelTextBox);
			this.Controls.Add(this.UserField5Label);
			this.Controls.Add(this.UserField5LabelTextBox);
			this.Name = "UserFieldLabelPage";
			this.Size = new System.Drawing.Size(520, 384);
            this.ResumeLayout(false);

		}
		#endregion

		private void LoadUserFields() {

			dataAdapter = new OleDbDataAdapter("SELECT * FROM UserFieldLabelTable", dbConnection);
			dataTable = new DataTable("UserFieldLabelTable");
			dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
			dataAdapter.Fill(dataTable);

			// The builder lets the adapter's Update generate INSERT and UPDATE commands from the
			// SELECT query.
			cmdBuilder = new OleDbCommandBuilder(dataAdapter);

			// If there are no rows in the table, then do nothing
			if (dataTable.Rows.Count < 1)
				return;

			// Only the first row is read, and any further rows are ignored; a DBNull value becomes
			// an empty string through ToString.
			DataRow row = dataTable.Rows[0];
			UserField1LabelTextBox.Text = row["UserField1Label"].ToString();
			UserField2LabelTextBox.Text = row["UserField2Label"].ToString();
			UserField3LabelTextBox.Text = row["UserField3Label"].ToString();
			UserField4LabelTextBox.Text = row["UserField4Label"].ToString();
			UserField5LabelTextBox.Text = row["UserField5Label"].ToString();
		}

		public void Save() {

			DataRow row;

			// An empty table gets a new row, so Update sends an INSERT; otherwise the existing
			// first row is changed and Update sends an UPDATE.
			if (dataTable.Rows.Count >= 1) {
				row = dataTable.Rows[0];
			} else {
				row = dataTable.NewRow();
				dataTable.Rows.Add(row);
			}
			row["UserField1Label"] = UserField1LabelTextBox.Text;
			row["UserField2Label"] = UserField2LabelTextBox.Text;
			row["UserField3Label"] = UserField3LabelTextBox.Text;
			row["UserField4Label"] = UserField4LabelTextBox.Text;
			row["UserField5Label"] = UserField5LabelTextBox.Text;

			try {
				// A failed update is reported in a message box and not rethrown, so the caller
				// cannot tell that the save failed.
				dataAdapter.Update(dataTable);
			} catch (Exception ex) {
				MessageBox.Show("Error Saving User Field Label Data:\n" + ex.Message, "Save Error" );
			}
		}
	}
}
