using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System.Reflection;

namespace Qualalio.BaseClient.Helper
{
    public class RegistryUtil
    {
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        private bool showError = false;

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, int ulOptions, int samDesired, out IntPtr hkResult);

        public enum RegWow64Options
        {
            None = 0x0000,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200
        }

        public enum RegistryRights
        {
            ReadKey = 131097,
            WriteKey = 131078
        }

        public static RegistryKey GetRegistryKey(IntPtr hKey, bool writable, bool ownsHandle)
        {
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.NonPublic;

            Type safeRegistryHandleType = typeof(SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
            ConstructorInfo safeRegistryHandleCtor = safeRegistryHandleType.GetConstructor(bindFlags, null, new[] { typeof(IntPtr), typeof(bool) }, null);
            object safeHandle = safeRegistryHandleCtor.Invoke(new object[] { hKey, ownsHandle });

            ConstructorInfo registryKeyCtor = typeof(RegistryKey).GetConstructor(bindFlags, null, new[] { safeRegistryHandleType, typeof(bool) }, null);
            RegistryKey result = (RegistryKey)registryKeyCtor.Invoke(new object[] { safeHandle, writable });

            return result;
        }

        private static String m_subKey = "SOFTWARE\\"+Env.GetMyName();
        private static String m_subKeyNetwork = "SOFTWARE\\"+Env.GetMyName()+"\\Network";
        private static String m_subKeyOld = "SOFTWARE\\LockItTight";
        private static String m_subKeyNetworkOld = "SOFTWARE\\LockItTight\\Network";
        private static RegistryKey m_baseRegistryKey = Registry.LocalMachine;


        public bool ShowError
        {
            get
            {
                return showError;
            }
            set
            {
                showError = value;
            }
        }

        public String SubKey
        {
            get
            {
                return m_subKey;
            }
            set
            {
                m_subKey = value;
            }
        }

        public RegistryKey BaseRegistryKey
        {
            get
            {
                return m_baseRegistryKey;
            }
            set
            {
                m_baseRegistryKey = value;
            }
        }

        public static String Read(String keyName)
        {
            String value = Read(m_subKey, keyName);
            if (value != null)
                return value;

            return Read(m_subKeyOld, keyName);
        }

        public static String ReadNetwork(String keyName)
        {
            String value = Read(m_subKeyNetwork, keyName);
            if (value != null)
                return value;

            return Read(m_subKeyNetworkOld, keyName);
        }

        public static String ReadNetwork(string networkId, String keyName)
        {
            String value = Read(m_subKeyNetwork + "\\" + networkId, keyName);
            if (value != null)
                return value;

            return Read(m_subKeyNetworkOld + "\\" + networkId, keyName);
        }

        public static String Read(String subKey, String keyName)
        {
            Logger.Log("\\ with keyName = " + keyName);
            String result = null;

            try
            {
                RegistryKey rk = m_baseRegistryKey;
                using (RegistryKey sk1 = rk.OpenSubKey(subKey))
                {
                    if (sk1 != null)
                    {
                        Object value = sk1.GetValue(keyName);
                        if (value != null)
                            result = value.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            String logResult = result;
            if (keyName == "EncryptionKey")
                logResult = string.Format ("[Filtered {0} bytes]", logResult != null ? logResult.Length : 0);
            Logger.Log("/ with keyValue = " + logResult);
            return result;
        }

        public static bool Write(String keyName, Object keyValue)
        {
            return Write(m_subKey, keyName, keyValue);
        }

        public static bool WriteNetwork(String keyName, Object keyValue)
        {
            return Write(m_subKeyNetwork, keyName, keyValue);
        }

        public static bool WriteNetwork(string networkId, String keyName, Object keyValue)
        {
            return Write(m_subKeyNetwork + "\\" + networkId, keyName, keyValue);
        }

        public static bool Write(String subKey, String keyName, Object keyValue)
        {
            bool result = true;
            String logValue = keyValue.ToString();
            if (keyName == "EncryptionKey")
                logValue = "[Filtered]";

            Logger.Log("\\ with subKey=" + subKey + " keyName=" + keyName + " keyValue=" + logValue);
            try
            {
                RegistryKey rk = m_baseRegistryKey;
                using (RegistryKey sk1 = rk.CreateSubKey(subKey))
                {
                    Object currentKeyValue = sk1.GetValue(keyName, null);
                    if (currentKeyValue != keyValue)
                    {
                        sk1.SetValue(keyName, keyValue);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                result = false;
            }
            Logger.Log("/ with ret = " + result);
            return result;
        }

        public bool DeleteKey(String keyName)
        {
            try
            {
                RegistryKey rk = m_baseRegistryKey;
                using (RegistryKey sk1 = rk.CreateSubKey(m_subKey))
                {
                    if (sk1 == null)
                        return true;
                    else
                        sk1.DeleteValue(keyName);
                }

                return true;
            }

            catch (Exception e)
            {
                Logger.Log(e.ToString());
                Logger.Log("Deleting SubKey " + m_subKey);
                return false;
            }
        }

        public static bool DeleteSubKeyTree()
        {
            return DeleteSubKeyTree(m_subKey);
        }

        public static bool DeleteSubKeyNetworkTree()
        {
            return DeleteSubKeyTree(m_subKeyNetwork);
        }

        public static bool DeleteSubKeyNetworkTree(string networkId)
        {
            return DeleteSubKeyTree(m_subKeyNetwork + "\\" + networkId);
        }

        public static bool DeleteSubKeyTree(string subKey)
        {
            try
            {
                RegistryKey rk = m_baseRegistryKey;
                RegistryKey sk1 = rk.OpenSubKey(subKey);
                if (sk1 != null)
                {
                    sk1.Close();
                    rk.DeleteSubKeyTree(subKey);
                }

                return true;
            }

            catch (Exception e)
            {
                Logger.Log(e.ToString());
                Logger.Log("Deleting SubKey " + subKey);
                return false;
            }
        }

        public int SubKeyCount()
        {
            try
            {
                RegistryKey rk = m_baseRegistryKey;
                using (RegistryKey sk1 = rk.OpenSubKey(m_subKey))
                {
                    if (sk1 != null)
                        return sk1.SubKeyCount;
                    else
                        return 0;
                }
            }

            catch (Exception e)
            {
                Logger.Log(e.ToString());
                Logger.Log("Retriving subkeys of " + m_subKey);
                return 0;
            }
        }

        public int ValueCount()
        {
            try
            {
                RegistryKey rk = m_baseRegistryKey;
                using (RegistryKey sk1 = rk.OpenSubKey(m_subKey))
                {
                    if (sk1 != null)
                        return sk1.ValueCount;
                    else
                        return 0;
                }
            }

            catch (Exception e)
            {
                Logger.Log(e.ToString());
                Logger.Log("Retriving keys of " + m_subKey);
                return 0;
            }
        }
    }
}
