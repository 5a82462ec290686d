/*
 * Builds a report whose layout, sections and controls come from an embedded layout resource rather
 * than from code. The constructor loads that layout. It then picks up the data source, the three
 * sections and their controls by name and by position. Callers can reach the OLE DB data source
 * through the public field before running the report.
 */
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.DataSources;

namespace IMS
{
	/// <summary>
	/// Report listing parts with their customers.
	/// </summary>
	public class CustomerReport : DataDynamics.ActiveReports.ActiveReport
	{
		public DataDynamics.ActiveReports.DataSources.OleDBDataSource ds = null;
		private DataDynamics.ActiveReports.PageHeader PageHeader = null;
		private DataDynamics.ActiveReports.Label TitleLabel = null;
		private DataDynamics.ActiveReports.Detail Detail = null;
		private DataDynamics.ActiveReports.TextBox TextBox1 = null;
		private DataDynamics.ActiveReports.TextBox TextBox2 = null;
		private DataDynamics.ActiveReports.Label IDCodeLabel = null;
		private DataDynamics.ActiveReports.Label CustomerLabel = null;
		private DataDynamics.ActiveReports.PageFooter PageFooter = null;

		public CustomerReport()
		{
			InitializeReport();
		}

		public void InitializeReport()
		{
			// The layout is looked up as an embedded resource beside this type, and the sections
			// and controls cast below exist only after this call.
			this.LoadLayout(this.GetType(), "IMS.Customer Report.rpx");

			// The cast throws InvalidCastException if the layout's data source is not an OLE DB
			// source.
			ds = (DataDynamics.ActiveReports.DataSources.OleDBDataSource) this.DataSource;

			PageHeader = (DataDynamics.ActiveReports.PageHeader) this.Sections["PageHeader"];
			Detail = (DataDynamics.ActiveReports.Detail) this.Sections["Detail"];
			PageFooter = (DataDynamics.ActiveReports.PageFooter) this.Sections["PageFooter"];

			TitleLabel = (DataDynamics.ActiveReports.Label) PageHeader.Controls[0];
			// Controls are taken by position, so the order of controls in the layout's Detail
			// section must match what these casts expect.
			TextBox1 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[0];
			TextBox2 = (DataDynamics.ActiveReports.TextBox) Detail.Controls[1];
			IDCodeLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[2];
			CustomerLabel = (DataDynamics.ActiveReports.Label) Detail.Controls[3];

		}
	}
}
