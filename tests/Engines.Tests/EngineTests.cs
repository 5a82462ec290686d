using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using NUnit.Framework;

namespace Engines.Tests
{
    [TestFixture]
    public class EngineTests
    {
        private TextReader savedIn;
        private TextWriter savedOut;
        private TextWriter savedError;
        private StringWriter output;
        private StringWriter error;

        [SetUp]
        public void RedirectConsole()
        {
            savedIn = Console.In;
            savedOut = Console.Out;
            savedError = Console.Error;
        }

        [TearDown]
        public void RestoreConsole()
        {
            Console.SetIn(savedIn);
            Console.SetOut(savedOut);
            Console.SetError(savedError);
        }

        // Runs the engine through its own Main with the given input text, the way a shell pipes it.
        private string Run(ConsoleEngineBase engine, string input, params string[] args)
        {
            Console.SetIn(new StringReader(input));
            Console.SetOut(output = new StringWriter());
            Console.SetError(error = new StringWriter());
            ConsoleEngineBase fresh = (ConsoleEngineBase)Activator.CreateInstance(engine.GetType());
            fresh.Main(args);
            return output.ToString().Replace("\r\n", "\n");
        }

        private static string TempFile(string name)
        {
            return Path.Combine(Path.GetTempPath(), "engines-test-" + name);
        }

        [Test]
        public void PassthroughCopiesEveryLine()
        {
            Assert.AreEqual("one\ntwo\n", Run(new PassthroughEngine(), "one\ntwo\n"));
        }

        [Test]
        public void TeeWritesTheLinesToTheFileToo()
        {
            string file = TempFile("tee.txt");
            Assert.AreEqual("a\nb\n", Run(new TeeEngine(), "a\nb\n", file));
            Assert.AreEqual("a\nb\n", File.ReadAllText(file).Replace("\r\n", "\n"));
            File.Delete(file);
        }

        [Test]
        public void CacheRecordsThenReplaysWhenNoInputWaits()
        {
            string file = TempFile("cache.txt");
            Assert.AreEqual("x\ny\n", Run(new CacheEngine(), "x\ny\n", file));
            Assert.AreEqual("x\ny\n", Run(new CacheEngine(), "", file));
            File.Delete(file);
        }

        [Test]
        public void FetchPrintsTheBodyOfEachUrl()
        {
            HttpListener listener = new HttpListener();
            int port = 18000 + new Random().Next(1000);
            string url = "http://127.0.0.1:" + port + "/page/";
            listener.Prefixes.Add(url);
            listener.Start();
            Thread server = new Thread(delegate()
            {
                for (int served = 0; served < 2; served++)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("body of " + context.Request.Url.AbsolutePath);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            server.Start();
            try
            {
                Assert.AreEqual("body of /page/\n", Run(new FetchEngine(), "ignored\n", url));
                Assert.AreEqual("body of /page/\n", Run(new FetchEngine(), url + "\n"));
            }
            finally
            {
                server.Join(5000);
                listener.Stop();
            }
        }

        [Test]
        public void FetchSkipsABlankInputLineAndGoesOnWithTheNextUrl()
        {
            string file = TempFile("fetched.txt");
            File.WriteAllText(file, "fetched body");
            Assert.AreEqual("fetched body\n", Run(new FetchEngine(), "\n" + new Uri(file).AbsoluteUri + "\n"));
            Assert.IsNotEmpty(error.ToString());
            File.Delete(file);
        }

        [Test]
        public void ReplaceAppliesTheExpressionWithGroupReferences()
        {
            Assert.AreEqual("b=a\nno match\n", Run(new ReplaceEngine(), "a=b\nno match\n", "(\\w)=(\\w)", "$2=$1"));
        }

        [Test]
        public void TransformAppliesTheStylesheetToTheWholeInput()
        {
            string sheet = TempFile("sheet.xsl");
            File.WriteAllText(sheet,
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
                "<xsl:output method='text'/><xsl:template match='/'>" +
                "<xsl:for-each select='parts/part'><xsl:value-of select='@id'/>;</xsl:for-each>" +
                "</xsl:template></xsl:stylesheet>");
            Assert.AreEqual("A1;B2;", Run(new TransformEngine(), "<parts>\n<part id='A1'/>\n<part id='B2'/>\n</parts>\n", sheet));
            File.Delete(sheet);
        }

        [Test]
        public void BadArgumentsShowTheUsageAndProcessNothing()
        {
            Assert.AreEqual("", Run(new ReplaceEngine(), "a\n", "only one"));
            StringAssert.Contains("Replace \"findexp\" \"replaceexp\"", error.ToString());
            Run(new TeeEngine(), "a\n");
            StringAssert.Contains("Tee \"filename\"", error.ToString());
            Run(new TransformEngine(), "a\n");
            StringAssert.Contains("Transform \"stylesheet\"", error.ToString());
        }
    }
}
