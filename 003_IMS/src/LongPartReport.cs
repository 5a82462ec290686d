/*
 * Builds a printable parts report whose layout comes from a stored .rpx definition rather than
 * from code. The constructor runs InitializeReport, which loads that layout, then fetches the page
 * header, detail and page footer sections by name and the controls inside them by position,
 * storing each in a typed field. Every binding is a cast on a fixed name or index, so the field
 * list, the index order and the layout file must stay in step: adding, removing or reordering a
 * control in the layout shifts every later index.
 */
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
namespace IMS
{
	/// <summary>
	/// Derives from ActiveReport, so the Sections and DataSource members and the report engine come
	/// from the base class; this class only wires fields to the loaded layout.
	/// </summary>
	public class LongPartReport : DataDynamics.ActiveReports.ActiveReport
	{
		/// <summary>
		/// Set from the layout's DataSource during InitializeReport; it is the only public field,
		/// so code holding the report can reach the data source the layout defines.
		/// </summary>
		public DataDynamics.ActiveReports.DataSources.OleDBDataSource ds;
		/// <summary>
		/// Section and control fields stay null until InitializeReport has run; the constructor
		/// calls it, so they are set on any instance built with new unless a lookup or cast throws.
		/// </summary>
		private DataDynamics.ActiveReports.PageHeader PageHeader;
		private DataDynamics.ActiveReports.Label TitleLabel;
		private DataDynamics.ActiveReports.Detail Detail;
		private DataDynamics.ActiveReports.TextBox IDCodeTextBox;
		private DataDynamics.ActiveReports.Label IDCodeLabel;
		private DataDynamics.ActiveReports.Label AltPartNumberLabel;
		private DataDynamics.ActiveReports.TextBox AltPartNumberTextBox;
		private DataDynamics.ActiveReports.Label AltPartNumber2Label;
		private DataDynamics.ActiveReports.TextBox TextBox1;
		private DataDynamics.ActiveReports.Label PartNameLabel;
		private DataDynamics.ActiveReports.TextBox TextBox2;
		private DataDynamics.ActiveReports.Label LotNumberLabel;
		private DataDynamics.ActiveReports.TextBox TextBox3;
		private DataDynamics.ActiveReports.Label InventoryLabel;
		private DataDynamics.ActiveReports.TextBox TextBox4;
		private DataDynamics.ActiveReports.Label LocationLabel;
		private DataDynamics.ActiveReports.TextBox TextBox5;
		private DataDynamics.ActiveReports.Label ThresholdLabel;
		private DataDynamics.ActiveReports.TextBox TextBox6;
		private DataDynamics.ActiveReports.Label LeadTimeLabel;
		private DataDynamics.ActiveReports.TextBox TextBox7;
		private DataDynamics.ActiveReports.Label StdBatchPackQtyLabel;
		private DataDynamics.ActiveReports.TextBox TextBox8;
		private DataDynamics.ActiveReports.Label Label1;
		private DataDynamics.ActiveReports.TextBox TextBox9;
		private DataDynamics.ActiveReports.Label CustomerLabel;
		private DataDynamics.ActiveReports.TextBox TextBox10;
		private DataDynamics.ActiveReports.Label SupplierLabel;
		private DataDynamics.ActiveReports.TextBox TextBox11;
		private DataDynamics.ActiveReports.Label DateEnteredLabel;
		private DataDynamics.ActiveReports.TextBox TextBox12;
		private DataDynamics.ActiveReports.Label LastDateAccessedLabel;
		private DataDynamics.ActiveReports.TextBox TextBox13;
		private DataDynamics.ActiveReports.Label UnitWeightPer1000Label;
		private DataDynamics.ActiveReports.TextBox TextBox14;
		private DataDynamics.ActiveReports.Label TareWeightLabel;
		private DataDynamics.ActiveReports.TextBox TextBox15;
		private DataDynamics.ActiveReports.TextBox TextBox16;
		private DataDynamics.ActiveReports.TextBox TextBox17;
		private DataDynamics.ActiveReports.TextBox TextBox18;
		private DataDynamics.ActiveReports.TextBox TextBox19;
		private DataDynamics.ActiveReports.TextBox TextBox20;
		private DataDynamics.ActiveReports.TextBox TextBox21;
		private DataDynamics.ActiveReports.TextBox TextBox22;
		private DataDynamics.ActiveReports.TextBox TextBox23;
		private DataDynamics.ActiveReports.TextBox TextBox24;
		private DataDynamics.ActiveReports.TextBox TextBox25;
		/// <summary>
		/// Looked up by section name like the header and detail, though no control inside it is
		/// bound to a field.
		/// </summary>
		private DataDynamics.ActiveReports.PageFooter PageFooter;

