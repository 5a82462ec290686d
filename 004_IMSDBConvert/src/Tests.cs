using System;
using NUnit.Framework;
using System.IO;

namespace IMSDBConvert
{
	[TestFixture]
	public class Tests
	{
		private const string m_testSourceFilename = "testinput.csv";
		private const string m_testConvertedFilename = "testoutput.csv";

		/// <summary>
		/// gets the input filename.
		/// </summary>
		private string GetInputFilename()
		{
			// Test files live in the user's documents folder, so that folder must be writable.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),m_testSourceFilename);
		}

		/// <summary>
		/// gets the output filename.
		/// </summary>
		/// <returns></returns>
		private string GetOutputFilename()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),m_testConvertedFilename);
		}

		/// <summary>
		/// creates the input file, used during all tests.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			// load the test file
			StreamWriter test = new StreamWriter(GetInputFilename());

			// header
			test.WriteLine("This,represents,the,header,line,in,the,file.,the,end.");

			// With map 2,6,,4,8,,10 this line gives 110001, the part name, an empty column, the
			// part number, "OR" trimmed of its space, an empty column and PP1001(ACT ACT001).
			test.WriteLine("14,110001,14,410-00062-00 REV-01,4,CSM-XX SHEET METAL SWITCH ACTUAT,4,OR ,14,PP1001(ACT ACT001),0,1,6.785,0,0,0,0,0,0");
			// empty line
			test.WriteLine("");
			// with delimiter in the middle of a quoted string
			test.WriteLine("14,110051,14,110-00007-SUP REV-A01,4,\"RED-03 SHEET METAL, STIFFENER BR\",4,ACKET ,14,PN2009(MET MET004),0,1,0.0469,0,0,0,0,0,0");

			// Closing flushes the file before any test reads it through the engine.
			test.Close();
		}

		/// <summary>
		/// removes the test files.
		/// </summary>
		[TestFixtureTearDown]
		public void Dispose()
		{
			try
			{
				File.Delete(GetInputFilename());
			}
			catch
			{
			}

			try
			{
				File.Delete(GetOutputFilename());
			}
			catch
			{
			}
		}

		/// <summary>
		/// test basic object creation.
		/// </summary>
		[Test]
		public void ObjectCreation()
		{
			IMSConvertEngine testEngine = new IMSConvertEngine();

			Assert.IsNotNull(testEngine);
		}

        /// <summary>
		/// ensures that the base class read input property is accurately set.
		/// </summary>
		[Test]
		public void ReadInputSet()
		{
			IMSConvertEngine testEngine = new IMSConvertEngine();

			Assert.IsFalse(testEngine.IsReadingInput);
		}

		/// <summary>
		/// validates that the command line arguments are stored.
		/// </summary>
		[Test]
		public void Args()
		{
            IMSConvertEngine testEngine = new IMSConvertEngine();

			// These arguments fail validation, since "abc" names no file; only storing of
			// Arguments is checked.
			string[] args = { "abc","def","ghi","fff" };

			testEngine.Main(args);

			Assert.AreEqual(args[0],testEngine.Arguments[0]);
			Assert.AreEqual(args[1],testEngine.Arguments[1]);
			Assert.AreEqual(args[2],testEngine.Arguments[2]);
			Assert.AreEqual(args[3],testEngine.Arguments[3]);

		}

		/// <summary>
		/// validates that the conversion process produces the correct number of fields
		/// </summary>
		[Test]
		public void NumberOfConvertedFields()
		{
			Assert.IsTrue(File.Exists(GetInputFilename()));

            IMSConvertEngine testEngine = new IMSConvertEngine();

			// /STARTLINE:2 skips the one header line written by Init.
			string[] args = { GetInputFilename(), "/MAP:2,6,,4,8,,10", "/OUT:" + GetOutputFilename(), "/STARTLINE:2" };

			// convert the test data
			testEngine.Main(args);

			Assert.IsTrue(File.Exists(GetOutputFilename()));

			using (StreamReader converted = new StreamReader(GetOutputFilename()))
			{
				string nextLine = converted.ReadLine();

				// check the number of delimiters for correctness
				Assert.AreEqual(22,nextLine.Split(',').Length);
			}
		}

		/// <summary>
		/// tests the application without a header
		/// </summary>
		[Test]
		public void ConversionWithoutHeader()
		{
			Assert.IsTrue(File.Exists(GetInputFilename()));

			IMSConvertEngine testEngine = new IMSConvertEngine();

			string[] args = { GetInputFilename(), "/MAP:2,6,,4,8,,10", "/OUT:" + GetOutputFilename(), "/STARTLINE:2" };

			// convert the test data
			testEngine.Main(args);

			Assert.IsTrue(File.Exists(GetOutputFilename()));

			using (StreamReader converted = new StreamReader(GetOutputFilename()))
			{
				// Trailing commas pad the line out to 22 columns.
				string packageItem = "110001,CSM-XX SHEET METAL SWITCH ACTUAT,,410-00062-00 REV-01,OR,,PP1001(ACT ACT001),,,,,,,,,,,,,,,";
				// The double space is where the quoted comma was turned into a space.
				string stiffenerItem = "110051,RED-03 SHEET METAL  STIFFENER BR,,110-00007-SUP REV-A01,ACKET,,PN2009(MET MET004),,,,,,,,,,,,,,,";
				string nextLine;

				// first conversion result
				nextLine = converted.ReadLine();

				Assert.IsNotNull(nextLine);
				Assert.AreEqual(packageItem,nextLine);

				// second conversion result
				nextLine = converted.ReadLine();

				Assert.IsNotNull(nextLine);
				Assert.AreEqual(stiffenerItem,nextLine);

				// should be at the end of the file
				nextLine = converted.ReadLine();

				// The empty input line is left out, so only two lines are written.
				Assert.IsNull(nextLine);
			}

		}

		/// <summary>
		/// tests the application with a header line
		/// </summary>
		[Test]
		public void ConversionWithHeader()
		{
			Assert.IsTrue(File.Exists(GetInputFilename()));

			IMSConvertEngine testEngine = new IMSConvertEngine();

			// /STARTLINE:1 skips nothing, so the header line is converted like data.
			string[] args = { GetInputFilename(), "/MAP:2,6,,4,8,,10", "/OUT:" + GetOutputFilename(), "/STARTLINE:1" };

			// convert the test data
			testEngine.Main(args);
	
			Assert.IsTrue(File.Exists(GetOutputFilename()));

			using (StreamReader converted = new StreamReader(GetOutputFilename()))
			{
				// Map 2,6,,4,8,,10 applied to the header line picks its 2nd, 6th, 4th, 8th and 10th
				// words.
				string header = "represents,in,,header,file.,,end.,,,,,,,,,,,,,,,";
				string packageItem = "110001,CSM-XX SHEET METAL SWITCH ACTUAT,,410-00062-00 REV-01,OR,,PP1001(ACT ACT001),,,,,,,,,,,,,,,";
				string stiffenerItem = "110051,RED-03 SHEET METAL  STIFFENER BR,,110-00007-SUP REV-A01,ACKET,,PN2009(MET MET004),,,,,,,,,,,,,,,";
				string nextLine;

				// header result
				nextLine = converted.ReadLine();

				Assert.IsNotNull(nextLine);
				Assert.AreEqual(header,nextLine);

				// first conversion result
				nextLine = converted.ReadLine();

				Assert.IsNotNull(nextLine);
				Assert.AreEqual(packageItem,nextLine);

				// second conversion result
				nextLine = converted.ReadLine();

				Assert.IsNotNull(nextLine);
				Assert.AreEqual(stiffenerItem,nextLine);

				// should be at the end of the file
				nextLine = converted.ReadLine();

				Assert.IsNull(nextLine);
			}

		}

		/// <summary>
		/// tests help processing.
		/// </summary>
		[Test]
		public void HelpPresent()
		{
			IMSConvertEngine testEngine = new IMSConvertEngine();

			Assert.IsNotNull(testEngine.Help);
			Assert.IsTrue(testEngine.Help.Length > 0);
		}

		/// <summary>
		/// performs a CSV file split and compares results.
		/// </summary>
		[Test]
		public void Split()
		{
			// check the csv split engine
			string[] split = CSVSupport.CSVSplit("abc,123,\"hhhh,ffff\",555",',',false);

			Assert.AreEqual(4,split.Length);
			Assert.AreEqual("abc",split[0]);
			Assert.AreEqual("123",split[1]);
			Assert.AreEqual("hhhh,ffff",split[2]);
			Assert.AreEqual("555",split[3]);
		}

		/// <summary>
		/// performs a CSV file split and compares results.
		/// </summary>
		[Test]
		public void SplitWithConvert()
		{
			// check the csv split engine
			string[] split = CSVSupport.CSVSplit("abc,123,\"hhhh,ffff\",555",',',true);

			Assert.AreEqual(4,split.Length);
			Assert.AreEqual("abc",split[0]);
			Assert.AreEqual("123",split[1]);
			Assert.AreEqual("hhhh ffff",split[2]);
			Assert.AreEqual("555",split[3]);
		}

		/// <summary>
		/// performs a CSV file split and compares results.
		/// </summary>
		[Test]
		public void SplitWithDifferentDelimiter()
		{
			// check the csv split engine
			string[] split = CSVSupport.CSVSplit("abc\t123\t\"hhhh,ffff\"\t555",'\t',false);

			Assert.AreEqual(4,split.Length);
			Assert.AreEqual("abc",split[0]);
			Assert.AreEqual("123",split[1]);
			Assert.AreEqual("hhhh,ffff",split[2]);
			Assert.AreEqual("555",split[3]);
		}
	}
}
