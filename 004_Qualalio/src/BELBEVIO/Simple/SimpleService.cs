using System;
using System.ServiceProcess;
using System.Threading;
using Qualalio.BaseClient.Helper;

namespace BELBEVIO.Simple
{
    /// <summary>
    /// Windows service that hands its start and stop to the ISimpleServiceWorker set in Worker.
    /// </summary>
    public class SimpleService : ServiceBase
    {
        public static ISimpleServiceWorker Worker;
        private static string[] m_args = new string[0];
        private Thread m_workerThread;

        public SimpleService()
        {
            ServiceName = SimpleServiceInstaller.ServiceName;
        }

        /// <summary>
        /// Keeps the command-line args for OnStart and runs the service until it is stopped.
        /// </summary>
        public static void Start(string[] args)
        {
            m_args = args;
            ServiceBase.Run(new SimpleService());
        }

        protected override void OnStart(string[] args)
        {
            // Start parameters win; without them the worker gets the command-line args.
            string arg = String.Join(" ", args.Length > 0 ? args : m_args);
            m_workerThread = new Thread(() =>
            {
                Worker.Init(arg);
                Worker.Run();
            });
            m_workerThread.Start();
        }

        protected override void OnStop()
        {
            // Run only returns when its thread is aborted.
            m_workerThread.Abort();
            m_workerThread.Join();
            Worker.Cleanup();
        }

        public static void WriteLog(string msg)
        {
            Logger.Log(msg);
        }

        public static void WriteLog(Exception ex)
        {
            Logger.Log(ex.ToString());
        }
    }
}
