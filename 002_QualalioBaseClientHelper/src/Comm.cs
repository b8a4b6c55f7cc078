using System;
using System.IO;
using System.IO.Pipes;
using System.Windows.Forms;
using System.Data.SQLite;


namespace Qualalio.BaseClient.Helper
{
    class Comm
    {
        /// <summary>
        /// Ensures there is an Agent running at the endpoint
        /// </summary>
        /// <param name="os">The desription of the operating system running on the endoint</param>
        public static void EnsureAgentRunning(string os)
        {
            Logger.Log("\\");

            // On Windows XP the agent is never started; only the OS description text decides this.
            if (os.StartsWith("Windows XP"))
            {
                Logger.Log("Will not start Agent for " + os);
            }
            else
            {
                // The check uses the process name without ".exe", while the launch below passes
                // the file name with it.
                if (!ProcessUtilities.processIsRunning("litagent"))
                {
                    Logger.Log("agent process not running, time to create user agent process");
                    // A return value of -1 signals that the launch failed; any other value counts
                    // as success.
                    if (-1 == ProcessUtilities.CreateUIProcessForServiceRunningAsLocalSystem("litagent.exe", ""))
                    {
                        Logger.Log("Failed to create user agent process");
                    }
                    else
                    {
                        Logger.Log("Successfully createed user agent process");
                    }
                }
                else
                {
                    Logger.Log("agent process is already running");
                }
            }
            Logger.Log("/");
        }

        /// <summary>
        /// Forces the agentconsole process to stop
        /// </summary>
        public static void KillAgent()
        {
            ProcessUtilities.KillProcess("litagent");
        }

        /// <summary>
        /// Asks the agentconsole process to exit
        /// </summary>
        public static bool StopAgent()
        {
            // Waits up to 10 seconds for the pipe connection.
            return StopAgent(10);
        }
        public static bool StopAgent(int timeoutSec)
        {
            return SendCommandToAgent("Exit",timeoutSec);
        }


        /// <summary>
        /// Sends a free text commands to the agentconsole
        /// </summary>
        /// <param name="command">The data to be sent to the agent</param>
        /// <param name="timeoutSec">The timeout for the command</param>
        public static bool SendCommandToAgent(string command, int timeoutSec)
        {
            bool ret = false;
            Logger.Log("\\");
            try
            {
                // The pipe is opened write-only on the local machine; no reply from the agent is
                // read.
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", Env.GetAgentPipe(), PipeDirection.Out))
                {
                    Logger.Log(string.Format("Connecting to pipe {0}", Env.GetAgentPipe()));
                    // Connect takes milliseconds, so 10 seconds becomes 10000; it throws when the
                    // timeout expires.
                    pipeClient.Connect(timeoutSec * 1000);
                    using (StreamWriter sw = new StreamWriter(pipeClient))
                    {
                        sw.AutoFlush = true;
                        Logger.Log(string.Format("Sending \"{0}\" to {1}", command, Env.GetAgentPipe()));
                        // Newlines are replaced with "$$$$" so a multi-line command goes out as
                        // one line. A lone carriage return is left untouched.
                        sw.WriteLine(command.Replace("\n", "$$$$"));
                        Logger.Log(string.Format("Sent    \"{0}\" to {1}", command, Env.GetAgentPipe()));
                    }
                    // The result is true only after the write completes and the writer is disposed
                    // without throwing.
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                // Any failure, including a connect timeout, force-kills the agent, so a failed
                // "Exit" still ends the process.
                KillAgent();
            }
            Logger.Log("/ with ret=" + ret);
            return ret;
        }
    }
}
