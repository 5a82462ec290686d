using Engines;
using System.Collections;

namespace IMSDBConvert
{
	// <summary>
	// provides support for parsing CSV files and other delimited files.
	// </summary>
	// <remarks>
	// <p>This class is designed to split strings that contain delimiters as well as protect the contents of
	// fields that are surrounded in double quotes.</p>
	// </remarks>
	public class CSVSupport
	{
		/// <summary>
		/// private constructor to prevent object instantiation.  static methods only.
		/// </summary>
		private CSVSupport()
		{
		}

		/// <summary>
		/// given a delimited string and the delimiter, splits the string into an array of strings using the delimiter.
		/// </summary>
		/// <param name="line">the incoming delimited string</param>
		/// <param name="delimiter">the single character to split on</param>
		/// <returns>an array of delimited strings</returns>
		public static string[] CSVSplit(string line, char delimiter, bool convertQuotedDelimiters)
		{
			// Fields are collected in order, so the result always holds one more entry than there
			// are unquoted delimiters; an empty line yields one empty field.
			ArrayList rc = new ArrayList();
			string workingString = "";
		
			bool inQuotes = false;

			// loop until all characters are handled appropriately
			for (int i=0; i < line.Length; i++)
			{
				// Quote characters only toggle the quoted state and are never copied, so "a,b" in
				// quotes comes out as a,b without its quotes.
				if ((line[i] == '"') && (!inQuotes)) // in quotes without detectedquote start
				{
					inQuotes = true;
				}
				else if ((line[i] == '"') && (inQuotes != false)) // quote detected inside string
				{
					inQuotes = false;
				}
				else if ((line[i] == delimiter) && (!inQuotes)) // delimiter detected outside of quotes
				{
					rc.Add(workingString);
					workingString = "";
				}
				else if ((line[i] == delimiter) && (inQuotes != false)) // delimiter detected inside quotes
				{
					// Turning quoted delimiters into spaces keeps a field from splitting again
					// when the output is rejoined with commas.
					if (convertQuotedDelimiters) // convert to a space
					{
						workingString += " ";
					}
					else
					{
						workingString += delimiter;
					}
				}
				else
				{
					workingString += line[i];
				}
			}

			// The last field has no trailing delimiter, so it is added here; a line ending in a
			// delimiter gives an empty final field.
			rc.Add(workingString);

			return (string[])rc.ToArray(typeof(string));
		}

		
	}
}
