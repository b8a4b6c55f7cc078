using System;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Diagnostics;
using BELBEVIO.Simple;
using Logger = Qualalio.BaseClient.Helper.Logger;
using Qualalio.BaseClient.Helper;

namespace Qualalio.BaseClient.Monitor
{
    /// <summary>
    /// Service worker that runs litengine.exe, applies pending updates before every start, restarts
    /// the engine after it exits, and stops it in Cleanup.
    /// </summary>
    class LitMonitor : ISimpleServiceWorker
    {
        private struct MonitoredProcess
        {
            public Process ProcessHandle; // There's only one process in this service, so no need for a collection
            public bool RestartOnFail;
        }

        /// <summary>
        /// Floor in milliseconds for both the start and end pauses; configured values below 100 are
        /// raised to 100.
        /// </summary>
        private const int MIN_PAUSE_MS = 100;
        /// <summary>
        /// CheckProcessSeconds is in seconds, e.g. 60 gives 60000 ms between checks. Zero or less
        /// skips the monitoring loop, so Run returns right after the first start. The product wraps
        /// in unchecked arithmetic above 2147483 seconds.
        /// </summary>
        private readonly int m_nCheckProcessMs = GetConfigInt("CheckProcessSeconds", 60) * 1000;
        private readonly int m_nPauseStartMs = GetConfigInt("PauseStartMs", 1000);
        private readonly int m_nPauseEndMs = GetConfigInt("PauseEndMs", 1000);
        private MonitoredProcess m_process;
        private bool m_running = false;

        #region Configuration data
        /// <summary>GetConfig()</summary>
        /// <returns>XmlDocument</returns>
        /// <remarks>Loads the config file into an XmlDocument object</remarks>
        private static XmlDocument GetConfig()
        {
            string sPath = System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (File.Exists(sPath) == false)
                throw new ApplicationException(String.Format("Invalid config file path: {0}", sPath));

            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(sPath);
            return oDoc;
        }

        /// <summary>GetConfigInt(string key, int def)</summary>
        /// <param name="key">The key to search for</param>
        /// <param name="def">The default value</param>
        /// <returns>int</returns>
        /// <remarks>Gets the specified numeric value from the config xml. Returns a default if the specified node can't be found or doesn't contain a valid number</remarks>
        private static int GetConfigInt(String key, int def)
        {
            // Keys are compared case-sensitively against AllKeys before reading, so a key that
            // differs only in case counts as not found.
            bool found = false;
            int retVal = def;
            Array.ForEach(System.Configuration.ConfigurationManager.AppSettings.AllKeys, s =>
            {
                if (String.Compare(s, key, false) == 0)
                    found = true;
            });

            if (found)
            {
                String val = System.Configuration.ConfigurationManager.AppSettings[key];
                try
                {
                    // Empty or non-numeric text raises FormatException and values outside Int32
                    // raise OverflowException; both are logged and def is kept. Any other
                    // exception propagates.
                    retVal = Convert.ToInt32(val);
                }
                catch (Exception ex)
                {
                    SimpleService.WriteLog(ex);
                    if (ex is FormatException || ex is OverflowException)
                        SimpleService.WriteLog(String.Format("GetConfigInt('{0}', {1}) - integer conversion failed ('{2}'); default value used.", key, def, val));
                    else
                        throw;
                }
            }
            else
            {
                SimpleService.WriteLog(String.Format("GetConfigInt('{0}', {1}) - key not found; default value used.", key, def));
            }
            return retVal;
        }

        /// <summary>GetConfigString(string key, string def)</summary>
        /// <param name="key">The key to search for</param>
        /// <param name="def">The default value</param>
        /// <returns>string</returns>
        /// <remarks>Gets the specified string value from the config xml. Returns a default if the specified node can't be found</remarks>
        private static string GetConfigString(String key, String def)
        {
            return System.Configuration.ConfigurationManager.AppSettings[key] ?? def;
        }

        /// <summary>GetConfigString(XmlNode oParentNode, string key, string def)</summary>
        /// <param name="oParentNode">The XML node to search under</param>
        /// <param name="key">The key to search for</param>
        /// <param name="def">The default value</param>
        /// <returns>string</returns>
        /// <remarks>Gets the specified string value from the config xml. Returns a default if the specified node can't be found</remarks>
        private static string GetConfigString(XmlNode oParentNode, String key, String def)
        {
            try
            {
                if (oParentNode != null)
                {
                    XmlNode node = oParentNode.SelectSingleNode(string.Format(".//{0}", key));
                    if (node != null)
                        return node.InnerText;
                }
            }
            catch (XPathException)
            {
                SimpleService.WriteLog(String.Format("GetConfigString('{0}', '{1}') - node not found; default value used.", key, def));
            }

            return def;
        }
        #endregion Configuration data