		public LongPartReport()
		{
			// All setup lives here, so the fields are populated as soon as construction returns.
			InitializeReport();
		}
		#region ActiveReports Designer generated code

		/// <summary>
		/// Public, so calling it again repeats the load and reassigns every field to the newly
		/// loaded sections and controls.
		/// </summary>
		public void InitializeReport()
		{
			// Must come first: every section and control lookup below reads what this call loads.
			// The resource name, including its space, must match the stored layout, and GetType()
			// passes this report's type as the place the name is resolved against.
			this.LoadLayout(this.GetType(), "IMS.Long Part Report.rpx");
			// A direct cast: if the layout set no data source, ds becomes null; if it set a
			// different kind of source, this line throws InvalidCastException and none of the
			// later binding happens.
			this.ds = (DataDynamics.ActiveReports.DataSources.OleDBDataSource) this.DataSource;
			// Sections are found by name, so these strings must match the section names in the
			// layout, and a section of another type makes the cast throw.
			this.PageHeader = (DataDynamics.ActiveReports.PageHeader) this.Sections["PageHeader"];
			this.Detail = (DataDynamics.ActiveReports.Detail) this.Sections["Detail"];
			this.PageFooter = (DataDynamics.ActiveReports.PageFooter) this.Sections["PageFooter"];
			// Only the header's first control is bound.
			this.TitleLabel = (DataDynamics.ActiveReports.Label) PageHeader.Controls[0];
			// Detail controls are bound by position, so a label and text box swapped in the layout
			// make a cast throw, while two swapped text boxes bind silently to the wrong fields.
			this.IDCodeTextBox = (DataDynamics.ActiveReports.TextBox) Detail.Controls[0];
			this.IDCodeLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[1];
			this.AltPartNumberLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[2];
			this.AltPartNumberTextBox = (DataDynamics.ActiveReports.TextBox) Detail.Controls[3];
			// From index 4 to 33, labels sit at even indices and text boxes at the following odd
			// ones, so a text box's number is (index − 3) / 2; for example Controls[21] gives (21
			// − 3) / 2 = 9, TextBox9, just after Label1 at 20.
			this.AltPartNumber2Label = (DataDynamics.ActiveReports.Label) Detail.Controls[4];
			this.TextBox1 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[5];
			this.PartNameLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[6];
			this.TextBox2 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[7];
			this.LotNumberLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[8];
			this.TextBox3 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[9];
			this.InventoryLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[10];
			this.TextBox4 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[11];
			this.LocationLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[12];
			this.TextBox5 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[13];
			this.ThresholdLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[14];
			this.TextBox6 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[15];
			this.LeadTimeLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[16];
			this.TextBox7 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[17];
			this.StdBatchPackQtyLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[18];
			this.TextBox8 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[19];
			this.Label1 = (DataDynamics.ActiveReports.Label) Detail.Controls[20];
			this.TextBox9 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[21];
			this.CustomerLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[22];
			this.TextBox10 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[23];
			this.SupplierLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[24];
			this.TextBox11 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[25];
			this.DateEnteredLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[26];
			this.TextBox12 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[27];
			this.LastDateAccessedLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[28];
			this.TextBox13 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[29];
			this.UnitWeightPer1000Label = (DataDynamics.ActiveReports.Label) Detail.Controls[30];
			this.TextBox14 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[31];
			this.TareWeightLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[32];
			this.TextBox15 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[33];
			// From index 34 to 43 the controls are ten text boxes with no labels between them, so
			// TextBox n sits at index n + 18; TextBox16 is at 34 and TextBox25 at 43.
			this.TextBox16 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[34];
			this.TextBox17 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[35];
			this.TextBox18 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[36];
			this.TextBox19 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[37];
			this.TextBox20 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[38];
			this.TextBox21 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[39];
			this.TextBox22 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[40];
			this.TextBox23 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[41];
			this.TextBox24 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[42];
			// The highest bound index is 43, so the detail section must hold at least 44 controls
			// for this indexing to succeed.
			this.TextBox25 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[43];
		}

		#endregion
	}
}
