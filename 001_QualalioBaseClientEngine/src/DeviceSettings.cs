namespace Qualalio.BaseClient.Engine
{
    /// <summary>
    /// The settings the server hands to this device, read from settings.xml by TightClient.
    /// </summary>
    public class DeviceSettings
    {
        /// <summary>
        /// Text for the agent to show; "CancelAlert" takes the shown notice away.
        /// </summary>
        public string notice;
        public int agent_pipe_timeout_secs;
    }
}
