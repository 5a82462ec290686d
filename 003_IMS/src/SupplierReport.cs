/*
 * Builds a report whose layout comes from an embedded layout resource. InitializeReport, run by
 * the constructor, loads it and then takes the data source, the sections by name and the controls
 * by position.
 */
namespace IMS
{
	using System.Data.OleDb;
	using System.Windows.Forms;
	using DataDynamics.ActiveReports;
	using DataDynamics.ActiveReports.Document;
    using DataDynamics.ActiveReports.DataSources;

	/// <summary>
	/// Report of suppliers.
	/// </summary>
	public class SupplierReport : DataDynamics.ActiveReports.ActiveReport
	{
        public DataDynamics.ActiveReports.DataSources.OleDBDataSource ds = null;

        private DataDynamics.ActiveReports.PageHeader PageHeader = null;
        private DataDynamics.ActiveReports.Label TitleLabel = null;
        private DataDynamics.ActiveReports.Detail Detail = null;
        private DataDynamics.ActiveReports.TextBox TextBox1 = null;
        private DataDynamics.ActiveReports.TextBox TextBox2 = null;
        private DataDynamics.ActiveReports.Label IDCodeLabel = null;
        private DataDynamics.ActiveReports.Label SupplierLabel = null;
        private DataDynamics.ActiveReports.PageFooter PageFooter = null;

		public SupplierReport()
		{
			InitializeReport();
		}

		public void InitializeReport()
		{
            // Loads "IMS.Supplier Report.rpx" from this type's assembly; the casts below depend on
            // it.
            LoadLayout(this.GetType(), "IMS.Supplier Report.rpx");
            ds = (OleDBDataSource)DataSource;
            PageHeader = (DataDynamics.ActiveReports.PageHeader)Sections["PageHeader"];
            Detail = (DataDynamics.ActiveReports.Detail)Sections["Detail"];
            PageFooter = (DataDynamics.ActiveReports.PageFooter)Sections["PageFooter"];

            TitleLabel = (DataDynamics.ActiveReports.Label)PageHeader.Controls[0];

            // The detail section must hold two text boxes and then two labels, in this order, or a
            // cast throws.
            TextBox1 = (DataDynamics.ActiveReports.TextBox)Detail.Controls[0];
            TextBox2 = (DataDynamics.ActiveReports.TextBox)Detail.Controls[1];
            IDCodeLabel = (DataDynamics.ActiveReports.Label)Detail.Controls[2];
            SupplierLabel = (DataDynamics.ActiveReports.Label)Detail.Controls[3];
		}
	}
}
