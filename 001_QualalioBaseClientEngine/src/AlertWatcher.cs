/*
 * Forwards the notice text from the device settings to the agent as an alert command, and opts out
 * of reporting, since the report hooks do nothing and return OK.
 */
using System;
using System.Windows.Forms;

using Qualalio.BaseClient.Helper;

namespace Qualalio.BaseClient.Engine
{
    internal class AlertWatcher : Watcher
    {
        public AlertWatcher(TightClient tightClient) : base(tightClient)
        {
        }
        protected override void ProcessSettings(DeviceSettings settings)
        {
            Logger.Log(Name + "\\");
            // The base handling runs before m_settings is read below.
            base.ProcessSettings(settings);

            try
            {
                Logger.Log("Notice= " + m_settings.notice);
                // A null or empty notice sends nothing to the agent.
                if (!string.IsNullOrEmpty(m_settings.notice))
                {
                    // This is an exact, case-sensitive match, so "cancelalert" is shown as an
                    // alert; a notice of "Hello" is sent as "ShowAlert,Hello".
                    if (m_settings.notice.Equals("CancelAlert"))
                    {
                        Comm.SendCommandToAgent("CancelAlert", m_settings.agent_pipe_timeout_secs);//取消弹窗
                    }
                    else
                    {
                        //发送命令弹出notice窗口在agent上
                        Comm.SendCommandToAgent("ShowAlert," + m_settings.notice,
                            m_settings.agent_pipe_timeout_secs);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the agent call are logged and not rethrown, so the closing log line
                // still runs.
                Logger.Log(Name + ex);
            }
            Logger.Log(Name + "/");
        }
        protected override bool IsReportOnInSettings(DeviceSettings settings)
        {
            // Reports as off for this watcher whatever the settings say.
            return false;
        }
        protected override void CollectReports()
        {
        }

        protected override ReturnCode ProcessReport()
        {
            return ReturnCode.OK;
        }

        protected override ReturnCode SendReport()
        {
            return ReturnCode.OK;
        }
    }
}
