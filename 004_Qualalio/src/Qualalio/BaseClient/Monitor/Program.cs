/*
 * Entry point of the monitor executable. It logs its version and arguments and takes a named
 * mutex, so that only the first instance per Env.GetMyName() hands a LitMonitor worker to
 * SimpleService and starts it with the command-line arguments. Any exception is logged and not
 * rethrown.
 */
using System;
using System.Reflection;
using System.Threading;
using BELBEVIO.Simple;
using Logger = Qualalio.BaseClient.Helper.Logger;
using Qualalio.BaseClient.Helper;

namespace Qualalio.BaseClient.Monitor
{
    class MonProgram
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Logger.Log("\n");
                Logger.Log("\\");
                bool createdNew;
                string v = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                Logger.Log("litmon v" + v + ": entered with " + Args.ToString(args));
                // Requesting initial ownership means createdNew is true only for the instance that
                // created the name; a second instance finds it taken and exits.
                Mutex mutex = new Mutex(true, (Env.GetMyName() + "MonitorMutex"), out createdNew);
                if (!createdNew)
                    Logger.Log("LIT Monitor is already running. exiting now");
                else
                {
                    Logger.Log("LIT Monitor grabbed MonitorMutex");
                    SimpleService.Worker = new LitMonitor();
                    SimpleService.Start(args);
                }
                // Keeps the mutex reachable until SimpleService.Start has returned, so garbage
                // collection cannot close it and free the name while the service runs.
                GC.KeepAlive(mutex);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
            Logger.Log("/");
        }
    }
}
