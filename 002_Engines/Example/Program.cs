using System;
using Engines;

namespace EnginesExample
{
    /// <summary>
    /// Runs the engine named by the first argument (Passthrough, Tee, Cache, Fetch, Replace,
    /// Transform) with the remaining arguments, filtering standard input to standard output.
    /// </summary>
    class Program
    {
        static int Main(String[] args)
        {
            Type engineType = args.Length > 0 ? typeof(ConsoleEngineBase).Assembly.GetType("Engines." + args[0] + "Engine", false, true) : null;
            if(engineType == null || engineType.IsAbstract)
            {
                Console.Error.WriteLine("EnginesExample Passthrough|Tee|Cache|Fetch|Replace|Transform [arguments]");
                return 1;
            }
            ConsoleEngineBase engine = (ConsoleEngineBase)Activator.CreateInstance(engineType);
            String[] engineArgs = new String[args.Length - 1];
            Array.Copy(args, 1, engineArgs, 0, engineArgs.Length);
            engine.Main(engineArgs);
            return 0;
        }
    }
}
