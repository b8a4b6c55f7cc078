using Qualalio.BaseClient.Helper;

namespace Qualalio.BaseClient.Engine
{
    /// <summary>
    /// Base of the engine's watchers: each takes the device settings and, where they turn its
    /// reports on, collects, processes and sends them.
    /// </summary>
    internal abstract class Watcher
    {
        protected TightClient m_tightClient;
        protected DeviceSettings m_settings;

        protected Watcher(TightClient tightClient)
        {
            m_tightClient = tightClient;
        }

        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Called by the engine with new settings.
        /// </summary>
        public void HandleSettings(DeviceSettings settings)
        {
            ProcessSettings(settings);
            if (IsReportOnInSettings(settings))
            {
                CollectReports();
                if (ProcessReport() == ReturnCode.OK)
                    SendReport();
            }
        }

        protected virtual void ProcessSettings(DeviceSettings settings)
        {
            m_settings = settings;
        }

        protected abstract bool IsReportOnInSettings(DeviceSettings settings);
        protected abstract void CollectReports();
        protected abstract ReturnCode ProcessReport();
        protected abstract ReturnCode SendReport();
    }
}
