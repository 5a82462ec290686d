using System;
using System.IO;
using System.Text;
using Engines;

namespace IMSDBConvert
{
	/// <summary>
	/// Engine to convert a CSV file into a comma delimited file to be imported
	/// into the IMS database.
	/// </summary>
	/// <remarks>
	/// <p>This engine parses a CSV file and extracts the columns required to produce a new
	/// CSV file containing the columns required for IMS data.</p>
	/// </remarks>
	public class IMSConvertEngine : ConsoleEngineBase
	{
		/// <summary>
		/// The output always has exactly this many fields, which is 21 commas per written line.
		/// </summary>
		private const int IMS_DB_COLUMN_COUNT=22;

		// set up the column lengths to know if truncation is necessary
		private static int[] COLUMN_MAX_LENGTH = new int[] {	33,33,65,33,33,
															DATE_FIELD,DATE_FIELD,LONG_FIELD,LONG_FIELD,LONG_FIELD,
															33,DOUBLE_FIELD,DOUBLE_FIELD,LONG_FIELD,CURRENCY_FIELD,
															65,65,65,65,65,
															65,65};
		/// <summary>
		/// These codes only need to be zero or less for TruncateToLength to skip them.
		/// </summary>
		private const int DATE_FIELD=-1;
		private const int LONG_FIELD=-2;
		private const int DOUBLE_FIELD=-3;
		private const int CURRENCY_FIELD=-4;

		private string m_inputFilename;
		private string m_outputFilename;
		private string[] m_mapColumns;

		/// <summary>
		/// Zero-based count of lines to skip; /STARTLINE:n stores n-1, so /STARTLINE:2 skips one
		/// header line.
		/// </summary>
		private int m_startLine=0;

		/// <summary>
		/// ctor constructor
		/// </summary>
		public IMSConvertEngine()
		{
			// do not read from the log file
			ReadInput = false;
		}

		/// <summary>
		/// provides the help message for the engine usage.
		/// </summary>
		/// <returns></returns>
		protected override string Usage()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("\r\nThe command syntax is as follows:\r\n\r\n\r\n");
			builder.Append("IMSDBConvert \"Input Filename\" /MAP:[column map] /OUT:\"Output Filename\" {/STARTLINE:[n]}\r\n");

			builder.Append("\r\nInput Filename\r\n");
			builder.Append("The path and name for the input file.\r\n");

			builder.Append("\r\n/MAP:[column map]\r\n");
			builder.Append("Enter the source column numbers as they map to the IMS database columns \r\nseperated by commas. If a column does not map, enter a comma to skip to \r\nthe next.\r\n\r\n");

			builder.Append("The IMS data columns are in the following order: \r\n");
			builder.Append("1  - ID Code\r\n");
			builder.Append("2  - Alternate Part Number\r\n");
			builder.Append("3  - Alternate Part Number 2\r\n");
			builder.Append("4  - Part Name\r\n");
			builder.Append("5  - Lot Number\r\n");
			builder.Append("6  - Date Entered\r\n");
			builder.Append("7  - Date Last Accessed\r\n");
			builder.Append("8  - Threshold\r\n");
			builder.Append("9  - Lead Time\r\n");
			builder.Append("10 - Inventory\r\n");
			builder.Append("11 - Location\r\n");
			builder.Append("12 - Unit Weight per 1000 Pieces\r\n");
			builder.Append("13 - Tare Weight\r\n");
			builder.Append("14 - Standard Batch/Pack Quantity\r\n");
			builder.Append("15 - Cost\r\n");
			builder.Append("16 - Customer\r\n");
			builder.Append("17 - Supplier\r\n");
			builder.Append("18 - User Field #1\r\n");
			builder.Append("19 - User Field #2\r\n");
			builder.Append("20 - User Field #3\r\n");
			builder.Append("21 - User Field #4\r\n");
			builder.Append("22 - User Field #5\r\n");

