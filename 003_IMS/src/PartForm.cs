/*
 * Views, creates, edits and deletes parts stored as rows of PartTable in an OLE DB database. The
 * constructor opens one connection, which stays open while the form lives, and loads the table
 * schema and the user-field captions. A search opens SearchResultsForm; the ID code it returns
 * fills dataTable through a parameterized query, and DisplayPart copies that table's last row into
 * the text boxes. The New/Save and Edit/Cancel buttons switch their captions, and those captions
 * plus addingNew decide whether a click starts an entry, saves a new row, saves an edit or
 * cancels. A save copies the boxes back into a DataRow and sends it through dataAdapter; the
 * OleDbCommandBuilder bound to that adapter supplies the INSERT, UPDATE and DELETE commands, so
 * the adapter, table and builder are replaced together.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Resources;

namespace IMS {
    public class PartForm : Form {

        /// <summary>
        /// Cap on PartTable rows in demo mode. DemoLimit compares the row count with &gt;=, so with
        /// 10 rows already stored, New is refused and no 11th part can be started.
        /// </summary>
        private const int DEMO_RECORD_LIMIT = 10;

        private Button DeleteButton;
        private Button SearchButton;
        private TextBox PartTextBox;
        /// <summary>
        /// Its caption, "&amp;New" or "&amp;Save", is the form's mode flag. CloseButton_Click and
        /// NewSaveButton_Click compare against these exact strings, so changing the caption text
        /// here or below changes behaviour.
        /// </summary>
        private Button NewSaveButton;
        private GroupBox InventoryAndReOrderingGroupBox;
        private TextBox LocationTextBox;
        private Label LocationLabel;
        private TextBox TotalValueTextBox;
        private Label TotalValueLabel;
        private TextBox CostTextBox;
        private Label CostLabel;
        private TextBox StdBatchPackQtyTextBox;
        private Label StdBatchPackQtyLabel;
        private TextBox LeadTimeTextBox;
        private Label LeadTimeLabel;
        private TextBox ThresholdTextBox;
        private Label ThresholdLabel;
        private TextBox InventoryTextBox;
        private Label InventoryLabel;
        private GroupBox PictureGroupBox;
        private Button DeletePictureButton;
        private Button DropSelectPictureButton;
        private PictureBox PictureBox;
        private GroupBox WeightGroupBox;
        private TextBox TareWeightTextBox;
        private Label TareWeightLabel;
        private TextBox UnitWeightPer1000TextBox;
        private Label UnitWeightPer1000Label;
        private Button CloseButton;
        private GroupBox UserFieldGroupBox;
        private TextBox UserField5TextBox;
        private Label UserField5Label;
        private TextBox UserField4TextBox;
        private Label UserField4Label;
        private TextBox UserField3TextBox;
        private Label UserField3Label;
        private TextBox UserField2TextBox;
        private Label UserField2Label;
        private TextBox UserField1TextBox;
        private Label UserField1Label;
        private GroupBox CustomerSupplierGroupBox;
        private TextBox SupplierTextBox;
        private Label SupplierLabel;
        private TextBox CustomerTextBox;
        private Label CustomerLabel;
        private GroupBox PartGroupBox;
        private TextBox LotNumberTextBox;
        private Label LotNumberLabel;
        private TextBox PartNameTextBox;
        private Label PartNameLabel;
        private TextBox AltPartNumber2TextBox;
        private Label AltPartNumber2Label;
        private TextBox AltPartNumberTextBox;
        private Label AltPartNumberLabel;
        private TextBox IDCodeTextBox;
        private Label IDCodeLabel;
        private Label PartLabel;
        /// <summary>
        /// Its caption switches between "&amp;Edit" and "&amp;Cancel", and EditCancelButton_Click
        /// reads that caption to decide which action to take.
        /// </summary>
        private Button EditCancelButton;
        private GroupBox ActivityGroupBox;
        private TextBox LastDateAccessedTextBox;
        private Label LastDateAccessedLabel;
        private TextBox DateEnteredTextBox;
        private Label DateEnteredLabel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        // demoMode
        private bool runDemo;     

        /// <summary>
        /// Each text box has its own provider, so the search error and the ID code error can show
        /// at the same time. Every handler clears both before validating.
        /// </summary>
        private ErrorProvider PartTextBoxErrorProvider;
        private ErrorProvider IDCodeTextBoxErrorProvider;
        private ToolTip IDCodeToolTip;

        /// <summary>
        /// Opened once in the constructor and shared by every command, adapter and reader in the
        /// form. Dispose releases it.
        /// </summary>
        private OleDbConnection dbConnection = null;
        /// <summary>
        /// Replaced after each search and each new-part insert. Update only affects rows that were
        /// loaded or added through the adapter that is current at the time.
        /// </summary>
        private OleDbDataAdapter dataAdapter = null;
        /// <summary>
        /// After LoadSchema it has columns and keys but no rows. After a search or insert it holds
        /// the rows that match one ID code.
        /// </summary>
        private DataTable dataTable = null;
        /// <summary>
        /// Never read again. Creating it binds it to dataAdapter, and that binding is what lets
        /// Update produce INSERT, UPDATE and DELETE from the adapter's SELECT. A new builder must
        /// be made for each new adapter.
        /// </summary>
        private OleDbCommandBuilder cmdBuilder = null;
        /// <summary>
        /// Reused for every lookup by ID code. Only its parameter value changes, once before a
        /// search and once after an insert.
        /// </summary>
        private OleDbCommand partSearchCmd;

        /// <summary>
        /// True from a New click until the new part saves or is cancelled. It separates saving a
        /// new part from saving an edit, because both states show the "&amp;Save" caption.
        /// </summary>
        private bool addingNew = false;

        /// <summary>
        /// connectionString is handed straight to OleDbConnection. demo turns on the record limit
        /// that NewSaveButton_Click checks.
        /// </summary>
        public PartForm(string connectionString, bool demo) {
            InitializeComponent();

            runDemo = demo;
            
            // connect to database, load schema and labels for user fields
            try {
                // LoadSchema and LoadUserFieldLabels both run commands on this connection, so it
                // must be open before they are called.
                dbConnection = new OleDbConnection(connectionString);
                dbConnection.Open();
                LoadSchema();
                LoadUserFieldLabels();
            } catch(Exception e) {
                // A failure while opening or loading schema or labels shows the message and throws
                // ApplicationException, so the caller never gets a form object.
                dbConnection.Dispose();
                MessageBox.Show(e.Message, "Database Error");
                throw new ApplicationException("Invalid Database");
            }

            // move error indicators next to part ID code field
            IDCodeTextBoxErrorProvider.SetIconAlignment(IDCodeTextBox, ErrorIconAlignment.MiddleRight);

            // set focus to part text field for searching
            PartTextBox.Focus();

            // setup part search tooltip
            IDCodeToolTip.SetToolTip(PartTextBox, "Enter all or part of an ID Code, Alternate Part Number, or Name and press Search to view Parts");


            // prepared search statement
            partSearchCmd = new OleDbCommand("SELECT * FROM PartTable WHERE IDCode = @IDCode", dbConnection);
            // The parameter is declared 33 characters long, while IDCodeTextBox allows 32. Its
            // value is set just before each use.
            partSearchCmd.Parameters.Add("@IDCode", OleDbType.VarChar, 33);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
       protected override void Dispose( bool disposing ) {
            // Managed objects are released only on the disposing path. The search command is
            // released before the connection it runs on.
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
                partSearchCmd.Dispose();
                dbConnection.Dispose();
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
            this.DeleteButton = new System.Windows.Forms.Button();
            this.SearchButton = new System.Windows.Forms.Button();
            this.PartTextBox = new System.Windows.Forms.TextBox();
            this.NewSaveButton = new System.Windows.Forms.Button();
            this.InventoryAndReOrderingGroupBox = new System.Windows.Forms.GroupBox();
            this.LocationTextBox = new System.Windows.Forms.TextBox();
            this.LocationLabel = new System.Windows.Forms.Label();
            this.TotalValueTextBox = new System.Windows.Forms.TextBox();
            this.TotalValueLabel = new System.Windows.Forms.Label();
            this.CostTextBox = new System.Windows.Forms.TextBox();
            this.CostLabel = new System.Windows.Forms.Label();
            this.StdBatchPackQtyTextBox = new System.Windows.Forms.TextBox();
            this.StdBatchPackQtyLabel = new System.Windows.Forms.Label();
            this.LeadTimeTextBox = new System.Windows.Forms.TextBox();
            this.LeadTimeLabel = new System.Windows.Forms.Label();
            this.ThresholdTextBox = new System.Windows.Forms.TextBox();
            this.ThresholdLabel = new System.Windows.Forms.Label();
            this.InventoryTextBox = new System.Windows.Forms.TextBox();
            this.InventoryLabel = new System.Windows.Forms.Label();
            this.PictureGroupBox = new System.Windows.Forms.GroupBox();
            this.DeletePictureButton = new System.Windows.Forms.Button();
            this.DropSelectPictureButton = new System.Windows.Forms.Button();
            this.PictureBox = new System.Windows.Forms.PictureBox();
            this.WeightGroupBox = new System.Windows.Forms.GroupBox();
            this.TareWeightTextBox = new System.Windows.Forms.TextBox();
            this.TareWeightLabel = new System.Windows.Forms.Label();
            this.UnitWeightPer1000TextBox = new System.Windows.Forms.TextBox();
            this.UnitWeightPer1000Label = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.UserFieldGroupBox = new System.Windows.Forms.GroupBox();
            this.UserField5TextBox = new System.Windows.Forms.TextBox();
            this.UserField5Label = new System.Windows.Forms.Label();
            this.UserField4TextBox = new System.Windows.Forms.TextBox();
            this.UserField4Label = new System.Windows.Forms.Label();
            this.UserField3TextBox = new System.Windows.Forms.TextBox();
            this.UserField3Label = new System.Windows.Forms.Label();
            this.UserField2TextBox = new System.Windows.Forms.TextBox();
            this.UserField2Label = new System.Windows.Forms.Label();
            this.UserField1TextBox = new System.Windows.Forms.TextBox();
            this.UserField1Label = new System.Windows.Forms.Label();
            this.CustomerSupplierGroupBox = new System.Windows.Forms.GroupBox();
            this.SupplierTextBox = new System.Windows.Forms.TextBox();
            this.SupplierLabel = new System.Windows.Forms.Label();
            this.CustomerTextBox = new System.Windows.Forms.TextBox();
            this.CustomerLabel = new System.Windows.Forms.Label();
            this.PartGroupBox = new System.Windows.Forms.GroupBox();
            this.LotNumberTextBox = new System.Windows.Forms.TextBox();
            this.LotNumberLabel = new System.Windows.Forms.Label();
            this.PartNameTextBox = new System.Windows.Forms.TextBox();
            this.PartNameLabel = new System.Windows.Forms.Label();
            this.AltPartNumber2TextBox = new System.Windows.Forms.TextBox();
            this.AltPartNumber2Label = new System.Windows.Forms.Label();
            this.AltPartNumberTextBox = new System.Windows.Forms.TextBox();
            this.AltPartNumberLabel = new System.Windows.Forms.Label();
            this.IDCodeTextBox = new System.Windows.Forms.TextBox();
            this.IDCodeLabel = new System.Windows.Forms.Label();
            this.PartLabel = new System.Windows.Forms.Label();
            this.EditCancelButton = new System.Windows.Forms.Button();
            this.ActivityGroupBox = new System.Windows.Forms.GroupBox();
            this.LastDateAccessedTextBox = new System.Windows.Forms.TextBox();
            this.LastDateAccessedLabel = new System.Windows.Forms.Label();
            this.DateEnteredTextBox = new System.Windows.Forms.TextBox();
            this.DateEnteredLabel = new System.Windows.Forms.Label();
            this.PartTextBoxErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.IDCodeTextBoxErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.IDCodeToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.InventoryAndReOrderingGroupBox.SuspendLayout();
            this.PictureGroupBox.SuspendLayout();
            this.WeightGroupBox.SuspendLayout();
            this.UserFieldGroupBox.SuspendLayout();
            this.CustomerSupplierGroupBox.SuspendLayout();
            this.PartGroupBox.SuspendLayout();
            this.ActivityGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // DeleteButton
            // 
            this.DeleteButton.Enabled = false;
            this.DeleteButton.Location = new System.Drawing.Point(526, 408);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.TabIndex = 12;
            this.DeleteButton.Text = "&Delete";
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // SearchButton
            // 
            this.SearchButton.Enabled = false;
            this.SearchButton.Location = new System.Drawing.Point(216, 408);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.TabIndex = 2;
            this.SearchButton.Text = "&Search";
            this.SearchButton.Click += new System.EventHandler(this.SearchButton_Click);
            // 
            // PartTextBox
            // 
            this.PartTextBox.Location = new System.Drawing.Point(38, 408);
            this.PartTextBox.Name = "PartTextBox";
            this.PartTextBox.Size = new System.Drawing.Size(160, 20);
            this.PartTextBox.TabIndex = 1;
            this.PartTextBox.Text = "";
            this.PartTextBox.TextChanged += new System.EventHandler(this.PartTextBox_TextChanged);
            // 
            // NewSaveButton
            // 
            this.NewSaveButton.Location = new System.Drawing.Point(366, 408);
            this.NewSaveButton.Name = "NewSaveButton";
            this.NewSaveButton.TabIndex = 10;
            this.NewSaveButton.Text = "&New";
            this.NewSaveButton.Click += new System.EventHandler(this.NewSaveButton_Click);
            // 
            // InventoryAndReOrderingGroupBox
            // 
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.LocationTextBox);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.LocationLabel);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.TotalValueTextBox);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.TotalValueLabel);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.CostTextBox);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.CostLabel);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.StdBatchPackQtyTextBox);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.StdBatchPackQtyLabel);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.LeadTimeTextBox);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.LeadTimeLabel);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.ThresholdTextBox);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.ThresholdLabel);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.InventoryTextBox);
            this.InventoryAndReOrderingGroupBox.Controls.Add(this.InventoryLabel);
            this.InventoryAndReOrderingGroupBox.Location = new System.Drawing.Point(6, 160);
            this.InventoryAndReOrderingGroupBox.Name = "InventoryAndReOrderingGroupBox";
            this.InventoryAndReOrderingGroupBox.Size = new System.Drawing.Size(296, 232);
            this.InventoryAndReOrderingGroupBox.TabIndex = 4;
            this.InventoryAndReOrderingGroupBox.TabStop = false;
            this.InventoryAndReOrderingGroupBox.Text = "Inventory and Reordering";
            // 
            // LocationTextBox
            // 
            this.LocationTextBox.Location = new System.Drawing.Point(128, 40);
            this.LocationTextBox.MaxLength = 32;
            this.LocationTextBox.Name = "LocationTextBox";
            this.LocationTextBox.ReadOnly = true;
            this.LocationTextBox.Size = new System.Drawing.Size(160, 20);
            this.LocationTextBox.TabIndex = 3;
            this.LocationTextBox.Text = "";
            // 
            // LocationLabel
            // 
            this.LocationLabel.Location = new System.Drawing.Point(8, 40);
            this.LocationLabel.Name = "LocationLabel";
            this.LocationLabel.Size = new System.Drawing.Size(120, 23);
            this.LocationLabel.TabIndex = 2;
            this.LocationLabel.Text = "Location:";
            this.LocationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TotalValueTextBox
            // 
            this.TotalValueTextBox.Location = new System.Drawing.Point(128, 160);
            this.TotalValueTextBox.Name = "TotalValueTextBox";
            this.TotalValueTextBox.ReadOnly = true;
            this.TotalValueTextBox.Size = new System.Drawing.Size(160, 20);
            this.TotalValueTextBox.TabIndex = 13;
            this.TotalValueTextBox.Text = "";
            // 
            // TotalValueLabel
            // 
            this.TotalValueLabel.Location = new System.Drawing.Point(8, 160);
            this.TotalValueLabel.Name = "TotalValueLabel";
            this.TotalValueLabel.Size = new System.Drawing.Size(120, 23);
            this.TotalValueLabel.TabIndex = 12;
            this.TotalValueLabel.Text = "Total Value:";
            this.TotalValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CostTextBox
            // 
            this.CostTextBox.Location = new System.Drawing.Point(128, 136);
            this.CostTextBox.MaxLength = 8;
            this.CostTextBox.Name = "CostTextBox";
            this.CostTextBox.ReadOnly = true;
            this.CostTextBox.Size = new System.Drawing.Size(160, 20);
            this.CostTextBox.TabIndex = 11;
            this.CostTextBox.Text = "";
            this.CostTextBox.TextChanged += new System.EventHandler(this.CostTextBox_TextChanged);
            // 
            // CostLabel
            // 
            this.CostLabel.Location = new System.Drawing.Point(8, 136);
            this.CostLabel.Name = "CostLabel";
            this.CostLabel.Size = new System.Drawing.Size(120, 23);
            this.CostLabel.TabIndex = 10;
            this.CostLabel.Text = "Cost:";
            this.CostLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StdBatchPackQtyTextBox
            // 
            this.StdBatchPackQtyTextBox.Location = new System.Drawing.Point(128, 112);
            this.StdBatchPackQtyTextBox.MaxLength = 6;
            this.StdBatchPackQtyTextBox.Name = "StdBatchPackQtyTextBox";
            this.StdBatchPackQtyTextBox.ReadOnly = true;
            this.StdBatchPackQtyTextBox.Size = new System.Drawing.Size(160, 20);
            this.StdBatchPackQtyTextBox.TabIndex = 9;
            this.StdBatchPackQtyTextBox.Text = "";
            this.StdBatchPackQtyTextBox.TextChanged += new System.EventHandler(this.StdBatchPackQtyTextBox_TextChanged);
            // 
            // StdBatchPackQtyLabel
            // 
            this.StdBatchPackQtyLabel.Location = new System.Drawing.Point(8, 112);
            this.StdBatchPackQtyLabel.Name = "StdBatchPackQtyLabel";
            this.StdBatchPackQtyLabel.Size = new System.Drawing.Size(120, 23);
            this.StdBatchPackQtyLabel.TabIndex = 8;
            this.StdBatchPackQtyLabel.Text = "Std Batch/Pack Qty:";
            this.StdBatchPackQtyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LeadTimeTextBox
            // 
            this.LeadTimeTextBox.Location = new System.Drawing.Point(128, 88);
            this.LeadTimeTextBox.MaxLength = 3;
            this.LeadTimeTextBox.Name = "LeadTimeTextBox";
            this.LeadTimeTextBox.ReadOnly = true;
            this.LeadTimeTextBox.Size = new System.Drawing.Size(160, 20);
            this.LeadTimeTextBox.TabIndex = 7;
            this.LeadTimeTextBox.Text = "";
            this.LeadTimeTextBox.TextChanged += new System.EventHandler(this.LeadTimeTextBox_TextChanged);
            // 
            // LeadTimeLabel
            // 
            this.LeadTimeLabel.Location = new System.Drawing.Point(8, 88);
            this.LeadTimeLabel.Name = "LeadTimeLabel";
            this.LeadTimeLabel.Size = new System.Drawing.Size(120, 23);
            this.LeadTimeLabel.TabIndex = 6;
            this.LeadTimeLabel.Text = "Lead Time (Days):";
            this.LeadTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ThresholdTextBox
            // 
            this.ThresholdTextBox.Location = new System.Drawing.Point(128, 64);
            this.ThresholdTextBox.MaxLength = 6;
            this.ThresholdTextBox.Name = "ThresholdTextBox";
            this.ThresholdTextBox.ReadOnly = true;
            this.ThresholdTextBox.Size = new System.Drawing.Size(160, 20);
            this.ThresholdTextBox.TabIndex = 5;
            this.ThresholdTextBox.Text = "";
            this.ThresholdTextBox.TextChanged += new System.EventHandler(this.ThresholdTextBox_TextChanged);
            // 
            // ThresholdLabel
            // 
            this.ThresholdLabel.Location = new System.Drawing.Point(8, 64);
            this.ThresholdLabel.Name = "ThresholdLabel";
            this.ThresholdLabel.Size = new System.Drawing.Size(120, 23);
            this.ThresholdLabel.TabIndex = 4;
            this.ThresholdLabel.Text = "Threshold:";
            this.ThresholdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // InventoryTextBox
            // 
            this.InventoryTextBox.Location = new System.Drawing.Point(128, 16);
            this.InventoryTextBox.MaxLength = 9;
            this.InventoryTextBox.Name = "InventoryTextBox";
            this.InventoryTextBox.ReadOnly = true;
            this.InventoryTextBox.Size = new System.Drawing.Size(160, 20);
            this.InventoryTextBox.TabIndex = 1;
            this.InventoryTextBox.Text = "";
            this.InventoryTextBox.TextChanged += new System.EventHandler(this.InventoryTextBox_TextChanged);
            // 
            // InventoryLabel
            // 
            this.InventoryLabel.Location = new System.Drawing.Point(8, 16);
            this.InventoryLabel.Name = "InventoryLabel";
            this.InventoryLabel.Size = new System.Drawing.Size(120, 23);
            this.InventoryLabel.TabIndex = 0;
            this.InventoryLabel.Text = "Inventory:";
            this.InventoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PictureGroupBox
            // 
            this.PictureGroupBox.Controls.Add(this.DeletePictureButton);
            this.PictureGroupBox.Controls.Add(this.DropSelectPictureButton);
            this.PictureGroupBox.Controls.Add(this.PictureBox);
            this.PictureGroupBox.Location = new System.Drawing.Point(614, 8);
            this.PictureGroupBox.Name = "PictureGroupBox";
            this.PictureGroupBox.Size = new System.Drawing.Size(128, 384);
            this.PictureGroupBox.TabIndex = 9;
            this.PictureGroupBox.TabStop = false;
            this.PictureGroupBox.Text = "Picture";
            // 
            // DeletePictureButton
            // 
            this.DeletePictureButton.Enabled = false;
            this.DeletePictureButton.Location = new System.Drawing.Point(8, 168);
            this.DeletePictureButton.Name = "DeletePictureButton";
            this.DeletePictureButton.Size = new System.Drawing.Size(112, 23);
            this.DeletePictureButton.TabIndex = 1;
            this.DeletePictureButton.Text = "Delete P&icture";
            this.DeletePictureButton.Click += new System.EventHandler(this.DeletePictureButton_Click);
            // 
            // DropSelectPictureButton
            // 
            this.DropSelectPictureButton.AllowDrop = true;
            this.DropSelectPictureButton.Enabled = false;
            this.DropSelectPictureButton.Location = new System.Drawing.Point(8, 136);
            this.DropSelectPictureButton.Name = "DropSelectPictureButton";
            this.DropSelectPictureButton.Size = new System.Drawing.Size(112, 23);
            this.DropSelectPictureButton.TabIndex = 0;
            this.DropSelectPictureButton.Text = "Drop/Select &Picture";
            this.DropSelectPictureButton.Click += new System.EventHandler(this.DropSelectPictureButton_Click);
            this.DropSelectPictureButton.DragEnter += new System.Windows.Forms.DragEventHandler(this.DropSelectPictureButton_DragEnter);
            this.DropSelectPictureButton.DragDrop += new System.Windows.Forms.DragEventHandler(this.DropSelectPictureButton_DragDrop);
            // 
            // PictureBox
            // 
            this.PictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PictureBox.Location = new System.Drawing.Point(8, 16);
            this.PictureBox.Name = "PictureBox";
            this.PictureBox.Size = new System.Drawing.Size(112, 112);
            this.PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PictureBox.TabIndex = 0;
            this.PictureBox.TabStop = false;
            // 
            // WeightGroupBox
            // 
            this.WeightGroupBox.Controls.Add(this.TareWeightTextBox);
            this.WeightGroupBox.Controls.Add(this.TareWeightLabel);
            this.WeightGroupBox.Controls.Add(this.UnitWeightPer1000TextBox);
            this.WeightGroupBox.Controls.Add(this.UnitWeightPer1000Label);
            this.WeightGroupBox.Location = new System.Drawing.Point(310, 168);
            this.WeightGroupBox.Name = "WeightGroupBox";
            this.WeightGroupBox.Size = new System.Drawing.Size(296, 72);
            this.WeightGroupBox.TabIndex = 7;
            this.WeightGroupBox.TabStop = false;
            this.WeightGroupBox.Text = "Weight";
            // 
            // TareWeightTextBox
            // 
            this.TareWeightTextBox.Location = new System.Drawing.Point(128, 40);
            this.TareWeightTextBox.MaxLength = 6;
            this.TareWeightTextBox.Name = "TareWeightTextBox";
            this.TareWeightTextBox.ReadOnly = true;
            this.TareWeightTextBox.Size = new System.Drawing.Size(160, 20);
            this.TareWeightTextBox.TabIndex = 3;
            this.TareWeightTextBox.Text = "";
            this.TareWeightTextBox.TextChanged += new System.EventHandler(this.TareWeightTextBox_TextChanged);
            // 
            // TareWeightLabel
            // 
            this.TareWeightLabel.Location = new System.Drawing.Point(8, 40);
            this.TareWeightLabel.Name = "TareWeightLabel";
            this.TareWeightLabel.Size = new System.Drawing.Size(120, 23);
            this.TareWeightLabel.TabIndex = 2;
            this.TareWeightLabel.Text = "Tare Weight:";
            this.TareWeightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UnitWeightPer1000TextBox
            // 
            this.UnitWeightPer1000TextBox.Location = new System.Drawing.Point(128, 16);
            this.UnitWeightPer1000TextBox.MaxLength = 6;
            this.UnitWeightPer1000TextBox.Name = "UnitWeightPer1000TextBox";
            this.UnitWeightPer1000TextBox.ReadOnly = true;
            this.UnitWeightPer1000TextBox.Size = new System.Drawing.Size(160, 20);
            this.UnitWeightPer1000TextBox.TabIndex = 1;
            this.UnitWeightPer1000TextBox.Text = "";
            this.UnitWeightPer1000TextBox.TextChanged += new System.EventHandler(this.UnitWeightPer1000TextBox_TextChanged);
            // 
            // UnitWeightPer1000Label
            // 
            this.UnitWeightPer1000Label.Location = new System.Drawing.Point(8, 16);
            this.UnitWeightPer1000Label.Name = "UnitWeightPer1000Label";
            this.UnitWeightPer1000Label.Size = new System.Drawing.Size(120, 23);
            this.UnitWeightPer1000Label.TabIndex = 0;
            this.UnitWeightPer1000Label.Text = "Unit Weight Per 1000:";
            this.UnitWeightPer1000Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(670, 408);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.TabIndex = 13;
            this.CloseButton.Text = "&Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // UserFieldGroupBox
            // 
            this.UserFieldGroupBox.Controls.Add(this.UserField5TextBox);
            this.UserFieldGroupBox.Controls.Add(this.UserField5Label);
            this.UserFieldGroupBox.Controls.Add(this.UserField4TextBox);
            this.UserFieldGroupBox.Controls.Add(this.UserField4Label);
            this.UserFieldGroupBox.Controls.Add(this.UserField3TextBox);
            this.UserFieldGroupBox.Controls.Add(this.UserField3Label);
            this.UserFieldGroupBox.Controls.Add(this.UserField2TextBox);
            this.UserFieldGroupBox.Controls.Add(this.UserField2Label);
            this.UserFieldGroupBox.Controls.Add(this.UserField1TextBox);
            this.UserFieldGroupBox.Controls.Add(this.UserField1Label);
            this.UserFieldGroupBox.Location = new System.Drawing.Point(310, 248);
            this.UserFieldGroupBox.Name = "UserFieldGroupBox";
            this.UserFieldGroupBox.Size = new System.Drawing.Size(296, 144);
            this.UserFieldGroupBox.TabIndex = 8;
            this.UserFieldGroupBox.TabStop = false;
            this.UserFieldGroupBox.Text = "User Fields";
            // 
            // UserField5TextBox
            // 
            this.UserField5TextBox.Location = new System.Drawing.Point(128, 112);
            this.UserField5TextBox.MaxLength = 64;
            this.UserField5TextBox.Name = "UserField5TextBox";
            this.UserField5TextBox.ReadOnly = true;
            this.UserField5TextBox.Size = new System.Drawing.Size(160, 20);
            this.UserField5TextBox.TabIndex = 9;
            this.UserField5TextBox.Text = "";
            // 
            // UserField5Label
            // 
            this.UserField5Label.Location = new System.Drawing.Point(8, 112);
            this.UserField5Label.Name = "UserField5Label";
            this.UserField5Label.Size = new System.Drawing.Size(120, 23);
            this.UserField5Label.TabIndex = 8;
            this.UserField5Label.Text = "User Field 5:";
            this.UserField5Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UserField4TextBox
            // 
            this.UserField4TextBox.Location = new System.Drawing.Point(128, 88);
            this.UserField4TextBox.MaxLength = 64;
            this.UserField4TextBox.Name = "UserField4TextBox";
            this.UserField4TextBox.ReadOnly = true;
            this.UserField4TextBox.Size = new System.Drawing.Size(160, 20);
            this.UserField4TextBox.TabIndex = 7;
            this.UserField4TextBox.Text = "";
            // 
            // UserField4Label
            // 
            this.UserField4Label.Location = new System.Drawing.Point(8, 88);
            this.UserField4Label.Name = "UserField4Label";
            this.UserField4Label.Size = new System.Drawing.Size(120, 23);
            this.UserField4Label.TabIndex = 6;
            this.UserField4Label.Text = "User Field 4:";
            this.UserField4Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UserField3TextBox
            // 
            this.UserField3TextBox.Location = new System.Drawing.Point(128, 64);
            this.UserField3TextBox.MaxLength = 64;
            this.UserField3TextBox.Name = "UserField3TextBox";
            this.UserField3TextBox.ReadOnly = true;
            this.UserField3TextBox.Size = new System.Drawing.Size(160, 20);
            this.UserField3TextBox.TabIndex = 5;
            this.UserField3TextBox.Text = "";
            // 
            // UserField3Label
            // 
            this.UserField3Label.Location = new System.Drawing.Point(8, 64);
            this.UserField3Label.Name = "UserField3Label";
            this.UserField3Label.Size = new System.Drawing.Size(120, 23);
            this.UserField3Label.TabIndex = 4;
            this.UserField3Label.Text = "User Field 3:";
            this.UserField3Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UserField2TextBox
            // 
            this.UserField2TextBox.Location = new System.Drawing.Point(128, 40);
            this.UserField2TextBox.MaxLength = 64;
            this.UserField2TextBox.Name = "UserField2TextBox";
            this.UserField2TextBox.ReadOnly = true;
            this.UserField2TextBox.Size = new System.Drawing.Size(160, 20);
            this.UserField2TextBox.TabIndex = 3;
            this.UserField2TextBox.Text = "";
            // 
            // UserField2Label
            // 
            this.UserField2Label.Location = new System.Drawing.Point(8, 40);
            this.UserField2Label.Name = "UserField2Label";
            this.UserField2Label.Size = new System.Drawing.Size(120, 23);
            this.UserField2Label.TabIndex = 2;
            this.UserField2Label.Text = "User Field 2:";
            this.UserField2Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UserField1TextBox
            // 
            this.UserField1TextBox.Location = new System.Drawing.Point(128, 16);
            this.UserField1TextBox.MaxLength = 64;
            this.UserField1TextBox.Name = "UserField1TextBox";
            this.UserField1TextBox.ReadOnly = true;
            this.UserField1TextBox.Size = new System.Drawing.Size(160, 20);
            this.UserField1TextBox.TabIndex = 1;
            this.UserField1TextBox.Text = "";
            // 
            // UserField1Label
            // 
            this.UserField1Label.Location = new System.Drawing.Point(8, 16);
            this.UserField1Label.Name = "UserField1Label";
            this.UserField1Label.Size = new System.Drawing.Size(120, 23);
            this.UserField1Label.TabIndex = 0;
            this.UserField1Label.Text = "User Field 1:";
            this.UserField1Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CustomerSupplierGroupBox
            // 
            this.CustomerSupplierGroupBox.Controls.Add(this.SupplierTextBox);
            this.CustomerSupplierGroupBox.Controls.Add(this.SupplierLabel);
            this.CustomerSupplierGroupBox.Controls.Add(this.CustomerTextBox);
            this.CustomerSupplierGroupBox.Controls.Add(this.CustomerLabel);
            this.CustomerSupplierGroupBox.Location = new System.Drawing.Point(310, 8);
            this.CustomerSupplierGroupBox.Name = "CustomerSupplierGroupBox";
            this.CustomerSupplierGroupBox.Size = new System.Drawing.Size(296, 72);
            this.CustomerSupplierGroupBox.TabIndex = 5;
            this.CustomerSupplierGroupBox.TabStop = false;
            this.CustomerSupplierGroupBox.Text = "Customer and Supplier";
            // 
            // SupplierTextBox
            // 
            this.SupplierTextBox.Location = new System.Drawing.Point(128, 40);
            this.SupplierTextBox.MaxLength = 64;
            this.SupplierTextBox.Name = "SupplierTextBox";
            this.SupplierTextBox.ReadOnly = true;
            this.SupplierTextBox.Size = new System.Drawing.Size(160, 20);
            this.SupplierTextBox.TabIndex = 3;
            this.SupplierTextBox.Text = "";
            // 
            // SupplierLabel
            // 
            this.SupplierLabel.Location = new System.Drawing.Point(8, 40);
            this.SupplierLabel.Name = "SupplierLabel";
            this.SupplierLabel.Size = new System.Drawing.Size(120, 23);
            this.SupplierLabel.TabIndex = 2;
            this.SupplierLabel.Text = "Supplier:";
            this.SupplierLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CustomerTextBox
            // 
            this.CustomerTextBox.Location = new System.Drawing.Point(128, 16);
            this.CustomerTextBox.MaxLength = 64;
            this.CustomerTextBox.Name = "CustomerTextBox";
            this.CustomerTextBox.ReadOnly = true;
            this.CustomerTextBox.Size = new System.Drawing.Size(160, 20);
            this.CustomerTextBox.TabIndex = 1;
            this.CustomerTextBox.Text = "";
            // 
            // CustomerLabel
            // 
            this.CustomerLabel.Location = new System.Drawing.Point(8, 16);
            this.CustomerLabel.Name = "CustomerLabel";
            this.CustomerLabel.Size = new System.Drawing.Size(120, 23);
            this.CustomerLabel.TabIndex = 0;
            this.CustomerLabel.Text = "Customer:";
            this.CustomerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PartGroupBox
            // 
            this.PartGroupBox.Controls.Add(this.LotNumberTextBox);
            this.PartGroupBox.Controls.Add(this.LotNumberLabel);
            this.PartGroupBox.Controls.Add(this.PartNameTextBox);
            this.PartGroupBox.Controls.Add(this.PartNameLabel);
            this.PartGroupBox.Controls.Add(this.AltPartNumber2TextBox);
            this.PartGroupBox.Controls.Add(this.AltPartNumber2Label);
            this.PartGroupBox.Controls.Add(this.AltPartNumberTextBox);
            this.PartGroupBox.Controls.Add(this.AltPartNumberLabel);
            this.PartGroupBox.Controls.Add(this.IDCodeTextBox);
            this.PartGroupBox.Controls.Add(this.IDCodeLabel);
            this.PartGroupBox.Location = new System.Drawing.Point(6, 8);
            this.PartGroupBox.Name = "PartGroupBox";
            this.PartGroupBox.Size = new System.Drawing.Size(296, 144);
            this.PartGroupBox.TabIndex = 3;
            this.PartGroupBox.TabStop = false;
            this.PartGroupBox.Text = "Part";
            // 
            // LotNumberTextBox
            // 
            this.LotNumberTextBox.Location = new System.Drawing.Point(128, 112);
            this.LotNumberTextBox.MaxLength = 32;
            this.LotNumberTextBox.Name = "LotNumberTextBox";
            this.LotNumberTextBox.ReadOnly = true;
            this.LotNumberTextBox.Size = new System.Drawing.Size(160, 20);
            this.LotNumberTextBox.TabIndex = 9;
            this.LotNumberTextBox.Text = "";
            // 
            // LotNumberLabel
            // 
            this.LotNumberLabel.Location = new System.Drawing.Point(8, 112);
            this.LotNumberLabel.Name = "LotNumberLabel";
            this.LotNumberLabel.Size = new System.Drawing.Size(120, 23);
            this.LotNumberLabel.TabIndex = 8;
            this.LotNumberLabel.Text = "Lot Number:";
            this.LotNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PartNameTextBox
            // 
            this.PartNameTextBox.Location = new System.Drawing.Point(128, 88);
            this.PartNameTextBox.MaxLength = 32;
            this.PartNameTextBox.Name = "PartNameTextBox";
            this.PartNameTextBox.ReadOnly = true;
            this.PartNameTextBox.Size = new System.Drawing.Size(160, 20);
            this.PartNameTextBox.TabIndex = 7;
            this.PartNameTextBox.Text = "";
            // 
            // PartNameLabel
            // 
            this.PartNameLabel.Location = new System.Drawing.Point(8, 88);
            this.PartNameLabel.Name = "PartNameLabel";
            this.PartNameLabel.Size = new System.Drawing.Size(120, 23);
            this.PartNameLabel.TabIndex = 6;
            this.PartNameLabel.Text = "Part Name:";
            this.PartNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AltPartNumber2TextBox
            // 
            this.AltPartNumber2TextBox.Location = new System.Drawing.Point(128, 64);
            this.AltPartNumber2TextBox.MaxLength = 64;
            this.AltPartNumber2TextBox.Name = "AltPartNumber2TextBox";
            this.AltPartNumber2TextBox.ReadOnly = true;
            this.AltPartNumber2TextBox.Size = new System.Drawing.Size(160, 20);
            this.AltPartNumber2TextBox.TabIndex = 5;
            this.AltPartNumber2TextBox.Text = "";
            // 
            // AltPartNumber2Label
            // 
            this.AltPartNumber2Label.Location = new System.Drawing.Point(8, 64);
            this.AltPartNumber2Label.Name = "AltPartNumber2Label";
            this.AltPartNumber2Label.Size = new System.Drawing.Size(120, 23);
            this.AltPartNumber2Label.TabIndex = 4;
            this.AltPartNumber2Label.Text = "Alt. Part Number 2:";
            this.AltPartNumber2Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AltPartNumberTextBox
            // 
            this.AltPartNumberTextBox.Location = new System.Drawing.Point(128, 40);
            this.AltPartNumberTextBox.MaxLength = 32;
            this.AltPartNumberTextBox.Name = "AltPartNumberTextBox";
            this.AltPartNumberTextBox.ReadOnly = true;
            this.AltPartNumberTextBox.Size = new System.Drawing.Size(160, 20);
            this.AltPartNumberTextBox.TabIndex = 3;
            this.AltPartNumberTextBox.Text = "";
            // 
            // AltPartNumberLabel
            // 
            this.AltPartNumberLabel.Location = new System.Drawing.Point(8, 40);
            this.AltPartNumberLabel.Name = "AltPartNumberLabel";
            this.AltPartNumberLabel.Size = new System.Drawing.Size(120, 23);
            this.AltPartNumberLabel.TabIndex = 2;
            this.AltPartNumberLabel.Text = "Alt. Part Number:";
            this.AltPartNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // IDCodeTextBox
            // 
            this.IDCodeTextBox.Location = new System.Drawing.Point(128, 16);
            this.IDCodeTextBox.MaxLength = 32;
            this.IDCodeTextBox.Name = "IDCodeTextBox";
            this.IDCodeTextBox.ReadOnly = true;
            this.IDCodeTextBox.Size = new System.Drawing.Size(160, 20);
            this.IDCodeTextBox.TabIndex = 1;
            this.IDCodeTextBox.Text = "";
            // 
            // IDCodeLabel
            // 
            this.IDCodeLabel.Location = new System.Drawing.Point(8, 16);
            this.IDCodeLabel.Name = "IDCodeLabel";
            this.IDCodeLabel.Size = new System.Drawing.Size(120, 23);
            this.IDCodeLabel.TabIndex = 0;
            this.IDCodeLabel.Text = "ID Code:";
            this.IDCodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PartLabel
            // 
            this.PartLabel.Location = new System.Drawing.Point(6, 408);
            this.PartLabel.Name = "PartLabel";
            this.PartLabel.Size = new System.Drawing.Size(32, 23);
            this.PartLabel.TabIndex = 0;
            this.PartLabel.Text = "P&art:";
            this.PartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EditCancelButton
            // 
            this.EditCancelButton.Enabled = false;
            this.EditCancelButton.Location = new System.Drawing.Point(446, 408);
            this.EditCancelButton.Name = "EditCancelButton";
            this.EditCancelButton.TabIndex = 11;
            this.EditCancelButton.Text = "&Edit";
            this.EditCancelButton.Click += new System.EventHandler(this.EditCancelButton_Click);
            // 
            // ActivityGroupBox
            // 
            this.ActivityGroupBox.Controls.Add(this.LastDateAccessedTextBox);
            this.ActivityGroupBox.Controls.Add(this.LastDateAccessedLabel);
            this.ActivityGroupBox.Controls.Add(this.DateEnteredTextBox);
            this.ActivityGroupBox.Controls.Add(this.DateEnteredLabel);
            this.ActivityGroupBox.Location = new System.Drawing.Point(310, 88);
            this.ActivityGroupBox.Name = "ActivityGroupBox";
            this.ActivityGroupBox.Size = new System.Drawing.Size(296, 72);
            this.ActivityGroupBox.TabIndex = 6;
            this.ActivityGroupBox.TabStop = false;
            this.ActivityGroupBox.Text = "Activity";
            // 
            // LastDateAccessedTextBox
            // 
            this.LastDateAccessedTextBox.Location = new System.Drawing.Point(128, 40);
            this.LastDateAccessedTextBox.Name = "LastDateAccessedTextBox";
            this.LastDateAccessedTextBox.ReadOnly = true;
            this.LastDateAccessedTextBox.Size = new System.Drawing.Size(160, 20);
            this.LastDateAccessedTextBox.TabIndex = 3;
            this.LastDateAccessedTextBox.Text = "";
            // 
            // LastDateAccessedLabel
            // 
            this.LastDateAccessedLabel.Location = new System.Drawing.Point(8, 40);
            this.LastDateAccessedLabel.Name = "LastDateAccessedLabel";
            this.LastDateAccessedLabel.Size = new System.Drawing.Size(120, 23);
            this.LastDateAccessedLabel.TabIndex = 2;
            this.LastDateAccessedLabel.Text = "Last Date Accessed:";
            this.LastDateAccessedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DateEnteredTextBox
            // 
            this.DateEnteredTextBox.Location = new System.Drawing.Point(128, 16);
            this.DateEnteredTextBox.Name = "DateEnteredTextBox";
            this.DateEnteredTextBox.ReadOnly = true;
            this.DateEnteredTextBox.Size = new System.Drawing.Size(160, 20);
            this.DateEnteredTextBox.TabIndex = 1;
            this.DateEnteredTextBox.Text = "";
            // 
            // DateEnteredLabel
            // 
            this.DateEnteredLabel.Location = new System.Drawing.Point(8, 16);
            this.DateEnteredLabel.Name = "DateEnteredLabel";
            this.DateEnteredLabel.Size = new System.Drawing.Size(120, 23);
            this.DateEnteredLabel.TabIndex = 0;
            this.DateEnteredLabel.Text = "Date Entered:";
            this.DateEnteredLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PartTextBoxErrorProvider
            // 
            this.PartTextBoxErrorProvider.ContainerControl = this;
            // 
            // IDCodeTextBoxErrorProvider
            // 
            this.IDCodeTextBoxErrorProvider.ContainerControl = this;
            // 
            // PartForm
            // 
            this.AcceptButton = this.SearchButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(750, 438);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.SearchButton);
            this.Controls.Add(this.PartTextBox);
            this.Controls.Add(this.NewSaveButton);
            this.Controls.Add(this.InventoryAndReOrderingGroupBox);
            this.Controls.Add(this.PictureGroupBox);
            this.Controls.Add(this.WeightGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.UserFieldGroupBox);
            this.Controls.Add(this.CustomerSupplierGroupBox);
            this.Controls.Add(this.PartGroupBox);
            this.Controls.Add(this.PartLabel);
            this.Controls.Add(this.EditCancelButton);
            this.Controls.Add(this.ActivityGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PartForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Parts";
            this.InventoryAndReOrderingGroupBox.ResumeLayout(false);
            this.PictureGroupBox.ResumeLayout(false);
            this.WeightGroupBox.ResumeLayout(false);
            this.UserFieldGroupBox.ResumeLayout(false);
            this.CustomerSupplierGroupBox.ResumeLayout(false);
            this.PartGroupBox.ResumeLayout(false);
            this.ActivityGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// FillSchema with SchemaType.Mapped copies the column types and primary key without
        /// reading any rows. This gives SaveNewPart a table that can make rows before any search
        /// has run. Until the first search, this whole-table adapter is the one that inserts.
        /// </summary>
        private void LoadSchema() {
            dataAdapter = new OleDbDataAdapter("SELECT * FROM PartTable", dbConnection);
            dataTable = new DataTable("PartTable");
            dataTable.Locale = CultureInfo.InvariantCulture;
            dataAdapter.FillSchema(dataTable, SchemaType.Mapped);
            cmdBuilder = new OleDbCommandBuilder(dataAdapter);            
        }


        /// <summary>
        /// Only the first row of UserFieldLabelTable is read. If the table is empty, the labels
        /// keep the designer text "User Field n:".
        /// </summary>
        private void LoadUserFieldLabels() {
            // setup column names for user fields
            OleDbCommand loadLabelCmd = new OleDbCommand("SELECT * FROM UserFieldLabelTable", dbConnection);
            OleDbDataReader userFieldLabelReader = loadLabelCmd.ExecuteReader();
            if(userFieldLabelReader.Read()) {
                UserField1Label.Text = userFieldLabelReader["UserField1Label"].ToString();                    
                UserField2Label.Text = userFieldLabelReader["UserField2Label"].ToString();                    
                UserField3Label.Text = userFieldLabelReader["UserField3Label"].ToString();                    
                UserField4Label.Text = userFieldLabelReader["UserField4Label"].ToString();                    
                UserField5Label.Text = userFieldLabelReader["UserField5Label"].ToString();
            }
            // The reader has to be closed before other commands on the shared connection are run.
            userFieldLabelReader.Close();
        }



        /// <summary>
        /// true means edit mode: the editable boxes become writable, the picture buttons become
        /// usable, and search and Close are locked out. TotalValue, DateEntered and
        /// LastDateAccessed are never made writable here, because they are computed or set by code.
        /// </summary>
        private void EnableFields(bool enable) {
            // enables text boxes
            IDCodeTextBox.ReadOnly = !enable;
            AltPartNumberTextBox.ReadOnly = !enable;
            AltPartNumber2TextBox.ReadOnly = !enable;
            PartNameTextBox.ReadOnly = !enable;
            LotNumberTextBox.ReadOnly = !enable;

            InventoryTextBox.ReadOnly = !enable;
            LocationTextBox.ReadOnly = !enable;
            ThresholdTextBox.ReadOnly = !enable;
            LeadTimeTextBox.ReadOnly = !enable;
            StdBatchPackQtyTextBox.ReadOnly = !enable;
            CostTextBox.ReadOnly = !enable;

            CustomerTextBox.ReadOnly = !enable;
            SupplierTextBox.ReadOnly = !enable;
            UnitWeightPer1000TextBox.ReadOnly = !enable;
            TareWeightTextBox.ReadOnly = !enable;
            UserField1TextBox.ReadOnly = !enable;
            UserField2TextBox.ReadOnly = !enable;
            UserField3TextBox.ReadOnly = !enable;
            UserField4TextBox.ReadOnly = !enable;
            UserField5TextBox.ReadOnly = !enable;

            // enable/disable picture controls
            DropSelectPictureButton.Enabled = enable;
            DeletePictureButton.Enabled = enable;
            PartTextBox.Enabled = !enable;
            SearchButton.Enabled = !enable;
            CloseButton.Enabled = !enable;
        }

        /// <summary>
        /// Resets every displayed value, including the read-only computed ones, so nothing from the
        /// previous part carries into a new entry or stays after a delete.
        /// </summary>
        private void ClearFields() {
            IDCodeTextBox.Text = String.Empty;
            AltPartNumberTextBox.Text = String.Empty;
            AltPartNumber2TextBox.Text = String.Empty;
            PartNameTextBox.Text = String.Empty;
            LotNumberTextBox.Text = String.Empty;

            InventoryTextBox.Text = String.Empty;
            LocationTextBox.Text = String.Empty;
            ThresholdTextBox.Text = String.Empty;
            LeadTimeTextBox.Text = String.Empty;
            StdBatchPackQtyTextBox.Text = String.Empty;
            CostTextBox.Text = String.Empty;
            TotalValueTextBox.Text = String.Empty;

            CustomerTextBox.Text = String.Empty;
            SupplierTextBox.Text = String.Empty;

            DateEnteredTextBox.Text = String.Empty;
            LastDateAccessedTextBox.Text = String.Empty;

            UnitWeightPer1000TextBox.Text = String.Empty;
            TareWeightTextBox.Text = String.Empty;

            UserField1TextBox.Text = String.Empty;
            UserField2TextBox.Text = String.Empty;
            UserField3TextBox.Text = String.Empty;
            UserField4TextBox.Text = String.Empty;
            UserField5TextBox.Text = String.Empty;

            PictureBox.Image = null;
        }

        /// <summary>
        /// Chooses a bitmap with a file dialog and loads it into PictureBox. Nothing is written to
        /// the database until Save.
        /// </summary>
        private void DropSelectPictureButton_Click(object sender, EventArgs e) {
            // called when user clicks DropSelectPictureButton
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            openFileDialog.CheckFileExists = true;
            openFileDialog.AddExtension = true;
            openFileDialog.Filter = "bmp Files (*.bmp)|*.bmp";
            openFileDialog.FilterIndex = 1;
            openFileDialog.DefaultExt = "bmp";
            openFileDialog.ShowHelp = true;
            if(openFileDialog.ShowDialog(this) == DialogResult.OK) {
                // Check to make sure it really is a bitmap.
                string currentName = openFileDialog.FileName;
                // Upper-casing with the invariant culture lets ".bmp", ".Bmp" and ".BMP" all pass
                // the extension check.
                currentName = currentName.ToUpper(CultureInfo.InvariantCulture);
                if(currentName.EndsWith(".BMP")) {
                    // load image
                    try {
                        // The old image is disposed only after the new one has loaded. If loading
                        // throws, the old picture stays on screen.
                        Image previousImage = PictureBox.Image;
                        PictureBox.Image = Image.FromFile(openFileDialog.FileName);
                        if(previousImage != null) previousImage.Dispose();
                    } catch(OutOfMemoryException) {
                        // Image.FromFile throws OutOfMemoryException when the file is not a format
                        // GDI+ can decode. That exception is used here as the "bad image" signal.
                        MessageBox.Show("Error loading image", "Picture");
                    }
                }
                else {
                    MessageBox.Show(this, "Please specify a .BMP image", "Add Graphic");
                }
            }
        }

        /// <summary>
        /// Only file drops get the Copy effect. Other data keeps the default None effect, so
        /// DragDrop is not raised for it.
        /// </summary>
        private void DropSelectPictureButton_DragEnter(object sender, DragEventArgs e) {
            // called when user drags a file over DropSelectPictureButton
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Only the first dropped file is used, because both branches inside the loop return.
        /// Dropping a.bmp and b.bmp loads a.bmp; dropping x.txt and a.bmp shows the error and loads
        /// nothing.
        /// </summary>
        private void DropSelectPictureButton_DragDrop(object sender, DragEventArgs e) {
            
            // called when user drops a file over DropSelectPictureButton
            string[] imageFiles = (string[]) e.Data.GetData(DataFormats.FileDrop);
            for(int i = 0; i < imageFiles.Length; i++) {
                // Check to make sure it really is a bitmap.
                string currentName = imageFiles[i];
                string checkName = currentName.ToUpper(CultureInfo.InvariantCulture);
                if(!(checkName.EndsWith(".BMP"))) {
                    MessageBox.Show("Must be a bitmap (.bmp file)", "Add Graphic");
                    return;
                }
                try {
                    Image previousImage = PictureBox.Image;
                    PictureBox.Image = Image.FromFile(currentName);
                    if(previousImage != null) previousImage.Dispose();
                } catch(OutOfMemoryException) {
                    MessageBox.Show("Error loading image", "Picture");
                }
                return;
            }
        }

        /// <summary>
        /// Only the on-screen image is cleared. SaveEditedPart later turns a null image into DBNull
        /// in the Picture column.
        /// </summary>
        private void DeletePictureButton_Click(object sender, EventArgs e) {
            // called when user clicks DeletePictureButton
            PictureBox.Image = null;
        }

        private void CloseButton_Click(object sender, EventArgs e) {
            // A "&New" caption means no entry or edit is in progress, so the form can close right
            // away.
            if(NewSaveButton.Text == "&New") {
                // user is not entering a new part or editing a current part
                Close();
                return;
            }
            if(addingNew) {
                MessageBox.Show("You are currently adding a new part,\nplease Save or Cancel before closing.", "Close Parts");
                return;
            }
            MessageBox.Show("You are currently editing a part,\nplease Save or Cancel before closing.", "Close Parts");
        }

        /// <summary>
        /// Works as a two-state toggle. With the "&amp;New" caption it clears the form for entry;
        /// with the "&amp;Save" caption it saves. On success the captions swap and fields are
        /// enabled or locked to match. A failed save returns early and stays in save mode with the
        /// user's input kept.
        /// </summary>
        private void NewSaveButton_Click(object sender, EventArgs e) {
            bool addNewPart = (NewSaveButton.Text == "&New");
            IDCodeTextBoxErrorProvider.SetError(IDCodeTextBox, "");
            PartTextBoxErrorProvider.SetError(PartTextBox, "");

            // check to see if ID code text field is not empty
            if((addNewPart == false) && (IDCodeTextBox.Text.Length <= 0)) {
                IDCodeTextBoxErrorProvider.SetError(IDCodeTextBox, "Please enter an ID Code for this part");
                BringToFront();
                IDCodeTextBox.Focus();
                return;
            }
            // if Save Button then save new part/part changes
            if(addNewPart) {
                // check demo restriction
                if(runDemo && DemoLimit()) {
                    // The check runs before any fields are cleared, so a refused New leaves the
                    // displayed part as it was.
                    MessageBox.Show("IMS Demo allows only " + DEMO_RECORD_LIMIT.ToString(CultureInfo.CurrentUICulture) + " Parts to be created", "Demo Limit");
                    return;
                }
                // setup for saving new part
                addingNew = true;
                ClearFields();
                // Both dates get the same short date text. SaveNewPart parses it back into
                // DateTime values.
                DateEnteredTextBox.Text = LastDateAccessedTextBox.Text = DateTime.Now.ToShortDateString();
                IDCodeTextBox.Focus();
            }
            else {
                // Save data currently being displayed
                if(addingNew) {
                    // SaveNewPart shows its own error (duplicate ID or database failure), so a
                    // false result just keeps the user in save mode.
                    if(SaveNewPart() == false) {
                        return;
                    }
                }
                else {
                    if(SaveEditedPart() == false) {
                        BringToFront();
                        return;
                    }
                }
                // Reached only after a successful save, which ends new-part mode.
                addingNew = false;
            }
            // enable/disable text boxes
            EnableFields(addNewPart);
            NewSaveButton.Text = addNewPart ? "&Save" : "&New";
            EditCancelButton.Text = addNewPart ? "&Cancel" : "&Edit";
            EditCancelButton.Enabled = true;
            // Delete stays off during entry, because no stored row is shown yet. It comes back on
            // once the saved part is displayed.
            DeleteButton.Enabled = !addNewPart;
        }

        /// <summary>
        /// Counts every row in PartTable in the database, not just the rows loaded in dataTable.
        /// </summary>
        private bool DemoLimit() {
            OleDbCommand demoCountCmd = new OleDbCommand("SELECT COUNT(*) FROM PartTable", dbConnection);
            int rowCount = Convert.ToInt32(demoCountCmd.ExecuteScalar(), CultureInfo.InvariantCulture);
            demoCountCmd.Dispose();
            return(rowCount >= DEMO_RECORD_LIMIT);
        }

        private void EditCancelButton_Click(object sender, EventArgs e) {
            // reset error indicators
            IDCodeTextBoxErrorProvider.SetError(IDCodeTextBox, "");
            PartTextBoxErrorProvider.SetError(PartTextBox, "");

            // true means the caption was "&Edit" and an edit is starting; false means Cancel was
            // pressed, either during an edit or during a new entry.
            bool enable = (EditCancelButton.Text == "&Edit");
            if(enable && (IDCodeTextBox.Text.Length <= 0)) {
                // no part being displayed to edit
                MessageBox.Show("There is no currently displayed part to edit", "Edit Part");
                return;
            }
            // enables/disables text boxes
            EnableFields(enable);

            // update button states
            EditCancelButton.Text = enable ? "&Cancel" : "&Edit";
            NewSaveButton.Text = enable ? "&Save" : "&New";
            // The ?: has lower precedence than &&, so this reads ((!enable && !addingNew) ? true :
            // enable). Starting an edit gives true, cancelling an edit gives true, and cancelling
            // a new entry gives false, because no part is left on screen.
            EditCancelButton.Enabled = ((enable == false) && (!addingNew) ? true : enable);
            // Delete is enabled only after cancelling an edit of an existing part, when that part
            // is shown again.
            DeleteButton.Enabled = ((enable == false) && (!addingNew));

            // cancel
            if((enable == false) && addingNew) {
                // user canceled adding new part
                addingNew = false;
                // A cancelled new entry never reached dataTable, so clearing the form is all that
                // is needed.
                ClearFields();
                PartTextBox.Focus();
            }
            else if(enable == false) {
                // user canceled editing part
                DisplayPart();
                PartTextBox.Focus();
            }
            else {
                // user is editing part
                IDCodeTextBox.Focus();
                IDCodeTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Looks up a part through SearchResultsForm and loads the row for the ID code the user
        /// picked.
        /// </summary>
        private void SearchButton_Click(object sender, EventArgs e) {
            PartTextBoxErrorProvider.SetError(PartTextBox, "");
            IDCodeTextBoxErrorProvider.SetError(IDCodeTextBox, "");

            // check to make sure text field is not empty
            if(PartTextBox.Text.Length <= 0) {
                // Also checked here, even though PartTextBox_TextChanged disables the button while
                // the box is empty.
                PartTextBoxErrorProvider.SetError(PartTextBox, "Please enter a part number or part name description");
                PartTextBox.Focus();
                return;
            }

            // launch search results dialog window
            SearchResultsForm searchResultsWindow = new SearchResultsForm(dbConnection, PartTextBox.Text);

            // get ID Code out of results window
            if((searchResultsWindow.ShowDialog() == DialogResult.OK) && (searchResultsWindow.IDCode.Length > 0)) {

                // The adapter, table and builder are rebuilt around the ID code query, so a later
                // Update or delete affects only the loaded rows.
                partSearchCmd.Parameters["@IDCode"].Value = searchResultsWindow.IDCode;
                dataAdapter = new OleDbDataAdapter(partSearchCmd);
                dataTable = new DataTable("PartTable");
                dataTable.Locale = CultureInfo.InvariantCulture;
                dataAdapter.Fill(dataTable);
                cmdBuilder = new OleDbCommandBuilder(dataAdapter);

                DisplayPart();
                EditCancelButton.Enabled = true;
                DeleteButton.Enabled = true;
            }
            // Runs whether or not a part was chosen. Clearing the box below also turns the Search
            // button off through PartTextBox_TextChanged.
            searchResultsWindow.Dispose();
            PartTextBox.Text = String.Empty;
        }

        /// <summary>
        /// Copies the last row of dataTable into every box and computes the total value. Setting
        /// the text runs the TextChanged filters, so the values are filtered again as they are
        /// shown.
        /// </summary>
        private void DisplayPart() {
            // show part currently being searched for
            DataRow thisRow = dataTable.Rows[dataTable.Rows.Count - 1];
            IDCodeTextBox.Text = thisRow["IDCode"].ToString();
            AltPartNumberTextBox.Text = thisRow["AltPartNumber"].ToString();
            AltPartNumber2TextBox.Text = thisRow["AltPartNumber2"].ToString();
            PartNameTextBox.Text = thisRow["PartName"].ToString();
            LotNumberTextBox.Text = thisRow["LotNumber"].ToString();

            InventoryTextBox.Text = thisRow["Inventory"].ToString();
            LocationTextBox.Text = thisRow["Location"].ToString();
            ThresholdTextBox.Text = thisRow["Threshold"].ToString();
            LeadTimeTextBox.Text = thisRow["LeadTime"].ToString();
            StdBatchPackQtyTextBox.Text = thisRow["StdBatchPackQty"].ToString();
            // The cost is shown as a plain invariant number, which CostTextBox_TextChanged leaves
            // as it is and Save parses back. For example, -1234.5 shows as "-1234.50".
            CostTextBox.Text = String.Format(CultureInfo.InvariantCulture, "{0:0.00##}", thisRow["Cost"]);
            try {
                // Total value is cost times inventory. For example, a cost of 2.5 with an
                // inventory of 4 gives 10, shown as currency. An Int32 inventory beyond range
                // raises OverflowException, and a part imported without a cost or an inventory
                // FormatException; both are handled below.
                double totalValue = Double.Parse(thisRow["Cost"].ToString(), CultureInfo.CurrentUICulture) * Int32.Parse(thisRow["Inventory"].ToString(), CultureInfo.CurrentUICulture);
                TotalValueTextBox.Text = totalValue.ToString("C", CultureInfo.CurrentUICulture);
            }
            catch(OverflowException) {
                // value too large to display
                TotalValueTextBox.Text = "Out of Range";
            }
            catch(FormatException) {
                // no value without a cost and an inventory
                TotalValueTextBox.Text = String.Empty;
            }

            CustomerTextBox.Text = thisRow["Customer"].ToString();
            SupplierTextBox.Text = thisRow["Supplier"].ToString();
            
            // Removes the time part of the stored date and time text, keeping only the date.
            DateEnteredTextBox.Text = TruncateDateTime(thisRow["DateEntered"].ToString());
            LastDateAccessedTextBox.Text = TruncateDateTime(thisRow["LastDateAccessed"].ToString());

            // The "0.#####" format shows up to five decimals with no trailing zeros. For example,
            // 1.5 shows as "1.5" and 2 shows as "2"; a weight that was never set shows empty.
            String formattedUnitWeightPer1000 = String.Format(CultureInfo.InvariantCulture, "{0:0.#####}", thisRow["UnitWeightPer1000"]);
            UnitWeightPer1000TextBox.Text = formattedUnitWeightPer1000;
            
            String formattedTareWeight = String.Format(CultureInfo.InvariantCulture, "{0:0.#####}", thisRow["TareWeight"]);
            TareWeightTextBox.Text = formattedTareWeight;
            
            UserField1TextBox.Text = thisRow["UserField1"].ToString();
            UserField2TextBox.Text = thisRow["UserField2"].ToString();
            UserField3TextBox.Text = thisRow["UserField3"].ToString();
            UserField4TextBox.Text = thisRow["UserField4"].ToString();
            UserField5TextBox.Text = thisRow["UserField5"].ToString();

            // check to see if part has a picture
            if(thisRow.IsNull("Picture")) {
                PictureBox.Image = null;
                return;
            }
            // convert image to picture
            byte[] image = (byte[])thisRow["Picture"];
            // GDI+ needs the stream to stay open while an Image made by Image.FromStream is in
            // use, so memStream is left open here.
            MemoryStream memStream = new MemoryStream();
            memStream.Write(image, 0, image.Length);
            PictureBox.Image = Image.FromStream(memStream);
    }

        /// <summary>
        /// Keeps the text up to and including the first space, so a date followed by a time keeps
        /// only the date and a trailing space. Text with no space, such as the empty string from a
        /// null column, comes back unchanged.
        /// </summary>
        private string TruncateDateTime(string dateAndTime) {
            int spaceCharIndex = dateAndTime.IndexOf(' ');
            if(spaceCharIndex != -1) {
                return dateAndTime.Substring(0, spaceCharIndex + 1);
            }
            else {
            return dateAndTime;
            }
        }

        /// <summary>
        /// Builds a row from the boxes, rejects an ID code that already exists in the database,
        /// then inserts the row and reloads it. Returns false without leaving a new row in
        /// dataTable.
        /// </summary>
        private bool SaveNewPart() {
            IDCodeTextBoxErrorProvider.SetError(IDCodeTextBox, "");

            //set up new part row
            DataRow dataRow = dataTable.NewRow();
            dataRow["IDCode"] = IDCodeTextBox.Text;
            dataRow["AltPartNumber"] = AltPartNumberTextBox.Text;
            dataRow["AltPartNumber2"] = AltPartNumber2TextBox.Text;
            dataRow["PartName"] = PartNameTextBox.Text;
            dataRow["LotNumber"] = LotNumberTextBox.Text;
            // One branch is int and the other is double, so the ternary yields a double, and the
            // DataRow converts it to the column's type. The filter leaves only digits and
            // MaxLength is 9, so the largest input, 999999999, fits in Int32.
            dataRow["Inventory"] = (InventoryTextBox.Text.Length > 0 ? Int32.Parse(InventoryTextBox.Text, CultureInfo.CurrentUICulture) : 0d);
            dataRow["Location"] = LocationTextBox.Text;
            dataRow["Threshold"] = (ThresholdTextBox.Text.Length > 0 ? Int32.Parse(ThresholdTextBox.Text, CultureInfo.CurrentUICulture) : 0);
            dataRow["LeadTime"] = (LeadTimeTextBox.Text.Length > 0 ? Int32.Parse(LeadTimeTextBox.Text, CultureInfo.CurrentUICulture) : 0);
            dataRow["StdBatchPackQty"] = (StdBatchPackQtyTextBox.Text.Length > 0 ? float.Parse(StdBatchPackQtyTextBox.Text, CultureInfo.CurrentUICulture) : 0d);
            // Parsed with the invariant culture, the same culture DisplayPart uses to format cost,
            // so a shown "-1234.50" reads back as -1234.5.
            dataRow["Cost"] = (CostTextBox.Text.Length > 0 ? double.Parse(CostTextBox.Text, CultureInfo.InvariantCulture) : 0d);
            dataRow["Customer"] = CustomerTextBox.Text;
            dataRow["Supplier"] = SupplierTextBox.Text;
            // Both dates come from the text set when New was pressed, which is the current short
            // date in the current culture.
            dataRow["DateEntered"] = DateTime.Parse(DateEnteredTextBox.Text, CultureInfo.CurrentCulture);
            dataRow["LastDateAccessed"] = DateTime.Parse(LastDateAccessedTextBox.Text, CultureInfo.CurrentCulture);
            // The weights also use the invariant culture, which matches their filters that accept
            // only a period as the decimal point.
            dataRow["UnitWeightPer1000"] = (UnitWeightPer1000TextBox.Text.Length > 0 ? float.Parse(UnitWeightPer1000TextBox.Text, CultureInfo.InvariantCulture) : 0d);
            dataRow["TareWeight"] = (TareWeightTextBox.Text.Length > 0 ? float.Parse(TareWeightTextBox.Text, CultureInfo.InvariantCulture) : 0d);
            dataRow["UserField1"] = UserField1TextBox.Text;
            dataRow["UserField2"] = UserField2TextBox.Text;
            dataRow["UserField3"] = UserField3TextBox.Text;
            dataRow["UserField4"] = UserField4TextBox.Text;
            dataRow["UserField5"] = UserField5TextBox.Text;

            // check to see if user has selected a picture
            if(PictureBox.Image != null) {
                // convert from picture to bytes of image
                System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                PictureBox.Image.Save(memStream, System.Drawing.Imaging.ImageFormat.Bmp);
                dataRow["Picture"] = memStream.GetBuffer();
            }

            // check for duplicate IDCode
            if(DuplicateIDCodeExists(IDCodeTextBox.Text)) {
                IDCodeTextBoxErrorProvider.SetError(IDCodeTextBox, "This ID Code already exists");
                IDCodeTextBox.Focus();
                IDCodeTextBox.SelectAll();
                return false;
            }

            // add new row
            try {
                // Update inserts the added row through the builder. The ID code lookup then
                // reloads the table so it holds the stored row, which later edits and deletes use
                // as Rows[0].
                dataTable.Rows.Add(dataRow);
                dataAdapter.Update(dataTable);
                partSearchCmd.Parameters["@IDCode"].Value = dataRow["IDCode"].ToString();
                dataAdapter = new OleDbDataAdapter(partSearchCmd);
                dataTable = new DataTable("PartTable");
                dataTable.Locale = CultureInfo.InvariantCulture;
                dataAdapter.Fill(dataTable);
                cmdBuilder = new OleDbCommandBuilder(dataAdapter);
            }
            catch(Exception ex) {
                MessageBox.Show("Error updating database\n" + ex.Message, "Save Error");
                // remove last row
                dataTable.Rows[dataTable.Rows.Count - 1].Delete();
                return false;
            }
            DisplayPart();
            return true;
        }

        /// <summary>
        /// Counts the PartTable rows whose ID code is an exact match, and returns true when there
        /// is at least one.
        /// </summary>
        public bool DuplicateIDCodeExists(string idCode) {
            OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM PartTable WHERE IDCode = @IDCode", dbConnection);
            cmd.Parameters.Add("@IDCode", OleDbType.VarChar, 33).Value = idCode;
            int matchRowsCount = Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
            cmd.Dispose();
            return(matchRowsCount > 0 ? true : false);
        }

        /// <summary>
        /// Writes the boxes into the first loaded row and sends it as an UPDATE. DateEntered and
        /// LastDateAccessed are left as they are stored.
        /// </summary>
        private bool SaveEditedPart() {
            // save current part
            DataRow dataRow = dataTable.Rows[0];
            dataRow["IDCode"] = IDCodeTextBox.Text;
            dataRow["AltPartNumber"] = AltPartNumberTextBox.Text;
            dataRow["AltPartNumber2"] = AltPartNumber2TextBox.Text;
            dataRow["PartName"] = PartNameTextBox.Text;
            dataRow["LotNumber"] = LotNumberTextBox.Text;
            dataRow["Inventory"] = (InventoryTextBox.Text.Length > 0 ? Int32.Parse(InventoryTextBox.Text, CultureInfo.CurrentUICulture) : 0d);
            dataRow["Location"] = LocationTextBox.Text;
            dataRow["Threshold"] = (ThresholdTextBox.Text.Length > 0 ? Int32.Parse(ThresholdTextBox.Text, CultureInfo.CurrentUICulture) : 0);
            dataRow["LeadTime"] = (LeadTimeTextBox.Text.Length > 0 ? Int32.Parse(LeadTimeTextBox.Text, CultureInfo.CurrentUICulture) : 0);
            dataRow["StdBatchPackQty"] = (StdBatchPackQtyTextBox.Text.Length > 0 ? float.Parse(StdBatchPackQtyTextBox.Text, CultureInfo.CurrentUICulture) : 0d);
            dataRow["Cost"] = (CostTextBox.Text.Length > 0 ? double.Parse(CostTextBox.Text, CultureInfo.InvariantCulture) : 0d);
            dataRow["Customer"] = CustomerTextBox.Text;
            dataRow["Supplier"] = SupplierTextBox.Text;
            // don't change DateEntered
            dataRow["UnitWeightPer1000"] = (UnitWeightPer1000TextBox.Text.Length > 0 ? float.Parse(UnitWeightPer1000TextBox.Text, CultureInfo.InvariantCulture) : 0d);
            dataRow["TareWeight"] = (TareWeightTextBox.Text.Length > 0 ? float.Parse(TareWeightTextBox.Text, CultureInfo.InvariantCulture) : 0d);
            dataRow["UserField1"] = UserField1TextBox.Text;
            dataRow["UserField2"] = UserField2TextBox.Text;
            dataRow["UserField3"] = UserField3TextBox.Text;
            dataRow["UserField4"] = UserField4TextBox.Text;
            dataRow["UserField5"] = UserField5TextBox.Text;

            // check to see if user has selected a picture
            if(PictureBox.Image != null) {
                // convert from picture to bytes of image
                System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                PictureBox.Image.Save(memStream, System.Drawing.Imaging.ImageFormat.Bmp);
                dataRow["Picture"] = memStream.GetBuffer();
            }
            else {
                // clear the picture
                dataRow["Picture"] = System.DBNull.Value;
            }

            // update
            try {
                // Builder commands compare the row's original values in the WHERE clause. If the
                // row changed in the database after it was loaded, no row matches and Update
                // throws DBConcurrencyException, which is caught here.
                dataAdapter.Update(dataTable);
            } catch(Exception) {
                // force a reread of data in case of multiple indicator use
                MessageBox.Show("Error updating part.\n\nAn indicator may have updated the current part during your edit.\nPress OK to re-read the part information.", "Update Error");
                // Puts the part's ID code in the search box and asks the Search button to run.
                PartTextBox.Text = dataRow["IDCode"].ToString();
                SearchButton.PerformClick();
                return false;
            }
            DisplayPart();
            return true;
        }

        /// <summary>
        /// Removes the displayed part from the database after the user confirms Yes.
        /// </summary>
        private void DeleteButton_Click(object sender, EventArgs e) {
            // called when user clicks the DeleteButton
            string ConfirmDelete = "Are you sure you want to delete " + IDCodeTextBox.Text + "?";
            if(MessageBox.Show(ConfirmDelete, "Delete Part", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                // update datatable and database with deleted row
                dataTable.Rows[0].Delete();
                dataAdapter.Update(dataTable);
                // clear screen
                ClearFields();
                // Nothing is displayed after a delete, so Edit and Delete are turned off until the
                // next search.
                EditCancelButton.Enabled = false;
                DeleteButton.Enabled = false;
            }
        }

        /// <summary>
        /// Keeps only digits, so "12a3" becomes "123". Select with a start past the end puts the
        /// caret after the last character, so typing continues at the end.
        /// </summary>
        private void InventoryTextBox_TextChanged(object sender, EventArgs e) {
            // remove all characters but digits
            System.Text.StringBuilder newInventory = new System.Text.StringBuilder();
            for(int charIndex = 0; charIndex < InventoryTextBox.Text.Length; charIndex++) {
                if(char.IsDigit(InventoryTextBox.Text[charIndex])) {
                    newInventory.Append(InventoryTextBox.Text[charIndex]);
                }
            }
            InventoryTextBox.Text = newInventory.ToString();
            InventoryTextBox.Select(9999, 1);
        }

        /// <summary>
        /// Same digit-only filter, so the Int32.Parse in the save methods gets only digits.
        /// MaxLength 6 allows at most 999999.
        /// </summary>
        private void ThresholdTextBox_TextChanged(object sender, EventArgs e) {
            // remove all characters but digits
            System.Text.StringBuilder newThreshold = new System.Text.StringBuilder();
            for(int charIndex = 0; charIndex < ThresholdTextBox.Text.Length; charIndex++) {
                if(char.IsDigit(ThresholdTextBox.Text[charIndex])) {
                    newThreshold.Append(ThresholdTextBox.Text[charIndex]);
                }
            }
            ThresholdTextBox.Text = newThreshold.ToString();
            ThresholdTextBox.Select(9999, 1);
        }

        /// <summary>
        /// Same digit-only filter. MaxLength 3 limits lead times to 0 through 999 days.
        /// </summary>
        private void LeadTimeTextBox_TextChanged(object sender, EventArgs e) {
            // remove all characters but digits
            System.Text.StringBuilder newLeadTime = new System.Text.StringBuilder();
            for(int charIndex = 0; charIndex < LeadTimeTextBox.Text.Length; charIndex++) {
                if(char.IsDigit(LeadTimeTextBox.Text[charIndex])) {
                    newLeadTime.Append(LeadTimeTextBox.Text[charIndex]);
                }
            }
            LeadTimeTextBox.Text = newLeadTime.ToString();
            LeadTimeTextBox.Select(9999, 1);
        }

        /// <summary>
        /// Same digit-only filter, applied both when typing and when DisplayPart sets the stored
        /// quantity.
        /// </summary>
        private void StdBatchPackQtyTextBox_TextChanged(object sender, EventArgs e) {
            // remove all characters but digits
            System.Text.StringBuilder newStdBatchPackQty = new System.Text.StringBuilder();
            for(int charIndex = 0; charIndex < StdBatchPackQtyTextBox.Text.Length; charIndex++) {
                if(char.IsDigit(StdBatchPackQtyTextBox.Text[charIndex])) {
                    newStdBatchPackQty.Append(StdBatchPackQtyTextBox.Text[charIndex]);
                }
            }
            StdBatchPackQtyTextBox.Text = newStdBatchPackQty.ToString();
            StdBatchPackQtyTextBox.Select(9999, 1);
        }

        private void CostTextBox_TextChanged(object sender, EventArgs e) {
            // remove all characters but a leading minus, digits and a period
            System.Text.StringBuilder newCost = new System.Text.StringBuilder();
            // Stays true after the first period, so any later periods are dropped.
            bool periodIncluded = false;
            for(int charIndex = 0; charIndex < CostTextBox.Text.Length; charIndex++) {
                // && binds tighter than ||, so any digit is always kept, while a period is kept
                // only if it is the first one and a minus only as the first character. For
                // example, "-1.2.3" becomes "-1.23".
                if(char.IsDigit(CostTextBox.Text[charIndex]) || (CostTextBox.Text[charIndex] == '.') && (periodIncluded == false) || (CostTextBox.Text[charIndex] == '-') && (charIndex == 0)) {
                    newCost.Append(CostTextBox.Text[charIndex]);
                    if(CostTextBox.Text[charIndex] == '.')
                        periodIncluded = true;
                }
            }
            CostTextBox.Text = newCost.ToString();
            CostTextBox.Select(9999, 1);
        }

        /// <summary>
        /// Like the cost filter, but with no minus sign. "1.2.3" becomes "1.23" and "-4" becomes
        /// "4".
        /// </summary>
        private void UnitWeightPer1000TextBox_TextChanged(object sender, EventArgs e) {
            // remove all characters but digits and a period
            System.Text.StringBuilder newUnitWeightPer1000 = new System.Text.StringBuilder();
            bool periodIncluded = false;
            for(int charIndex = 0; charIndex < UnitWeightPer1000TextBox.Text.Length; charIndex++) {
                if(char.IsDigit(UnitWeightPer1000TextBox.Text[charIndex]) || (UnitWeightPer1000TextBox.Text[charIndex] == '.') && (periodIncluded == false)) {
                    newUnitWeightPer1000.Append(UnitWeightPer1000TextBox.Text[charIndex]);
                    if(UnitWeightPer1000TextBox.Text[charIndex] == '.')
                        periodIncluded = true;
                }
            }
            UnitWeightPer1000TextBox.Text = newUnitWeightPer1000.ToString();
            UnitWeightPer1000TextBox.Select(9999, 1);
        }

        /// <summary>
        /// Same digits-and-one-period filter as the unit weight box, so "0.5kg" becomes "0.5".
        /// </summary>
        private void TareWeightTextBox_TextChanged(object sender, EventArgs e) {
            // remove all characters but digits and a period
            System.Text.StringBuilder newTareWeight = new System.Text.StringBuilder();
            bool periodIncluded = false;
            for(int charIndex = 0; charIndex < TareWeightTextBox.Text.Length; charIndex++) {
                if(char.IsDigit(TareWeightTextBox.Text[charIndex]) || (TareWeightTextBox.Text[charIndex] == '.') && (periodIncluded == false)) {
                    newTareWeight.Append(TareWeightTextBox.Text[charIndex]);
                    if(TareWeightTextBox.Text[charIndex] == '.')
                        periodIncluded = true;
                }
            }
            TareWeightTextBox.Text = newTareWeight.ToString();
            TareWeightTextBox.Select(9999, 1);
        }

        /// <summary>
        /// Search is enabled only while the box has text. SearchButton_Click clears the box after
        /// each search, which turns Search off again.
        /// </summary>
        private void PartTextBox_TextChanged(object sender, EventArgs e) {
            // enables SearchButton if user has entered text
            SearchButton.Enabled = PartTextBox.Text.Length > 0;
        }
    }
}
