using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace Qualalio.BaseClient.Helper
{
    /// <summary>
    /// The Env object is used to obtain info about the software on the system
    /// This class is used for obtaining info about Welvozo and about various .net versions installed on the system
    /// </summary>
    class Env
    {
        /// <summary>
        /// Retrieves the name of the pipe used to communicate with the agent over a named pipe
        /// </summary>
        public static string GetAgentPipe()
        {
            return AgentPipe;
        }
        /// <summary>
        /// Retrieves the name of the mutex that is used by the both the Welvozo clientconsole to learn if there is another instance running on the system
        /// </summary>
        public static string GetAgentMutex()
        {
            return AgentMutex;
        }
        /// <summary>
        /// Retrieves the product name, derived from the startup path
        /// </summary>
        public static string GetProductName()
        {
            // The checks run in order and match substrings anywhere in the path, so a path holding
            // both "lit" and "jw" yields "LockItTight".
            if(Application.StartupPath.Contains("lit"))return "LockItTight";
            if(Application.StartupPath.Contains("jw"))return "JuniorWatch"; 
            // With neither substring present, the last folder name of the startup path is
            // returned, for example "Foo" for a path ending in "\Foo".
            return Path.GetFileName(Application.StartupPath);
        }
        public static string GetMyName()
        {
            Logger.Log("Application.StartupPath is " + Application.StartupPath);
            Logger.Log("filename is " + Path.GetFileName(Application.StartupPath));
            return "lit";
        }
        
        /// <summary>
        /// Retrieves the path to the directory that contains the Welvozo data
        /// </summary>
        
        public static string GetWorkPath()
        {
            // The folder is created on first request when missing, so callers can write into it
            // straight away; CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(WorkPath))
            {
                Directory.CreateDirectory(WorkPath);
            }
            return WorkPath;
        }
        /// <summary>
        /// Retrieves the path to the directory that contains the Welvozo program files
        /// </summary>
        public static string GetProgramPath()
        {
            if (!Directory.Exists(ProgramPath))
            {
                Directory.CreateDirectory(ProgramPath);
            }
            return ProgramPath;
        }
        /// <summary>
        /// Retrieves the path to the directory that is used by the Welvozo update service for storing temporary update files
        /// </summary>
        public static string GetUpdatePath()
        {
            if (!Directory.Exists(UpdatePath))
            {
                Directory.CreateDirectory(UpdatePath);
            }
            return UpdatePath;
        }
        /// <summary>
        /// Retrieves the path to the directory that is used for temoprary data Welvozo stores on the endpoint
        /// </summary>
        public static string GetTempPath()
        {
            // Unlike the other path getters, this one never creates the folder, so callers must
            // not assume it exists.
            return TempPath;
        }
        /// <summary>
        /// Retrieves the version of the runtime the process is running on
        /// </summary>
        /// <returns></returns>
        public static string GetClrVersion()
        {
            return Environment.Version.ToString();
        }
        /// <summary>
        /// Retrieves the netframework version that was used to compile the Welvozo agentconsole with
        /// </summary>
        public static string GetCurrentDotNetVersion()
        {
            return "TBD";
        }
        /// <summary>
        /// Retrieves the netframework versions listed among the Active Setup installed components
        /// </summary>
        public static string GetActiveDotNetVersions()
        {
            string versions = "";
            string regPath = @"SOFTWARE\Microsoft\Active Setup\Installed Components";
            string installComponent;
            string Version;
            // OpenSubKey returns null when the key is missing, and the next line then throws.
            using (RegistryKey installedNetKey = Registry.LocalMachine.OpenSubKey(regPath))
            {
                String[] componentNames = installedNetKey.GetSubKeyNames();
                foreach (string name in componentNames)
                {
                    using (RegistryKey subKey = installedNetKey.OpenSubKey(name))
                    {
                        // GetValue(null) reads the key's default value, which holds the component's
                        // display name.
                        installComponent = (string)subKey.GetValue(null);
                        if (installComponent == null || installComponent.IndexOf(".NET Framework") < 0)
                            continue;
                        Version = (string)subKey.GetValue("Version");
                        if (!string.IsNullOrEmpty(Version))
                        {
                            // Active Setup stores versions comma separated, so "4,0,30319,0" becomes
                            // "4.0.30319.0".
                            Version = Version.Replace(",", ".");
                            // Each found version is followed by ", ", so the result keeps a trailing
                            // separator, and it is empty when no version is found.
                            versions += Version + ", ";
                        }
                    }
                }
            }
            return versions;
        }


        /// <summary>
        /// Retrieves all installed versions of netframework available on the system
        /// </summary>
        /// <returns></returns>
        public static string GetInstalledDotNetVersions()
        {
            string versions = "";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP")) // registry holders
            {
                if (key != null)
                {
                
                    String[] prefixedKeyNames = key.GetSubKeyNames();
                    foreach (string subKeyName in prefixedKeyNames)
                    {
                        using (RegistryKey versionKey = key.OpenSubKey(subKeyName))
                        using (RegistryKey clientKey = versionKey.OpenSubKey("Client"))
                        using (RegistryKey fullKey = versionKey.OpenSubKey("Full"))
                        {
                            // .net 4.5 has two registry settings Client, which only includes limited assemblies , and Full which provides the full .net framework. Note that 4.5 also has version 2, 3 and 3.5 as child keys, so no need to go through those, 
                            // if client its 4.5.not_full_installed or if Full it's 4.5.installed
                            versions += GetVersion(versionKey, subKeyName);
                            // Each subkey is also checked through its Client and Full children, so one
                            // framework can add up to three entries.
                            versions += GetVersion(clientKey, subKeyName);
                            versions += GetVersion(fullKey, subKeyName);
                        }
                    }
                }
            }
            return versions;
        }
        /// <summary>
        /// Retrieves a netframework version
        /// </summary>
        private static string GetVersion(RegistryKey parentKey, string subVersionName)
        {          
                        string version = null;
            if (parentKey != null)
            {
                // Convert.ToString turns both a DWORD 1 and a string "1" into "1", so either
                // registry type counts as installed.
                string Install = Convert.ToString(parentKey.GetValue("Install"));
                if (Install == "1")
                {
                    version = Convert.ToString(parentKey.GetValue("Version"));
                    if (string.IsNullOrEmpty(version))
                    {
                        // With no Version value, the key name is used without its leading "v", so
                        // "v3.5" gives "3.5".
                        if (subVersionName.StartsWith("v")) version = subVersionName.Substring(1);
                        else version = subVersionName;
                    }
                }
            }
            if (!string.IsNullOrEmpty(version))
            {
                version += ", ";
                
            }
            // This is null when the key is missing or not installed; appending null to a string
            // adds nothing.
            return version;
        }

        /// <summary>
        /// These paths are built once when the class is first used, all under the machine-wide
        /// application data folder, so every user and the service resolve the same directories.
        /// </summary>
        private static string WorkPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\lit\data";
        private static string ProgramPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\lit\bin";
        private static string UpdatePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\lit\update";
        private static string TempPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\lit\tmp";
        /// <summary>
        /// GetMyName always returns "lit", so the pipe name is "litPipe" and the mutex name is
        /// "litMutex" whatever the startup path is.
        /// </summary>
        private static string AgentPipe = GetMyName() + "Pipe";
        private static string AgentMutex = GetMyName() + "Mutex";

    }
}
