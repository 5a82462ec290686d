/*
 * Builds a report whose layout comes from an embedded layout resource. The constructor calls
 * InitializeReport, which loads the layout and then takes typed references out of it: the OleDb
 * data source, three sections found by name, and the header and detail controls found by position.
 */
namespace IMS
{
	using System.Data.OleDb;
	using System.Windows.Forms;
    using DataDynamics.ActiveReports;
	using DataDynamics.ActiveReports.Document;
    using DataDynamics.ActiveReports.DataSources;

	/// <summary>
	/// Report of short parts.
	/// </summary>
	public class ShortPartReport : DataDynamics.ActiveReports.ActiveReport
	{
        /// <summary>
        /// Public, so code holding the report can reach the data source that the loaded layout
        /// defines.
        /// </summary>
        public DataDynamics.ActiveReports.DataSources.OleDBDataSource ds = null;

        private DataDynamics.ActiveReports.PageHeader PageHeader = null;
        private DataDynamics.ActiveReports.Label TitleLabel = null;
        private DataDynamics.ActiveReports.Detail Detail = null;
        private DataDynamics.ActiveReports.TextBox IDCodeTextBox = null;
        private DataDynamics.ActiveReports.TextBox AltPartNumberTextBox = null;
        private DataDynamics.ActiveReports.TextBox PartNameTextBox = null;
        private DataDynamics.ActiveReports.Label IDCodeLabel = null;
        private DataDynamics.ActiveReports.Label AltPartNumberLabel = null;
        private DataDynamics.ActiveReports.Label PartNameLabel = null;
        private DataDynamics.ActiveReports.PageFooter PageFooter = null;

		public ShortPartReport()
		{
			InitializeReport();
		}

		public void InitializeReport()
		{
            // Loads the layout stored as a resource named "IMS.Short Part Report.rpx" in this
            // type's assembly; every step below reads from it.
            LoadLayout(this.GetType(), "IMS.Short Part Report.rpx");
            ds = (OleDBDataSource)DataSource;
            PageHeader = (DataDynamics.ActiveReports.PageHeader)Sections["PageHeader"];
            Detail = (DataDynamics.ActiveReports.Detail)Sections["Detail"];
            PageFooter = (DataDynamics.ActiveReports.PageFooter)Sections["PageFooter"];

            // Controls are taken by index, so the control order in the layout must match these
            // casts, or a cast throws.
            TitleLabel = (DataDynamics.ActiveReports.Label)PageHeader.Controls[0];

            // The detail section must hold three text boxes and then three labels, in this order.
            IDCodeTextBox = (DataDynamics.ActiveReports.TextBox)Detail.Controls[0];
            AltPartNumberTextBox = (DataDynamics.ActiveReports.TextBox)Detail.Controls[1];
            PartNameTextBox = (DataDynamics.ActiveReports.TextBox)Detail.Controls[2];
            IDCodeLabel = (DataDynamics.ActiveReports.Label)Detail.Controls[3];
            AltPartNumberLabel = (DataDynamics.ActiveReports.Label)Detail.Controls[4];
            PartNameLabel = (DataDynamics.ActiveReports.Label)Detail.Controls[5];
		}
	}
}
