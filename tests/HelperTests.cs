using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Qualalio.BaseClient.Helper;
using Xunit;
using static Helpers;

public class HelperTests
{
    [Fact]
    public void UpdateFolderIsCreatedOnDemandAndTempFolderIsNot()
    {
        string update = Env.GetUpdatePath(), temp = Env.GetTempPath();
        // GetUpdatePath above creates the folder, so it exists here.
        Directory.Delete(update, true);
        // GetTempPath does not create its folder, so it may be absent.
        if (Directory.Exists(temp)) Directory.Delete(temp, true);
        Assert.True(Directory.Exists(Env.GetUpdatePath()));
        Assert.False(Directory.Exists(Env.GetTempPath()));
        Assert.Equal(Path.GetFileName(Application.StartupPath), Env.GetProductName());
    }

    [Fact]
    public void LogLineCarriesThePidAndTheCallingMethod()
    {
        string before = LogText();
        Logger.Log("hello");
        string line = LogText().Substring(before.Length);
        Assert.Contains("[" + Process.GetCurrentProcess().Id + "]", line);
        Assert.Contains(".LogLineCarriesThePidAndTheCallingMethod", line);
        // TrimEnd drops the break that ends the log line.
        Assert.EndsWith(": hello", line.TrimEnd());
    }

    [Fact]
    public void LogOfAFileCopiesEachLine()
    {
        string file = TempDir("log") + "/lines.txt";
        File.WriteAllText(file, "first line\nsecond line\n");
        string before = LogText();
        Logger.Log("file", file);
        string log = LogText().Substring(before.Length);
        Assert.Contains(": first line", log);
        Assert.Contains(": second line", log);
        // Fails if Logger.Log still holds the file open.
        File.WriteAllText(file, "the log let go of it");
    }

    [Fact]
    public void ChecksumsAreLowerCaseHex()
    {
        string file = TempDir("checksum") + "/abc.txt";
        File.WriteAllText(file, "abc");
        // The digests must be lower-case hex; upper-case would fail these.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Checksum.ComputeFileMd5Sum(file));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Checksum.ComputeStringMd5Sum("abc"));
        Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Checksum.ComputeStringSha1Sum("abc"));
    }

    [Fact]
    public void ArgsFilterOnlyTheLastArgumentOfRegisterDeviceWithMoreThanTwo()
    {
        // Only a first argument of "RegisterDevice" with more than two arguments hides the last
        // one.
        Assert.Equal("RegisterDevice, user, [filtered]", Args.ToString(new[] { "RegisterDevice", "user", "key" }));
        Assert.Equal("RegisterDevice, user", Args.ToString(new[] { "RegisterDevice", "user" }));
        Assert.Equal("Start, user, key", Args.ToString(new[] { "Start", "user", "key" }));
    }

    [Fact]
    public void OnlyTheGenericToStringDropsPasswords()
    {
        var entries = new List<string> { "user=me", "Password=x" };
        // The List overload drops the Password entry; with one entry left, the null separator
        // never shows.
        Assert.Equal("user=me", entries.ToString(null));
        // The IEnumerable overload keeps every entry.
        Assert.Equal("user=me; Password=x", ((IEnumerable)entries).ToString("; "));
    }

    [Fact]
    public void PaddedSizeAlwaysAddsABlock()
    {
        // 10 rounds up to blocks of 8, giving 16; 16, already whole, still gains a block, giving
        // 24.
        Assert.Equal(16, new Util().PaddedSize(10, 8));
        Assert.Equal(24, new Util().PaddedSize(16, 8));
    }
}
