// Stand-in for the reporting engine's OLE DB data source: it only holds the connection string
// and the query; ActiveReport.Run reads the rows through System.Data.OleDb.
namespace DataDynamics.ActiveReports.DataSources
{
	public class OleDBDataSource
	{
		public string ConnectionString { get; set; }
		public string SQL { get; set; }
	}
}
