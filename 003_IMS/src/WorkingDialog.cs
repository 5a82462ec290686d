using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IMS {
	/// <summary>
	/// Summary description for WorkingDialog.
	/// </summary>
	public class WorkingDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.Label messageLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WorkingDialog(string Message) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			messageLabel.Text = Message;
			// The wait cursor is set when the dialog is built, before it is shown, and lasts until
			// Dispose.
			Cursor.Current = Cursors.WaitCursor;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
				// The default cursor comes back only when the dialog is disposed, so callers
				// should wrap it in a using block.
				Cursor.Current = Cursors.Default;
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.messageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(8, 16);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(280, 48);
			this.messageLabel.TabIndex = 0;
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// WorkingDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 78);
			this.ControlBox = false;
			this.Controls.Add(this.messageLabel);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "WorkingDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Working...";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
