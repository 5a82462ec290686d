using System;

namespace IMSDBConvert
{
	/// <summary>
	/// startup class for the IMSDBConvert console application.
	/// </summary>
	class Startup
	{
		/// <summary>
		/// application entry point.
		/// </summary>
		/// <param name="args"></param>
		[STAThread]
		static void Main(string[] args)
		{
			// The engine base class drives argument checks and processing through Main.
			IMSConvertEngine engine = new IMSConvertEngine();

			engine.Main(args);
		}
	}
}
