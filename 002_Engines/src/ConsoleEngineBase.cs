/*
 * Runs a line filter: Main stores the arguments, prints Usage to Error and stops when
 * ValidateArguments fails, else calls PreProcess, ProcessLine for each line read from In, then
 * PostProcess, and flushes Out. Subclasses override these hooks.
 */
using System;
using System.IO;

namespace Engines
{
    /// <summary>
    /// Base of every console filter engine: checks the arguments, then runs PreProcess, hands
    /// each input line to ProcessLine while input is read, and runs PostProcess.
    /// </summary>
    public abstract class ConsoleEngineBase
    {
        public String[] Arguments = new String[0];

        /// <summary>
        /// Default to the console streams; a subclass can swap them before Main reads or writes.
        /// </summary>
        protected TextReader In = Console.In;
        protected TextWriter Out = Console.Out;
        protected TextWriter Error = Console.Error;

        private bool readInput = true;

        protected bool ReadInput
        {
            get { return readInput; }
            set { readInput = value; }
        }

        public bool IsReadingInput
        {
            get { return readInput; }
        }

        public void Main(String[] args)
        {
            Arguments = args;
            if(!ValidateArguments())
            {
                Error.WriteLine(Usage());
                return;
            }

            PreProcess();
            String line;
            // ReadInput is checked before each read, so clearing it in PreProcess or ProcessLine
            // stops input without taking another line; PostProcess still runs.
            while(ReadInput && (line = In.ReadLine()) != null)
            {
                ProcessLine(line);
            }
            PostProcess();
            Out.Flush();
        }

        protected virtual bool ValidateArguments()
        {
            return true;
        }

        protected virtual String Usage()
        {
            return GetType().Name;
        }

        protected virtual void PreProcess()
        {
        }

        protected virtual void ProcessLine(String line)
        {
        }

        protected virtual void PostProcess()
        {
        }
    }
}
