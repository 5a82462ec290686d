using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Export.Text;
using DataDynamics.ActiveReports.ReportDesigner;

namespace DiamondReports.Tests
{
	/// <summary>
	/// An add-in that this assembly offers to the Open dialog: the Short Part Report beside it.
	/// </summary>
	public class PartListAddIn : ActiveReport
	{
		public PartListAddIn()
		{
			LoadLayout(Path.Combine(Application.StartupPath, "Short Part Report.rpx"));
		}
	}

	/// <summary>
	/// Runs one job through the program's dialogs: Program job folder settingsFile. It prints the
	/// Open dialog's list and the window title, and writes its files into the folder.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			string folder = args[1];
			DiamondReportsForm form = new DiamondReportsForm(args[2]);
			form.LoadReportFromFile(Path.Combine(folder, "Short Part Report.rpx"));
			switch (args[0])
			{
				case "open":
					Open(form, folder, "Short Part Report");
					Open(form, folder, "PartListAddIn");
					break;
				case "export":
				case "cancel":
					for (int i = 0; i < 7; i++)
					{
						Export dialog = new Export();
						dialog.Show(form);
						Find<ComboBox>(dialog, "").SelectedIndex = i;
						AnswerSaveDialog(folder, args[0] == "export" ? "Save" : "Cancel");
						Find<Button>(dialog, "OK").PerformClick();
					}
					break;
			}
		}

		/// <summary>
		/// Lists the Open dialog's items, double-clicks the one named, and saves the opened
		/// report's text as name.txt.
		/// </summary>
		private static void Open(DiamondReportsForm form, string folder, string name)
		{
			OpenReportDialog dialog = new OpenReportDialog();
			dialog.ParentFormHolder = form;
			dialog.Show();
			ListView list = Find<ListView>(dialog, "");
			foreach (ListViewItem item in list.Items)
			{
				Console.WriteLine("item " + item.Text + " | " + item.Tag);
				item.Selected = item.Text == name;
			}
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
			Console.WriteLine("title " + form.Text);
			new TextExport().Export(form.ReportDocument, Path.Combine(folder, name + ".txt"));
		}

		/// <summary>
		/// When the save dialog opens, puts the folder before its suggested name and presses the button.
		/// </summary>
		private static void AnswerSaveDialog(string folder, string button)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form open in new ArrayList(Application.OpenForms))
				{
					if (open.Text == "Save As")
					{
						timer.Stop();
						ComboBox fileName = Find<ComboBox>(open, "Report.");
						fileName.Text = Path.Combine(folder, fileName.Text);
						Find<Button>(open, button).PerformClick();
					}
				}
			};
			timer.Start();
		}

		private static T Find<T>(Control parent, string textStart) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				T found = control as T;
				if (found == null || !found.Text.StartsWith(textStart))
				{
					found = Find<T>(control, textStart);
				}
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
