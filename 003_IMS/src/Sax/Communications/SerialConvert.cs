using System;
using System.Globalization;
using System.Collections;
using System.IO.Ports;

namespace Sax.Communications
{
	/// <summary>
	///  SerialConvert Class
	/// </summary>
	public sealed class SerialConvert
	{
		private SerialConvert()
		{
		}

		/// <summary>This function converts a string containing a serial connection parity
		/// setting parameter.</summary>
		/// <param name="parity">A string containing the parity settings parameter</param>
		/// <remarks>
		///  This function ignores case sensitivity.
		/// </remarks>
		/// <returns>
		///  The <see cref="Parity"/> equivalent to the specified string.
		/// </returns>
		/// <exception cref="ArgumentException">
		///  The specificed string is not a valid <see cref="Parity"/> specifier.
		/// </exception>
		public static Parity StringToParity(string parity)
		{
			// Built lazily without a lock; two first callers may each build a table, with the same
			// contents.
			if (hashTable == null)
			{
				// Short and long names map to paired numbers, so each pair of cases below gives
				// one Parity.
				Hashtable values = new Hashtable(22, 0.5F);
				values.Add("N", 0);
				values.Add("NONE", 1);
				values.Add("E", 2);
				values.Add("EVEN", 3);
				values.Add("O", 4);
				values.Add("ODD", 5);
				values.Add("M", 6);
				values.Add("MARK", 7);
				values.Add("S", 8);
				values.Add("SPACE", 9);

				hashTable = values;
			}

			// An unknown name looks up as null, matches no case and throws; a null argument throws
			// on ToUpper.
			switch (hashTable[parity.ToUpper(CultureInfo.CurrentCulture)])
			{
				case 0 :
				case 1 :
					return Parity.None;

				case 2 :
				case 3 :
					return Parity.Even;

				case 4 :
				case 5 :
					return Parity.Odd;

				case 6 :
				case 7 :
					return Parity.Mark;

				case 8 :
				case 9 :
					return Parity.Space;
			}

			throw new ArgumentException("Invalid Parity");
		}

		/// <summary>This function converts a string containing a serial connection stop
		/// bits setting parameter.</summary>
		/// <param name="stopBits">A string containing the stop bits settings parameter</param>
		/// <remarks>
		///  This function ignores case sensitivity.
		/// </remarks>
		/// <returns>
		///  The <see cref="CommStopBits"/> equivalent to the specified string.
		/// </returns>
		/// <exception cref="ArgumentException">
		///  The specificed string is not a valid <see cref="CommStopBits"/> specifier.
		/// </exception>
		public static CommStopBits StringToCommStopBits(string stopBits)
		{
			// Both the numeric form and the spelled name are accepted, e.g. "1.5" or
			// "onepointfive".
			switch (stopBits.ToUpper(CultureInfo.InvariantCulture))
			{
				case "1" :
				case "ONE" :
					return CommStopBits.One;

				case "1.5" :
				case "ONEPOINTFIVE" :
					return CommStopBits.OnePointFive;

				case "2" :
				case "TWO" :
					return CommStopBits.Two;
			}

			throw new ArgumentException("Invalid Stop Bits");
		}

		/// <summary>This function converts a <see cref="CommStopBits"/> object to a string containing a serial connection stop
		/// bits numeric setting parameter.</summary>
		/// <param name="stopBits">A <see cref="CommStopBits"/> object</param>
		/// <exception cref="ArgumentException">
		///  If the specified <see cref="CommStopBits"/> object isn't one of the possibilities, an exception is thrown.
		/// </exception>
		public static string CommStopBitsToNumericString(CommStopBits stopBits)
		{
			switch (stopBits)
			{
				case CommStopBits.One :
					return "1";
				case CommStopBits.OnePointFive :
					return "1.5";
				case CommStopBits.Two :
					return "2";
			}

			throw new ArgumentException("Invalid Stop Bits");
		}


		/// Data Members
		/// <summary>Hashtable converting string serial connection parity settings to numerical values</summary>
		/// <remarks>Set by <see cref="SerialConvert.StringToParity(String)"/>, used by <see cref="SerialConvert.StringToParity(String)"/>.</remarks>
		private static Hashtable hashTable = null;
	}
}
