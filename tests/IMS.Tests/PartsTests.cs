/*
 * Drives PartForm through its private click handlers on a new template database for each test:
 * new, search, edit, cancel, delete and the demo limit. Each test then reads PartTable back
 * through Part to see what was stored. Search answers any results dialog that a search with
 * several matches opens. Each test disposes its own form so the form's connection closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using static IMS.Tests.StartTests;
using static IMS.Tests.PrivateMembers;

namespace IMS.Tests
{
	[TestFixture, Apartment(ApartmentState.STA)]
	public class PartsTests
	{
		private string db;

		[SetUp]
		public void CreateDatabase()
		{
			db = TestDatabase.Create();
		}

		/// <summary>
		/// Control fields follow the pattern name plus "TextBox", so Box(form, "IDCode") reads the
		/// IDCodeTextBox field.
		/// </summary>
		private static TextBox Box(PartForm form, string name)
		{
			return (TextBox)Get(form, name + "TextBox");
		}

		private object Part(string column, string idCode)
		{
			// column may be any SQL expression, as the '||' joins below show; the result is the
			// first column of the first row, or null when no part has that IDCode.
			return TestDatabase.Scalar(db, "SELECT " + column + " FROM PartTable WHERE IDCode = '" + idCode + "'");
		}

		/// <summary>Searches; one match closes the results at once, several are answered.</summary>
		private static void Search(PartForm form, string text, Action<Form> answer = null)
		{
			Box(form, "Part").Text = text;
			// An empty delegate is passed when no answer is given, so Dialogs always receives a
			// handler.
			using (new Dialogs(answer ?? delegate { }))
			{
				Click(form, "SearchButton_Click");
			}
		}

		[Test]
		public void NewPartIsSavedWithItsPictureAndShowsItsTotalValue()
		{
			string bmp = Path.Combine(NewFolder(), "part.bmp");
			// An 8 by 6 bitmap lets the stored picture be recognised by its size once it is read
			// back from the Picture column.
			new Bitmap(8, 6).Save(bmp, ImageFormat.Bmp);
			PartForm form = new PartForm(db, false);
			// The button toggles: New starts an entry and Save stores it, after which it reads
			// "&New" again, as checked at the end.
			Click(form, "NewSaveButton_Click");
			Box(form, "IDCode").Text = "B7";
			Box(form, "PartName").Text = "Bracket";
			Box(form, "Inventory").Text = "4";
			Box(form, "Cost").Text = "2.5";
			using (new Dialogs(Dialogs.ChooseFile(bmp, 0)))
			{
				Click(form, "DropSelectPictureButton_Click");
			}
			Click(form, "NewSaveButton_Click");
			Assert.AreEqual("B7|Bracket|4|2.5", Part("IDCode || '|' || PartName || '|' || Inventory || '|' || Cost", "B7"));
			Assert.AreEqual(DateTime.Today, Part("DateEntered", "B7"));
			using (Image saved = Image.FromStream(new MemoryStream((byte[])Part("Picture", "B7"))))
			{
				Assert.AreEqual(new Size(8, 6), saved.Size);
			}
			// Total value is inventory times cost, 4 × 2.5 = 10, in the current culture's currency
			// format.
			Assert.AreEqual(10d.ToString("C"), Box(form, "TotalValue").Text);
			Assert.AreEqual("&New", ((Button)Get(form, "NewSaveButton")).Text);
			form.Dispose();
		}

		[Test]
		public void UnderACommaDecimalCultureTheShownCostWeightsAndNewDatesSaveUnchanged()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
			// de-DE writes decimals with a comma, so the saved values show whether the form's
			// display and parsing agree on the culture.
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
			try
			{
				TestDatabase.AddPart(db, "C1", 2);
				TestDatabase.Execute(db, "UPDATE PartTable SET Cost = -1234.5 WHERE IDCode = 'C1'");
				PartForm form = new PartForm(db, false);
				Search(form, "C1");
				Click(form, "EditCancelButton_Click");
				// Edit then Save with no changes must store the values exactly as loaded: the cost
				// set above and AddPart's weights 1.5 and 0.25.
				Click(form, "NewSaveButton_Click");
				Assert.AreEqual("-1234.5|1.5|0.25", Part("Cost || '|' || UnitWeightPer1000 || '|' || TareWeight", "C1"));
				// A new part entered on the 31st of January shows the culture's short date.
				Click(form, "NewSaveButton_Click");
				Box(form, "IDCode").Text = "C2";
				Box(form, "DateEntered").Text = new DateTime(2026, 1, 31).ToShortDateString();
				Click(form, "NewSaveButton_Click");
				Assert.AreEqual(new DateTime(2026, 1, 31), Part("DateEntered", "C2"));
				form.Dispose();
			}
			finally
			{
				// Restored in finally so that a failed assertion does not leave later tests
				// running under de-DE.
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = uiCulture;
			}
		}

		[Test]
		public void ClosingTheFormClosesItsConnection()
		{
			PartForm form = new PartForm(db, false);
			IDbConnection connection = (IDbConnection)Get(form, "dbConnection");
			form.Dispose();
			Assert.AreEqual(ConnectionState.Closed, connection.State);
		}

		[Test]
		public void SaveRefusesAnEmptyOrADuplicateIDCode()
		{
			TestDatabase.AddPart(db, "A1", 1);
			PartForm form = new PartForm(db, false);
			ErrorProvider error = (ErrorProvider)Get(form, "IDCodeTextBoxErrorProvider");
			Click(form, "NewSaveButton_Click");
			Click(form, "NewSaveButton_Click");
			Assert.AreEqual("Please enter an ID Code for this part", error.GetError(Box(form, "IDCode")));
			Box(form, "IDCode").Text = "A1";
			Box(form, "PartName").Text = "Other";
			Click(form, "NewSaveButton_Click");
			Assert.AreEqual("This ID Code already exists", error.GetError(Box(form, "IDCode")));
			Assert.AreEqual("&Save", ((Button)Get(form, "NewSaveButton")).Text);
			// Only AddPart's A1 row remains, still named "Part A1", so neither refused save wrote
			// anything.
			Assert.AreEqual("1|Part A1", TestDatabase.Scalar(db, "SELECT COUNT(*) || '|' || MIN(PartName) FROM PartTable"));
			form.Dispose();
		}

		[Test]
		public void SearchEditSaveAndCancel()
		{
			TestDatabase.AddPart(db, "W1", 5);
			TestDatabase.AddPart(db, "W2", 7);
			TestDatabase.AddPart(db, "X9", 9);
			// AddPart sets no Cost, so clearing the weight is enough to give X9 both an empty cost
			// and an empty weight.
			TestDatabase.Execute(db, "UPDATE PartTable SET UnitWeightPer1000 = NULL WHERE IDCode = 'X9'");
			PartForm form = new PartForm(db, false);
			// One match is shown at once; several are listed to choose from. A part imported
			// without a cost or weights shows them empty.
			Search(form, "X9");
			Assert.AreEqual("9|||0.25", Box(form, "Inventory").Text + "|" + Box(form, "TotalValue").Text + "|" + Box(form, "UnitWeightPer1000").Text + "|" + Box(form, "TareWeight").Text);
			Search(form, "Part W", delegate(Form results)
			{
				Assert.AreEqual(2, ((ListView)results.Controls["ResultsListView"]).Items.Count);
				((ListView)results.Controls["ResultsListView"]).Items[1].Selected = true;
				Dialogs.Click("Select")(results);
			});
			Assert.AreEqual("W2", Box(form, "IDCode").Text);
			Click(form, "EditCancelButton_Click");
			Box(form, "Inventory").Text = "12";
			Click(form, "NewSaveButton_Click");
			Assert.AreEqual(12, Part("Inventory", "W2"));
			Click(form, "EditCancelButton_Click");
			Box(form, "Inventory").Text = "99";
			// The second Edit/Cancel click cancels, so the box reloads the stored 12 and the 99 is
			// never saved.
			Click(form, "EditCancelButton_Click");
			Assert.AreEqual("12", Box(form, "Inventory").Text);
			Assert.AreEqual(12, Part("Inventory", "W2"));
			form.Dispose();
		}

		[Test]
		public void DeleteRemovesTheShownPart()
		{
			TestDatabase.AddPart(db, "D1", 1);
			PartForm form = new PartForm(db, false);
			Search(form, "D1");
			using (Dialogs d = new Dialogs(Dialogs.Click("Yes")))
			{
				Click(form, "DeleteButton_Click");
				// Exactly one confirmation is shown, and answering Yes deletes the part and clears
				// the form.
				CollectionAssert.AreEqual(new[] { "Delete Part: Are you sure you want to delete D1?" }, d.Seen);
			}
			Assert.AreEqual(0, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
			Assert.AreEqual("", Box(form, "IDCode").Text);
			form.Dispose();
		}

		[Test]
		public void TheDemoCreatesNoPartPastTen()
		{
			// Nine parts, P1 to P9, leave room for exactly one more under the demo limit of ten.
			for (int part = 1; part < 10; part++)
			{
				TestDatabase.AddPart(db, "P" + part, part);
			}
			PartForm form = new PartForm(db, true);
			Click(form, "NewSaveButton_Click");
			Box(form, "IDCode").Text = "P10";
			Click(form, "NewSaveButton_Click");
			using (Dialogs d = new Dialogs(Dialogs.Click("OK")))
			{
				// With ten parts, New shows the limit message instead of starting an entry, so the
				// button stays "&New" and the count stays 10.
				Click(form, "NewSaveButton_Click");
				CollectionAssert.AreEqual(new[] { "Demo Limit: IMS Demo allows only 10 Parts to be created" }, d.Seen);
			}
			Assert.AreEqual("&New", ((Button)Get(form, "NewSaveButton")).Text);
			Assert.AreEqual(10, TestDatabase.Scalar(db, "SELECT COUNT(*) FROM PartTable"));
			form.Dispose();
		}
	}
}