			builder.Append("\r\nExample of a column map:\r\n");
			builder.Append("\r\n/MAP:2,4,,6\r\n\r\n");
			builder.Append("This maps IMS data column one to user data column two. IMS column two maps to \r\nuser column four. IMS column three is skipped. IMS column four is mapped\r\nto user column six. All remaining IMS columns are set to default values.\r\n");

			builder.Append("\r\n/OUT:\"Output Filename\"\r\n");
			builder.Append("The destination path and name for the output file.\r\n");

			builder.Append("\r\n/STARTLINE:[n]\r\n");
			builder.Append("OPTIONAL: Indicates the first line that contains valid data in the input file.\r\n");

			return builder.ToString();
		}

		/// <summary>
		/// validates the arguments for the engine.
		/// </summary>
		/// <returns>true if the arguments are valid, otherwise false.</returns>
		protected override bool ValidateArguments()
		{
			if (Arguments.Length >= 3)
			{
				// check for the existence of the input file
				if (File.Exists(Arguments[0]))
				{
					m_inputFilename = Arguments[0];

					// get the first argument
					string argMap = Arguments[1].ToUpper();

					if (argMap.StartsWith("/MAP:"))
					{
						// Five is the length of "/MAP:".
						string workMap = argMap.Substring(5);

						if (workMap.Trim().Length > 0)
						{
							// Empty entries between commas are kept, since an empty entry marks an
							// output column with no source.
							string[] mapArray = workMap.Split(',');

							if (mapArray.Length > 0)
							{
								m_mapColumns = mapArray;

								// parse the output file argument
								string argOutput = Arguments[2].ToUpper();
							
								if (argOutput.StartsWith("/OUT:"))
								{
									// The filename is taken from the original argument, not the
									// upper-cased copy, so its case is kept.
									string workOutput = Arguments[2].Substring(5);

									if (workOutput.Trim().Length > 0)
									{
										if (File.Exists(workOutput))
										{
											Error.WriteLine("The output file exists. It will be overwritten during the conversion process.\r\n");
										}

										m_outputFilename = workOutput;

										// With exactly three arguments no start line is read and
										// m_startLine stays 0, so no lines are skipped.
										if (this.Arguments.Length >= 4)
										{
											// possible first line
											if (this.Arguments[3].ToUpper().StartsWith("/STARTLINE:"))
											{
												try
												{
													// Eleven is the length of "/STARTLINE:"; a
													// non-number lands in the catch below.
													int startval = int.Parse(this.Arguments[3].Substring(11));

													// The start line is limited to 1 through 5.
													if ((startval < 1) || (startval > 5))
													{
														Error.WriteLine("Please specify a starting line value between one (1) and five (5).\r\n");
														return false;
													}

													m_startLine = startval-1;

													return true;
												}
												catch
												{
													Error.WriteLine("Please specify a value between one (1) and five (5).\r\n");
													return false;
												}
											}
										}
										else
										{
											return true;
										}

									}
									else
									{
										Error.WriteLine("Please specify an output filename.\r\n");
									}
								}
								else
								{
									Error.WriteLine("Please specify an output filename.\r\n");
								}
							}
							else
							{
								Error.WriteLine("The column map is improperly formatted. It must be a comma delimited \r\nlist of integers.\r\n");
							}
						}
						else
						{
							Error.WriteLine("The column map is improperly formatted. It must be a comma delimited \r\nlist of integers.\r\n");
						}
					}
					else
					{
						Error.WriteLine("Please specify a column map.\r\n");
					}
				}
				else
				{
					Error.WriteLine("The input file does not exist.\r\n");
				}
			}

			return false;
		}

