using System;
using System.IO;
using System.Xml.Serialization;

using Qualalio.BaseClient.Helper;

namespace Qualalio.BaseClient.Engine
{
    /// <summary>
    /// The engine's source of device settings: the server's settings reach the device as
    /// settings.xml in the product's data root.
    /// </summary>
    internal class TightClient
    {
        private static string SettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\lit\settings.xml";
        private string m_lastRead;

        /// <summary>
        /// Returns the settings when settings.xml has changed since it was last read, else null.
        /// </summary>
        public DeviceSettings GetNewSettings()
        {
            try
            {
                if (!File.Exists(SettingsPath))
                {
                    Logger.Log("Could not find " + SettingsPath);
                    return null;
                }
                string text = File.ReadAllText(SettingsPath);
                if (text == m_lastRead)
                    return null;
                // A file that can't be parsed is logged once, not again until it changes.
                m_lastRead = text;
                return (DeviceSettings)new XmlSerializer(typeof(DeviceSettings)).Deserialize(new StringReader(text));
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return null;
            }
        }
    }
}
