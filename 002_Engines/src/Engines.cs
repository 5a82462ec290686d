/*
 * Line filters built on ConsoleEngineBase, each one overriding the PreProcess, ProcessLine,
 * PostProcess, ValidateArguments and Usage hooks. AccumulatingEngine and PassthroughEngine are the
 * two basic styles: one buffers every line, the other writes each line straight to Out. TeeEngine
 * and CacheEngine add a file copy on top of passthrough. FetchEngine treats lines or arguments as
 * URLs. ReplaceEngine applies a regex to each line. TransformEngine parses the buffered text as
 * XML and runs an XSLT stylesheet over it.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Net;
using System.Xml.Xsl;
using System.Text.RegularExpressions;

namespace Engines
{
    /// <summary>
    /// Stores every line with a "\n" appended, so a subclass can work on the whole input at once,
    /// as TransformEngine does in PostProcess.
    /// </summary>
    public class AccumulatingEngine : ConsoleEngineBase 
    {
        /// <summary>
        /// Stays null until PreProcess creates it, so ProcessLine depends on PreProcess having run
        /// first.
        /// </summary>
        protected StringBuilder inputBuffer = null;
        protected override void PreProcess() 
        {
            inputBuffer = new StringBuilder();
        }
        
        protected override void ProcessLine(String line) 
        {
            inputBuffer.Append(line+"\n");
        }
    }

    public class PassthroughEngine : ConsoleEngineBase 
    {
        protected override void ProcessLine(String line) 
        {
            Out.WriteLine(line);
        }

    }

    /// <summary>
    /// Sends each line to Out through the base class and also writes it to the file named by the
    /// first argument.
    /// </summary>
    public class TeeEngine : PassthroughEngine 
    {
        protected StreamWriter fileWriter = null;
        
        protected override String Usage()
        {
            return "Tee \"filename\"";
        }

        protected override bool ValidateArguments()
        {
            if(Arguments.Length<1)
            {
                return false;
            }
            return true;
        }

        protected override void PreProcess()
        {
            try
            {
                // Passing false truncates an existing file instead of appending to it.
                fileWriter = new StreamWriter(Arguments[0], false);
            }
            catch(Exception exception)
            {
                Error.WriteLine(exception.Message);
                // With the writer left null, lines still pass through to Out and PostProcess skips
                // the Close.
                fileWriter = null;
            }
        }

        protected override void PostProcess()
        {
            if(fileWriter != null)
            {
                fileWriter.Close();
            }
        }

        protected override void ProcessLine(String line)
        {
            base.ProcessLine(line);
            if(fileWriter != null)
            {
                fileWriter.WriteLine(line);
            }
        }

    }

    /// <summary>
    /// Chooses its direction by whether any input is waiting. With empty input it replays the cache
    /// file as input. Otherwise it passes the input through and records it to the file, just as Tee
    /// does.
    /// </summary>
    public class CacheEngine : TeeEngine 
    {
        protected override String Usage()
        {
            return "Cache \"filename\"";
        }

        protected override void PreProcess()
        {
            // Peek returns -1 when no character is available, so the file given in Arguments[0]
            // becomes the new source of lines.
            if(In.Peek()==-1)
            {
                //Reset the infile to read the cache
                try
                {
                    In = new StreamReader(Arguments[0]);
                }
                catch(Exception exception)
                {
                    Error.WriteLine(exception.Message);
                    fileWriter = null;
                }
            }
            else
            {
                fileWriter = new StreamWriter(Arguments[0], false);
            }
        }
    }

    /// <summary>
    /// Fetches each URL it is given and writes the full response body to Out.
    /// </summary>
    public class FetchEngine : ConsoleEngineBase
    {
        WebClient                   fetcher         = null;

        protected override void PreProcess()
        {
            fetcher = new WebClient();
            // URLs given as arguments are fetched here, before any input would be read.
            for(int index = 0; index<Arguments.Length; index++)
            {
                ProcessLine(Arguments[index]);
            }
        }
        
        protected override void ProcessLine(String line)
        {
            Stream          fetchStream;
            try
            {
                fetchStream     = fetcher.OpenRead(line);
            }
            catch(WebException webException)
            {
                // A null Response means the request got no HTTP reply, so only the exception
                // message is available. Otherwise the server's status description is printed.
                if(webException.Response==null)
                {
                    Error.WriteLine(webException.Message);
                }
                else
                {
                    Error.WriteLine(((HttpWebResponse)webException.Response).StatusDescription);
                    // Closing the error response releases its connection before the URL is
                    // skipped.
                    webException.Response.Close();
                }
                return;
            }
            catch(Exception exception)
            {
                // A blank line or one that is no URL is reported and skipped like a failed fetch.
                Error.WriteLine(exception.Message);
                return;
            }
            
            StreamReader    fetchReader     = new StreamReader(fetchStream);
            try
            {
                Out.WriteLine(fetchReader.ReadToEnd());
            }
            finally
            {
                // Closing the reader also closes the underlying response stream, even if the write
                // throws.
                fetchReader.Close();
            }
        }

        protected override bool ValidateArguments()
        {
            //This engine doesn't use input.  All 
            //arguments are URLs.
            if(Arguments.Length>0)
            {
                // Any URL argument clears ReadInput, so input lines are read only when no
                // arguments are given.
                ReadInput   = false;
            }
            //cannot fail
            return true;
        }
    
    }

    /// <summary>
    /// Replaces every match of the first argument's pattern with the second argument in each line.
    /// For example, with "a+" and "b", the line "caaat" becomes "cbt".
    /// </summary>
    public class ReplaceEngine : ConsoleEngineBase 
    {
        Regex                       replacer        = null;
        
        protected override void PreProcess()
        {
            replacer    = new Regex(Arguments[0]);
        }

        protected override void ProcessLine(String line)
        {
            Out.WriteLine(replacer.Replace(line, Arguments[1]));
        }

        protected override String Usage()
        {
            return "Replace \"findexp\" \"replaceexp\"";
        }

        protected override bool ValidateArguments()
        {
            if(Arguments.Length==2)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Runs the stylesheet once, in PostProcess, over the whole accumulated input.
    /// </summary>
    public class TransformEngine : AccumulatingEngine 
    {

        XslTransform               xslTransform    = null;
        
        protected override void PreProcess() 
        {
            //Let the AccumulatingEngine preprocess 
            //and initialize the input buffer
            base.PreProcess();

            //Load the stylesheet specified in the first argument
            xslTransform = new XslTransform();
            try
            {
                xslTransform.Load(Arguments[0]);
            }
            catch(Exception exception)
            {
                Error.WriteLine(exception.Message);
                // If the stylesheet fails to load, the error is printed and ReadInput is cleared.
                ReadInput       = false;
            }
        }

        protected override bool ValidateArguments()
        {
            if(Arguments.Length>=1)
            {
                return true;
            }
            return false;
        }

        protected override String Usage()
        {
            return "Transform \"stylesheet\"";
        }
        
        protected override void PostProcess()
        {
            //Load the accumulated input
            XmlDocument                 document        = new XmlDocument();
            // Clearing the resolver stops the parser from fetching external resources such as
            // DTDs.
            document.XmlResolver = null;
            try
            {
                // The whole input must form one well-formed XML document. If parsing fails, the
                // error is printed and nothing is written to Out.
                document.LoadXml(inputBuffer.ToString());
            }
            catch(Exception exception)
            {
                Error.WriteLine(exception.Message);
                return;
            }
            
            //Transform and Write the input to the output
            xslTransform.Transform(document.CreateNavigator(), 
                                    new XsltArgumentList(),
                                    Out);
        }
    }
}