		/// <summary>
		/// converts the input file into the output file.
		/// </summary>
		protected override void PreProcess()
		{
			try
			{
				// open the existing file
				using (StreamReader incoming = new StreamReader(this.m_inputFilename))
				{
					try
					{
						// open the output file
						using (StreamWriter outgoing = new StreamWriter(this.m_outputFilename,false))
						{
							try
							{
								// If the file has fewer lines than asked to skip, ReadLine returns
								// null and the loop below reads nothing.
								int skip;

								// skip past the header lines, if asked to.
								for (skip=0; skip < this.m_startLine; skip++)
								{
									incoming.ReadLine();
								}

								// loop until the file is consumed
								string incomingLine;
								while ((incomingLine = incoming.ReadLine()) != null)
								{
									string convertedLine = processLine(incomingLine);

									// Blank input lines convert to an empty string and are left
									// out of the output.
									if (convertedLine.Length > 0)
									{
										outgoing.WriteLine(convertedLine);
									}

								}
							}
							catch (Exception exc)
							{
								Error.WriteLine("An error was encountered while converting the file: " + exc.Message);
							}
						}
					}
					catch (Exception exc)
					{
						Error.WriteLine("An error was encountered while opening the output file: " + exc.Message);
					}
				}
			}
			catch (Exception exc)
			{
				Error.WriteLine("An error was encountered while opening the input file: " + exc.Message);
			}

		}

		/// <summary>
		/// process a line and return a string with the IMS columns mapped.
		/// </summary>
		/// <param name="line"></param>
		/// <returns></returns>
		private string processLine(string line)
		{
			StringBuilder convertedLine = new StringBuilder();

			// has to be a valid line to convert
			if (line.Trim().Length > 0)
			{
				// split the line into an array
				string[] workString = CSVSupport.CSVSplit(line,',',true);

				if (workString.Length > 0)
				{
					// loop until IMS is filled
					for (int imsColumn=0; imsColumn < IMS_DB_COLUMN_COUNT; imsColumn++)
					{
						// check that the map contains an entry for the specified field
						if (imsColumn < m_mapColumns.Length)
						{
							// could be a valid location or blank - skip
							if (m_mapColumns[imsColumn].Trim().Length > 0) 
							{
								try
								{

									// Map numbers are one-based, so map entry 2 reads source field
									// index 1; a non-number or out-of-range entry throws and the
									// column is written empty.
									int mapIndex = int.Parse(m_mapColumns[imsColumn])-1;

									convertedLine.Append(TruncateToLength(imsColumn,workString[mapIndex].Trim()));
									// A comma follows every column except the last, so each line
									// has 22 fields.
									AppendDelimiter(imsColumn,convertedLine);
								}
								catch
								{
									// not a valid value, skip it
									AppendDelimiter(imsColumn,convertedLine);
								}
							}
							else
							{
								// blank - skip it
								AppendDelimiter(imsColumn,convertedLine);
							}
						}
						else
						{
							AppendDelimiter(imsColumn,convertedLine);
						}
					}

					return convertedLine.ToString();
				}
			}

			return "";
		}

		/// <summary>
		/// appends a comma to the output line if not at the end and does not append for the last element.
		/// </summary>
		/// <param name="currentPosition"></param>
		/// <param name="outgoing"></param>
		private void AppendDelimiter(int currentPosition, StringBuilder outgoing)
		{
			// Only the last column, index 21, gets no comma.
			if (currentPosition < (IMS_DB_COLUMN_COUNT-1))
			{
				outgoing.Append(",");
			}
		}

		/// <summary>
		/// given a data string and a desired column number, 
		/// returns a truncated string if neccessary.
		/// </summary>
		/// <param name="columnNumber"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		private string TruncateToLength(int columnNumber, string data)
		{
			// zero or less indicates no length checks are necessary
			if (COLUMN_MAX_LENGTH[columnNumber] > 0)
			{
				if (data.Length > COLUMN_MAX_LENGTH[columnNumber])
				{
					return data.Substring(0,COLUMN_MAX_LENGTH[columnNumber]);
				}
			}
			
			// return the data, unchanged
			return data;
		}

		/// <summary>
		/// returns the usage text.
		/// </summary>
		public string Help
		{
			get
			{
				return Usage();
			}
		}
	}
}
