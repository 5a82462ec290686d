// Stands in for the third-party serial/TCP library's CommStopBits: the same three choices.
namespace Sax.Communications
{
	/// <summary>
	/// Stop bits of a serial connection, numbered as System.IO.Ports.StopBits.
	/// </summary>
	public enum CommStopBits
	{
		One = 1,
		Two = 2,
		OnePointFive = 3
	}
}
