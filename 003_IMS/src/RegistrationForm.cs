/*
 * Shows the key computed by the RegistrationProvider and waits for the user to type the matching
 * key. Register compares the typed text with CalculateApplicationKey and, on a match, calls
 * RegisterApplication. The dialog result tells the caller what happened: OK only after a
 * successful registration, and Ignore from the demo button. A wrong key or a failed registration
 * sets None, so the dialog stays open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EVTADOR.Application;

namespace IMS
{
	/// <summary>
	/// Summary description for RegistrationForm.
	/// </summary>
	public class RegistrationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label WelcomeLabel;
		private System.Windows.Forms.Label HDKeyInstructionLabel;
		private System.Windows.Forms.Label HoursLabel;
		private System.Windows.Forms.Label PhoneLabel;
		private System.Windows.Forms.TextBox HardDriveKeyTextBox;
		private System.Windows.Forms.Label AppKeyLabel;
		private System.Windows.Forms.TextBox AppKeyTextBox;
		private System.Windows.Forms.Button RegisterButton;
		private System.Windows.Forms.Button DemoButton;
		private System.Windows.Forms.Label Label1;
		private System.Windows.Forms.Label Label2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Supplied by the caller and used both to build the displayed key and to check and record
		/// the typed key.
		/// </summary>
		private RegistrationProvider registration = null;

		public RegistrationForm(RegistrationProvider registration)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.registration = registration;

			// The key is computed once, here, and the box is read-only, so the user can copy it
			// but not edit it; a null provider throws at this line.
			HardDriveKeyTextBox.Text = registration.CalculateHardDriveKey();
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
			this.WelcomeLabel = new System.Windows.Forms.Label();
			this.HDKeyInstructionLabel = new System.Windows.Forms.Label();
			this.HoursLabel = new System.Windows.Forms.Label();
			this.PhoneLabel = new System.Windows.Forms.Label();
			this.HardDriveKeyTextBox = new System.Windows.Forms.TextBox();
			this.AppKeyLabel = new System.Windows.Forms.Label();
			this.AppKeyTextBox = new System.Windows.Forms.TextBox();
			this.RegisterButton = new System.Windows.Forms.Button();
			this.DemoButton = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// WelcomeLabel
			// 
			this.WelcomeLabel.Location = new System.Drawing.Point(4, 8);
			this.WelcomeLabel.Name = "WelcomeLabel";
			this.WelcomeLabel.Size = new System.Drawing.Size(280, 23);
			this.WelcomeLabel.TabIndex = 0;
			this.WelcomeLabel.Text = "Welcome!";
			this.WelcomeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// HDKeyInstructionLabel
			// 
			this.HDKeyInstructionLabel.Location = new System.Drawing.Point(24, 40);
			this.HDKeyInstructionLabel.Name = "HDKeyInstructionLabel";
			this.HDKeyInstructionLabel.Size = new System.Drawing.Size(256, 88);
			this.HDKeyInstructionLabel.TabIndex = 1;
			this.HDKeyInstructionLabel.Text = "Call a sales representative at Northfield Scale Company. Let them know you wish" +
				" to register a copy of IMS and give them the number highlighted in the box below" +
				". They will provide you with a registration key over the phone. THIS KEY IS CASE" +
				" SENSITIVE.";
			// 
			// HoursLabel
			// 
			this.HoursLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.HoursLabel.Location = new System.Drawing.Point(8, 160);
			this.HoursLabel.Name = "HoursLabel";
			this.HoursLabel.Size = new System.Drawing.Size(272, 23);
			this.HoursLabel.TabIndex = 3;
			this.HoursLabel.Text = "Hours: Monday - Friday, 6:30 AM - 6:30 PM CST";
			this.HoursLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PhoneLabel
			// 
			this.PhoneLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PhoneLabel.Location = new System.Drawing.Point(8, 136);
			this.PhoneLabel.Name = "PhoneLabel";
			this.PhoneLabel.Size = new System.Drawing.Size(272, 23);
			this.PhoneLabel.TabIndex = 2;
			this.PhoneLabel.Text = "Phone: 555-010-0100";
			this.PhoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// HardDriveKeyTextBox
			// 
			this.HardDriveKeyTextBox.Location = new System.Drawing.Point(8, 192);
			this.HardDriveKeyTextBox.Name = "HardDriveKeyTextBox";
			this.HardDriveKeyTextBox.ReadOnly = true;
			this.HardDriveKeyTextBox.Size = new System.Drawing.Size(272, 20);
			this.HardDriveKeyTextBox.TabIndex = 4;
			this.HardDriveKeyTextBox.Text = "";
			// 
			// AppKeyLabel
			// 
			this.AppKeyLabel.Location = new System.Drawing.Point(24, 224);
			this.AppKeyLabel.Name = "AppKeyLabel";
			this.AppKeyLabel.Size = new System.Drawing.Size(256, 64);
			this.AppKeyLabel.TabIndex = 5;
			this.AppKeyLabel.Text = "Once you receive your registration key from the Northfield Scale Company repres" +
				"entative, type it in the space below and press the Register button. THIS KEY IS " +
				"CASE SENSITIVE.";
			// 
			// AppKeyTextBox
			// 
			this.AppKeyTextBox.Location = new System.Drawing.Point(8, 296);
			this.AppKeyTextBox.Name = "AppKeyTextBox";
			this.AppKeyTextBox.Size = new System.Drawing.Size(272, 20);
			this.AppKeyTextBox.TabIndex = 6;
			this.AppKeyTextBox.Text = "";
			// 
			// RegisterButton
			// 
			this.RegisterButton.Location = new System.Drawing.Point(8, 336);
			this.RegisterButton.Name = "RegisterButton";
			this.RegisterButton.TabIndex = 7;
			this.RegisterButton.Text = "Register";
			this.RegisterButton.Click += new System.EventHandler(this.RegisterButton_Click);
			// 
			// DemoButton
			// 
			this.DemoButton.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.DemoButton.Location = new System.Drawing.Point(208, 336);
			this.DemoButton.Name = "DemoButton";
			this.DemoButton.TabIndex = 8;
			this.DemoButton.Text = "Run Demo";
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 40);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(16, 23);
			this.Label1.TabIndex = 9;
			this.Label1.Text = "1.";
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 224);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(16, 23);
			this.Label2.TabIndex = 10;
			this.Label2.Text = "2.";
			// 
			// RegistrationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 366);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.HoursLabel);
			this.Controls.Add(this.PhoneLabel);
			this.Controls.Add(this.WelcomeLabel);
			this.Controls.Add(this.HDKeyInstructionLabel);
			this.Controls.Add(this.HardDriveKeyTextBox);
			this.Controls.Add(this.AppKeyTextBox);
			this.Controls.Add(this.AppKeyLabel);
			this.Controls.Add(this.DemoButton);
			this.Controls.Add(this.RegisterButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistrationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "IMS Registration";
			this.ResumeLayout(false);

		}
		#endregion

		private void RegisterButton_Click(object sender, System.EventArgs e)
		{
			// C# string inequality is ordinal, so the comparison is case-sensitive and exact:
			// "ab12" does not match "AB12", and leading or trailing spaces make it fail.
			if (AppKeyTextBox.Text != registration.CalculateApplicationKey())
			{
				MessageBox.Show("Registration Failed: Invalid Key", "IMS Registration");
				// The dialog stays open, so the user can retry or choose the demo.
				DialogResult = DialogResult.None;
			}
			else
			{
				try 
				{
					// Runs only after the key matched; an ApplicationException from it keeps the
					// form open instead of reporting success.
					registration.RegisterApplication();
				}
				catch (ApplicationException ex)
				{
					MessageBox.Show("Error Registering Application: " + ex.InnerException.Message);
					// Clears any pending result so the modal dialog does not close after the error
					// message.
					DialogResult = DialogResult.None;
					return;
				}

				// This is the only path that lets the dialog close with OK. The result is set only
				// here: a button's own OK result would close a modal dialog under Mono before
				// the key is checked.
				MessageBox.Show("Registration Successful", "IMS Registration");
				DialogResult = DialogResult.OK;
			}
		}
	}
}
