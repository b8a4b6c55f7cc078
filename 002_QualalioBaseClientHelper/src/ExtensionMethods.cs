using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Qualalio.BaseClient.Helper
{
    public static class ExtensionMethods
    {
        public static string ToString<T>(this IEnumerable<T> source, string separator)
        {
            if (source == null)
                throw new ArgumentException("Parameter source can not be null.");

            if (string.IsNullOrEmpty(separator))
                separator = ", ";

            string[] array = (from n in source where n != null && n.ToString().IndexOf("assword") == -1 select n.ToString()).ToArray();
            return string.Join(separator, array);
        }

        public static string ToString(this IEnumerable source, string separator)
        {
            if (source == null)
                throw new ArgumentException("Parameter source can not be null.");

            if (string.IsNullOrEmpty(separator))
                separator = ", ";

            string[] array = (from n in source.Cast<object>() where n != null select n.ToString()).ToArray();
            return string.Join(separator, array);
        }

        public static RegistryKey GetOrCreateSubKey(this RegistryKey registryKey, string parentKeyLocation, string key, bool writable)
        {
            string keyLocation = parentKeyLocation + @"\" + key;
            return registryKey.OpenSubKey(keyLocation, writable) ?? registryKey.CreateSubKey(keyLocation);
        }
    }
}
