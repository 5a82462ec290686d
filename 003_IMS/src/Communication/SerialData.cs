/*
 * Holds a serial connection, indicator type and ID code as one object; Dispose only clears the
 * connection reference and does not close it.
 */
namespace IMS.Communication
{
	public class SerialData : System.IDisposable
	{
		internal Sax.Communications.SerialConnection connection;
		internal string indicatorType;
		internal string idCode;

		public SerialData(Sax.Communications.SerialConnection connection, string indicatorType, string idCode)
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
