/*
 * Tests ReportForm and the four report classes against a data folder made for each test, which
 * SetUp fills with a template database, the four embedded .rpx layouts and four parts. Click
 * builds a ReportForm on that folder, selects a report, invokes a private button handler under a
 * Dialogs scope and keeps the dialog texts in seen for the asserts. All output is compared as
 * text. Printed reads Printer.txt from the temp folder, Previewed exports the open viewer's
 * document, and Text exports any document through TextExport.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Export.Text;
using NUnit.Framework;
using static IMS.Tests.PrivateMembers;
using ReportDocument = DataDynamics.ActiveReports.Document.Document;

namespace IMS.Tests
{
	/// <summary>
	/// Tools > Reports: a data folder holding the layouts that start-up copies, a template-made
	/// database with four parts, and ReportForm's own button handlers.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class ReportTests
	{
		/// <summary>
		/// Each name serves both as a list entry and as the resource name "IMS.&lt;name&gt;.rpx",
		/// so the list test can compare against this array directly.
		/// </summary>
		private static readonly string[] Layouts = { "Customer Report", "Supplier Report", "Short Part Report", "Long Part Report" };
		private string folder, db;
		private List<string> seen;

		[SetUp]
		public void CreateDataFolder()
		{
			folder = Path.Combine(Path.GetTempPath(), "ims-reports-" + Guid.NewGuid().ToString("N"));
			db = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + TestDatabase.CreateFile(folder);
			foreach (string name in Layouts)
			{
				using (Stream layout = typeof(MainForm).Assembly.GetManifestResourceStream("IMS." + name + ".rpx"))
				using (FileStream copy = File.Create(Path.Combine(folder, name + ".rpx")))
				{
					layout.CopyTo(copy);
				}
			}
			foreach (string id in new string[] { "BOLT-1", "NUT-2", "WASH-3", "PIN-4" })
			{
				// PIN-4 is added last, and it is the part that the output checks search for.
				TestDatabase.AddPart(db, id, 5);
			}
		}

		/// <summary>
		/// Opens the form on the data folder, selects the report and clicks the button whose
		/// handler is named, answering the dialogs it shows.
		/// </summary>
		private void Click(string report, bool demo, string handler, params Action<Form>[] answers)
		{
			ReportForm form = new ReportForm(folder, db, demo);
			((ListBox) Get(form, "ReportListBox")).SelectedItem = report;
			using (Dialogs d = new Dialogs(answers))
			{
				// seen keeps the Dialogs list after the scope ends so the calling test can read
				// it.
				seen = d.Seen;
				PrivateMembers.Click(form, handler);
			}
		}

		private string Printed()
		{
			return File.ReadAllText(Path.Combine(Path.GetTempPath(), "Printer.txt"));
		}

		/// <summary>
		/// The pages of the open viewer, as text; the viewer is closed.
		/// </summary>
		private string Previewed()
		{
			// Preview leaves its viewer open, so the document is taken from the first
			// ReportViewerForm among the open forms; null means no viewer opened.
			foreach (Form form in Application.OpenForms)
			{
				if (form is ReportViewerForm)
				{
					ReportDocument document = ((DataDynamics.ActiveReports.Viewer.Viewer) Get(form, "reportViewer")).Document;
					form.Dispose();
					return Text(document);
				}
			}
			return null;
		}

		private string Text(ReportDocument document)
		{
			// A new file name for each export stops repeated calls in one test from reading an
			// older export.
			string file = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".txt");
			new TextExport().Export(document, file);
			return File.ReadAllText(file);
		}

		[Test]
		public void ListsTheCopiedLayoutsAndTurnsPrintPreviewAndExportOffWithoutAny()
		{
			ListBox list = (ListBox) Get(new ReportForm(folder, db, false), "ReportListBox");
			CollectionAssert.AreEquivalent(Layouts, list.Items);
			Assert.IsNotNull(list.SelectedItem);

			ReportForm empty = new ReportForm(Directory.CreateDirectory(Path.Combine(folder, "empty")).FullName, db, false);
			Assert.IsFalse(((Button) Get(empty, "PrintButton")).Enabled);
			Assert.IsFalse(((Button) Get(empty, "PreviewButton")).Enabled);
			Assert.IsFalse(((Button) Get(empty, "ExportButton")).Enabled);
		}

		[Test]
		public void ExportWritesEachFormatHoldingTheParts()
		{
			string[] extensions = { "html", "pdf", "rtf", "txt", "tif", "xls" };
			// Expected leading text, matched by index with extensions; txt has none, so only its
			// PIN-4 check applies, and tif is binary, so its part check is skipped.
			string[] starts = { "<!DOCTYPE html", "%PDF-", "{\\rtf1", "", "II*\0", "\t\0" };
			for (int i = 0; i < extensions.Length; i++)
			{
				string file = Path.Combine(folder, "export." + extensions[i]);
				// ChooseFile's second argument follows the format's position, counting from 1; OK
				// answers the completion message, which is the second dialog seen.
				Click("Short Part Report", false, "ExportButton_Click", Dialogs.ChooseFile(file, i + 1), Dialogs.Click("OK"));
				Assert.AreEqual("Report Export: Export Complete", seen[1]);
				// Code page 28591 maps each byte to one char, so binary formats can be matched
				// against their leading bytes.
				string content = File.ReadAllText(file, Encoding.GetEncoding(28591));
				StringAssert.StartsWith(starts[i], content, extensions[i]);
				if (extensions[i] != "tif")
				{
					StringAssert.Contains("PIN-4", content, extensions[i]);
				}
			}
		}

		[Test]
		public void PreviewOpensTheViewerShowingThePartsAndEachButtonReportsAFailedRun()
		{
			Click("Short Part Report", false, "PreviewButton_Click");
			string shown = Previewed();
			StringAssert.Contains("Short Part Report", shown);
			StringAssert.Contains("PIN-4", shown);
			StringAssert.DoesNotContain("Evaluation", shown);

			// With a layout file given as the database, Long Part Report fails when it runs, while
			// Broken.rpx fails when its layout loads.
			db = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(folder, "Long Part Report.rpx");
			File.WriteAllText(Path.Combine(folder, "Broken.rpx"), "not a layout");
			foreach (string report in new string[] { "Long Part Report", "Broken" })
			{
				foreach (string handler in new string[] { "PreviewButton_Click", "PrintButton_Click", "ExportButton_Click" })
				{
					Action<Form> ok = Dialogs.Click("OK");
					Click(report, false, handler, handler == "ExportButton_Click" ? new[] { Dialogs.ChooseFile(Path.Combine(folder, "failed.html"), 1), ok } : new[] { ok });
					// Every failure must end with the error dialog as the last one seen and with
					// the cursor back to the default.
					StringAssert.StartsWith("Report Error: Error creating report", seen[seen.Count - 1], report + " " + handler);
					Assert.AreEqual(Cursors.Default, Cursor.Current, handler);
				}
			}
			// No failed preview may leave a viewer open.
			Assert.IsNull(Previewed());
		}

		[Test]
		public void PrintSendsThePartsToThePrinter()
		{
			// The old output is deleted first so that the text read back comes from this print.
			File.Delete(Path.Combine(Path.GetTempPath(), "Printer.txt"));
			Click("Short Part Report", false, "PrintButton_Click");
			StringAssert.Contains("PIN-4", Printed());
			StringAssert.DoesNotContain("Evaluation", Printed());
		}

		[Test]
		public void DemoStampsEveryPagePrintedExportedOrPreviewed()
		{
			string file = Path.Combine(folder, "demo.txt");
			Click("Long Part Report", true, "PrintButton_Click");
			string printed = Printed();
			Click("Long Part Report", true, "ExportButton_Click", Dialogs.ChooseFile(file, 4), Dialogs.Click("OK"));
			Click("Long Part Report", true, "PreviewButton_Click");
			foreach (string pages in new string[] { printed, File.ReadAllText(file), Previewed() })
			{
				// Four long part blocks take two pages.
				string[] split = pages.Split('\f');
				// Two pages give one form-feed separator, and every page must carry the demo
				// stamp.
				Assert.AreEqual(2, split.Length);
				foreach (string page in split)
				{
					StringAssert.Contains("Evaluation Copy of IMS", page);
				}
			}
		}

		[Test]
		public void ReportClassesLoadTheirLayoutsAndRunOnTheParts()
		{
			foreach (ActiveReport report in new ActiveReport[] { new CustomerReport(), new SupplierReport(), new ShortPartReport(), new LongPartReport() })
			{
				// Every declared instance field must be non-null after construction, which shows
				// the class loaded its layout.
				foreach (FieldInfo field in report.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Assert.IsNotNull(field.GetValue(report), report.GetType().Name + "." + field.Name);
				}
				((OleDBDataSource) report.DataSource).ConnectionString = db;
				report.Run();
				StringAssert.Contains("PIN-4", Text(report.Document), report.GetType().Name);
			}
		}
	}
}
