using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Qualalio.BaseClient.Helper {

    class IeTrustedZone {

      [STAThread]
      public static void AddDomain(string domain) {
        try {
          var subdomains = new Dictionary<string, string> {
            {"www", "http"}
          };

          var currentUserKey = Registry.CurrentUser;

          const string domainsKeyLocation = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains";
          currentUserKey.GetOrCreateSubKey(domainsKeyLocation, domain, false).Close();

          foreach (KeyValuePair<string, string> subdomain in subdomains) {
            CreateSubdomainKeyAndValue(currentUserKey, domainsKeyLocation, domain, subdomain, 2);
          }
        }
        catch (Exception e) {
          Logger.Log( e.ToString() );
        }
      }

      private static void CreateSubdomainKeyAndValue(RegistryKey currentUserKey, string domainsKeyLocation, string domain, KeyValuePair<string, string> subdomain, int zone) {
        using (var key = currentUserKey.GetOrCreateSubKey(string.Format(@"{0}\{1}", domainsKeyLocation, domain), subdomain.Key, true)) {

          object value = key.GetValue(subdomain.Value);
          if (value == null || !(Convert.ToInt32(value) == zone)) key.SetValue(subdomain.Value, zone, RegistryValueKind.DWord);
        }
      }
    }
}