        #region ISimpleServiceWorker members
        /// <summary>Init(string arg)</summary>
        /// <param name="arg">Args to the service supplied on the command line, or from "Start parameters" from the Services config</param>
        /// <remarks>Gets called once, from SimpleService.OnStart(), in a thread separate to the main Windows Service thread</remarks>
        public void Init(string arg)
        {
            if (m_running) throw new System.ApplicationException("Init() called while running."); // Only here for safety, should never happen
            // Starts from a fresh state. RestartOnFail true enables the restart check in Run's
            // loop.
            m_process = new MonitoredProcess();
            m_process.ProcessHandle = null;
            m_process.RestartOnFail = true;

            // The engine runs from the program folder with "Start " followed by the service
            // arguments.
            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                FileName = Env.GetProgramPath() + "\\litengine.exe",
                Arguments = "Start " + arg,
                WorkingDirectory = Env.GetProgramPath(),
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden
            };
            // This only builds the Process object; nothing runs until Run calls Start.
            m_process.ProcessHandle = new Process() { StartInfo = startInfo };

            Logger.Log("Init: " + startInfo.ToString());
        }

        /// <summary>Run()</summary>
        /// <remarks>Main body of the service.</remarks>
        public void Run()
        {
            // Set first so that Init and Cleanup refuse to run while Run is active.
            m_running = true;

            try
            {
                // Pending updates are applied before the first start. If one update fails, the
                // rest of the list is skipped and logged, and the engine still starts.
                foreach (var file in Updater.GetUpdateFileList())
                    Updater.Update(file);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }

            try
            {
                try
                {
                    SimpleService.WriteLog(String.Format("Starting process: {0} with {1}",
                        m_process.ProcessHandle.StartInfo.FileName, m_process.ProcessHandle.StartInfo.Arguments));
                    // A failed start is logged rather than thrown, so the wait and the loop below
                    // still run, and the loop starts the engine again.
                    m_process.ProcessHandle.Start();
                }
                catch (Exception ex)
                {
                    SimpleService.WriteLog(ex);
                    m_process.ProcessHandle.Close();
                }
            }
            finally
            {
                // Wait for the process to start
                Thread.Sleep(m_nPauseStartMs < MIN_PAUSE_MS ? MIN_PAUSE_MS : m_nPauseStartMs);
            }

            try
            {
                // Go into a main processing loop
                while (m_nCheckProcessMs > 0)
                {
                    // Check for processes that have exited
                    if (m_process.RestartOnFail && m_process.ProcessHandle != null)
                    {
                        try
                        {
                            // Each restart reapplies pending updates while the engine is not
                            // running, so files the engine holds open can be replaced. After a
                            // failed start no process is associated and HasExited throws: the
                            // engine is not running, so it counts as exited.
                            bool exited;
                            try { exited = m_process.ProcessHandle.HasExited; }
                            catch (InvalidOperationException) { exited = true; }
                            if (exited)
                            {
                                try
                                {
                                    foreach (var file in Updater.GetUpdateFileList())
                                        Updater.Update(file);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(ex.ToString());
                                }

                                SimpleService.WriteLog(String.Format("Restarting process: {0}", m_process.ProcessHandle.StartInfo.FileName));
                                // The same StartInfo is reused, so the restarted engine gets the
                                // original arguments.
                                m_process.ProcessHandle.Start();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures are logged and swallowed so that one bad check does not end
                            // monitoring.
                            SimpleService.WriteLog(ex);
                            m_process.ProcessHandle.Close();
                        }
                    }

                    // Sleep for the specified period before checking again
                    Thread.Sleep(m_nCheckProcessMs);
                }
            }
            finally
            {
                m_running = false;
            }
        }

        /// <summary>Cleanup()</summary>
        /// <remarks>Allows the service to clean up resources, close files, terminate processes etc.</remarks>
        public void Cleanup()
        {
            // Cleanup only proceeds after Run has left its loop.
            if (m_running) throw new System.ApplicationException("Cleanup() called while running.");

            // Kill the process
            try
            {
                if (m_process.ProcessHandle != null && !m_process.ProcessHandle.HasExited)
                {
                    SimpleService.WriteLog(String.Format("Stopping process: {0}", m_process.ProcessHandle.StartInfo.FileName));
                    // The engine is first asked to close through its main window and given at
                    // least 100 ms (PauseEndMs); it is killed only if it is still running after
                    // that.
                    m_process.ProcessHandle.CloseMainWindow();
                    System.Threading.Thread.Sleep(m_nPauseEndMs < MIN_PAUSE_MS ? MIN_PAUSE_MS : m_nPauseEndMs);
                    if (!m_process.ProcessHandle.HasExited)
                        m_process.ProcessHandle.Kill();
                    m_process.ProcessHandle.Close();
                }
            }
            catch (Exception ex)
            {
                // If the engine was never started, HasExited throws, and the exception is logged
                // here.
                SimpleService.WriteLog(ex);
            }
        }
        #endregion ISimpleServiceWorker members
    }
}
