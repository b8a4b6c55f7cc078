using System;
using System.Reflection;
using System.Threading;

using Qualalio.BaseClient.Helper;

namespace Qualalio.BaseClient.Engine
{
    /// <summary>
    /// Entry point; litmon starts it with "Start" followed by the service arguments.
    /// </summary>
    class EngineProgram
    {
        /// <summary>
        /// Seconds between two looks for new settings.
        /// </summary>
        private const int CHECK_SETTINGS_SECONDS = 3;

        [STAThread]
        static int Main(string[] args)
        {
            Logger.Log("\n");
            Logger.Log("\\");
            string v = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Logger.Log("litengine v" + v + ": entered with " + Args.ToString(args));
            // Any first argument but "Start", or none, ends the process with INVALID_ARGS before
            // any settings are read.
            if (args.Length == 0 || args[0] != "Start")
            {
                Logger.Log("Invalid arguments. exiting now");
                Logger.Log("/");
                return (int)ReturnCode.INVALID_ARGS;
            }

            TightClient tightClient = new TightClient();
            Watcher[] watchers = { new AlertWatcher(tightClient) };
            // Never returns: the engine runs until its process is killed.
            while (true)
            {
                DeviceSettings settings = tightClient.GetNewSettings();
                // Null covers a missing, unchanged or unparsable file, so watchers see each new
                // file content once.
                if (settings != null)
                {
                    foreach (Watcher watcher in watchers)
                        watcher.HandleSettings(settings);
                }
                // A settings change reaches the watchers about 3 seconds after it is written, plus
                // the time the watchers take.
                Thread.Sleep(CHECK_SETTINGS_SECONDS * 1000);
            }
        }
    }
}
