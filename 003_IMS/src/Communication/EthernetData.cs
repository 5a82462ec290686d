/*
 * Carries a TCP connection, indicator type and ID code as one pool work item; Dispose only drops
 * the connection reference and does not close it.
 */
namespace IMS.Communication
{
	public class EthernetData : System.IDisposable
	{
		internal Sax.Communications.TcpClientConnection connection;
		internal string indicatorType;
		internal string idCode;

		public EthernetData(Sax.Communications.TcpClientConnection connection, string indicatorType, string idCode)
		{
			this.connection = connection;
			this.indicatorType = indicatorType;
			this.idCode = idCode;
		}

		public void Dispose()
		{
			this.connection = null;
		}
	}
}
