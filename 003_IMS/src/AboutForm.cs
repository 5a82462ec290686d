/*
 * Shows a fixed-size About dialog with the program's major and minor version. When the shared
 * registration object reports a registration, the dialog shows its license key in place of the
 * default demo text. The constructor builds the controls, fills in the version and then applies
 * the registration state. The Register button opens a registration dialog on the same registration
 * object and refreshes the label when that dialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using EVTADOR.Application;

namespace IMS
{
	/// <summary>
	/// About dialog showing version and license information.
	/// </summary>
	public class AboutForm : Form
	{
	#region Component Designer generated code
		private System.Windows.Forms.Label VersionLabel;
		private System.Windows.Forms.Label EditionLabel;
		private System.Windows.Forms.Label CopyrightLabel;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button RegisterButton;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Kept so the Register button can hand the same registration object to the registration
		/// dialog and read its key afterwards.
		/// </summary>
		private RegistrationProvider registration = null;
		/// <summary>
		/// Initializes the form
		/// </summary>
		/// <param name="Registration">Registration object</param>
		public AboutForm(RegistrationProvider Registration)
		{
			// Must run first, because the labels and buttons that the following lines write to are
			// created here.
			InitializeComponent();
			DisplayVersion();

			registration = Registration;
			// A registered copy shows its key and loses the Register button; otherwise the
			// designer text "License #: DEMO" stays.
			if(registration.IsRegistered)
			{
				EditionLabel.Text = "License #: " + registration.RegistrationKey;
				RegisterButton.Visible = false;
				RegisterButton.Enabled = false;
			}
		}
  
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components !=null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(AboutForm));
			this.VersionLabel = new System.Windows.Forms.Label();
			this.EditionLabel = new System.Windows.Forms.Label();
			this.CopyrightLabel = new System.Windows.Forms.Label();
			this.OKButton = new System.Windows.Forms.Button();
			this.RegisterButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// VersionLabel
			// 
			this.VersionLabel.BackColor = System.Drawing.Color.Transparent;
			this.VersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.VersionLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.VersionLabel.Location = new System.Drawing.Point(88, 96);
			this.VersionLabel.Name = "VersionLabel";
			this.VersionLabel.Size = new System.Drawing.Size(208, 23);
			this.VersionLabel.TabIndex = 0;
			this.VersionLabel.Text = "[Version]";
			this.VersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// EditionLabel
			// 
			this.EditionLabel.BackColor = System.Drawing.Color.Transparent;
			this.EditionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.EditionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.EditionLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.EditionLabel.Location = new System.Drawing.Point(88, 128);
			this.EditionLabel.Name = "EditionLabel";
			this.EditionLabel.Size = new System.Drawing.Size(208, 23);
			this.EditionLabel.TabIndex = 1;
			this.EditionLabel.Text = "License #: DEMO";
			this.EditionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CopyrightLabel
			// 
			this.CopyrightLabel.BackColor = System.Drawing.Color.Transparent;
			this.CopyrightLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.CopyrightLabel.Location = new System.Drawing.Point(57, 168);
			this.CopyrightLabel.Name = "CopyrightLabel";
			this.CopyrightLabel.Size = new System.Drawing.Size(280, 23);
			this.CopyrightLabel.TabIndex = 2;
			this.CopyrightLabel.Text = "Copyright (c) 2003 Example Scale Company";
			this.CopyrightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// OKButton
			// 
			this.OKButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(312, 264);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 4;
			this.OKButton.Text = "&OK";
			// 
			// RegisterButton
			// 
			this.RegisterButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.RegisterButton.Location = new System.Drawing.Point(312, 232);
			this.RegisterButton.Name = "RegisterButton";
			this.RegisterButton.TabIndex = 3;
			this.RegisterButton.Text = "&Register";
			this.RegisterButton.Click += new System.EventHandler(this.RegisterButton_Click);
			// 
			// AboutForm
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.OKButton;
			this.ClientSize = new System.Drawing.Size(394, 296);
			this.Controls.Add(this.RegisterButton);
			this.Controls.Add(this.VersionLabel);
			this.Controls.Add(this.EditionLabel);
			this.Controls.Add(this.CopyrightLabel);
			this.Controls.Add(this.OKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About IMS";
			this.ResumeLayout(false);
		}
	#endregion

		#region Private internal methods
		private void DisplayVersion()
		{
			System.Reflection.Assembly thisExecutable = System.Reflection.Assembly.GetExecutingAssembly();
	
			// Build the version string from the version object of thisExecutable
			VersionLabel.Text = "Version " + thisExecutable.GetName().Version.Major.ToString(CultureInfo.CurrentUICulture)
					+ "." + thisExecutable.GetName().Version.Minor.ToString(CultureInfo.CurrentUICulture);
		}
		#endregion

		#region Event Handlers
		private void RegisterButton_Click(object sender, System.EventArgs e)
		{
			RegistrationForm registrationForm = new RegistrationForm(registration);
			// Only an OK result refreshes the label from the shared registration object and hides
			// the button; cancelling leaves the dialog as it was.
			if(registrationForm.ShowDialog() == DialogResult.OK)
			{
				EditionLabel.Text = "License #: " + registration.RegistrationKey;
				RegisterButton.Enabled = RegisterButton.Visible = false;
			}
			registrationForm.Dispose();
		}
		#endregion
	}
}
