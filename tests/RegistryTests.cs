using Microsoft.Win32;
using Qualalio.BaseClient.Helper;
using Xunit;
using static Helpers;

public class RegistryTests
{
    [Fact]
    public void ValuesReadBackAndFallBackToTheOlderKey()
    {
        Assert.True(RegistryUtil.Write("Color", "blue"));
        Assert.Equal("blue", RegistryUtil.Read("Color"));
        Assert.True(RegistryUtil.WriteNetwork("net1", "Ssid", "home"));
        Assert.Equal("home", RegistryUtil.ReadNetwork("net1", "Ssid"));
        // Set only under the older key, so Read must fall back to it.
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LockItTight").SetValue("Shape", "round");
        Assert.Equal("round", RegistryUtil.Read("Shape"));

        // Removes SOFTWARE\lit only; the older key is cleaned up below.
        Assert.True(RegistryUtil.DeleteSubKeyTree());
        Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\lit"));
        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\LockItTight");
    }

    [Fact]
    public void EncryptionKeyStaysOutOfTheLog()
    {
        string before = LogText();
        RegistryUtil.Write("EncryptionKey", "s3cr3t-value");
        Assert.Equal("s3cr3t-value", RegistryUtil.Read("EncryptionKey"));
        // Covers both the write and the read.
        Assert.DoesNotContain("s3cr3t-value", LogText().Substring(before.Length));
        RegistryUtil.DeleteSubKeyTree();
    }

    [Fact]
    public void AddDomainPutsTheWwwSubdomainIntoTheTrustedZone()
    {
        const string domains = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains";
        IeTrustedZone.AddDomain("lit.test");
        RegistryKey www = Registry.CurrentUser.OpenSubKey(domains + @"\lit.test\www", true);
        // Zone 2 is Trusted sites; the value must be a DWORD.
        Assert.Equal(2, www.GetValue("http"));
        Assert.Equal(RegistryValueKind.DWord, www.GetValueKind("http"));

        // A second AddDomain must overwrite an existing zone value.
        www.SetValue("http", 4, RegistryValueKind.DWord);
        IeTrustedZone.AddDomain("lit.test");
        Assert.Equal(2, Registry.CurrentUser.OpenSubKey(domains + @"\lit.test\www").GetValue("http"));
        Registry.CurrentUser.DeleteSubKeyTree(domains + @"\lit.test");
    }

    [Fact]
    public void InstalledDotNetVersionsComeFromTheVersionValueOrTheKeyName()
    {
        const string ndp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
        RegistryKey withVersion = Registry.LocalMachine.CreateSubKey(ndp + @"\v9.8");
        // A DWORD Install of 1 with a Version value is listed by that value, 9.8.7.
        withVersion.SetValue("Install", 1, RegistryValueKind.DWord);
        withVersion.SetValue("Version", "9.8.7");
        // A string Install of "1" without Version is listed by the key name without "v".
        Registry.LocalMachine.CreateSubKey(ndp + @"\v9.9").SetValue("Install", "1");
        // Install 0 is left out.
        Registry.LocalMachine.CreateSubKey(ndp + @"\v9.7").SetValue("Install", 0, RegistryValueKind.DWord);

        string versions = Env.GetInstalledDotNetVersions();
        // Each version is followed by ", ", the last one too.
        Assert.Contains("9.8.7, ", versions);
        Assert.Contains("9.9, ", versions);
        Assert.DoesNotContain("9.7", versions);
        foreach (string key in new[] { "v9.7", "v9.8", "v9.9" })
            Registry.LocalMachine.DeleteSubKeyTree(ndp + @"\" + key);
    }
}
