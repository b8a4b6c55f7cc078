using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Text;
using Qualalio.BaseClient.Helper;
using Xunit;

public class UpdateTests
{
    private static readonly string Current = Env.GetProgramPath() + @"\Webcam.exe.config";
    private static readonly string Candidate = Env.GetUpdatePath() + @"\Webcam.exe.config";

    [Fact]
    public void MatchingMd5ReplacesTheProgramFileAndRemovesTheUpdateFiles()
    {
        File.WriteAllText(Current, "old");
        // Writes the candidate and a .md5 holding the lower-case hex digest of its bytes.
        PutCandidate("Webcam.exe.config", Encoding.UTF8.GetBytes("new"));

        Assert.True(Updater.Update("Webcam.exe.config"));
        Assert.Equal("new", File.ReadAllText(Current));
        Assert.False(File.Exists(Candidate));
        // A successful update removes both update files.
        Assert.False(File.Exists(Candidate + ".md5"));
        File.Delete(Current);
    }

    [Theory]
    [InlineData("0123456789abcdef0123456789abcdef")]
    [InlineData(null)]
    public void WrongOrMissingMd5LeavesEverythingAsItWas(string md5)
    {
        File.WriteAllText(Current, "old");
        File.WriteAllText(Candidate, "new");
        // Clears a .md5 left by a run before, so the null case has none.
        File.Delete(Candidate + ".md5");
        if (md5 != null) File.WriteAllText(Candidate + ".md5", md5);

        Assert.False(Updater.Update("Webcam.exe.config"));
        Assert.Equal("old", File.ReadAllText(Current));
        Assert.Equal("new", File.ReadAllText(Candidate));
        // A refused update leaves the .md5 as it was.
        Assert.Equal(md5 != null, File.Exists(Candidate + ".md5"));
        File.Delete(Current);
        File.Delete(Candidate);
        File.Delete(Candidate + ".md5");
    }

    private static byte[] AssemblyOfVersion(string version)
    {
        string dir = Helpers.TempDir("assembly-" + version);
        var name = new AssemblyName("Webcam") { Version = new Version(version) };
        // An empty assembly named Webcam with only the given version, enough to compare versions.
        AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir);
        builder.DefineDynamicModule("Webcam.exe", "Webcam.exe");
        builder.Save("Webcam.exe");
        return File.ReadAllBytes(dir + "/Webcam.exe");
    }

    private static void PutCandidate(string filename, byte[] content)
    {
        string candidate = Env.GetUpdatePath() + @"\" + filename;
        File.WriteAllBytes(candidate, content);
        File.WriteAllText(candidate + ".md5", string.Concat(MD5.Create().ComputeHash(content).Select(b => b.ToString("x2"))));
    }

    [Fact]
    public void ExeIsReplacedOnlyByANewerAssemblyVersionAndDllOnTheMd5Alone()
    {
        string exe = Env.GetProgramPath() + @"\Webcam.exe", dll = Env.GetProgramPath() + @"\WebcamDrv.dll";
        byte[] v1 = AssemblyOfVersion("1.0.0.0"), v1Again = AssemblyOfVersion("1.0.0.0"), v2 = AssemblyOfVersion("2.0.0.0");
        File.WriteAllBytes(exe, v1);

        PutCandidate("Webcam.exe", v1Again);
        // A candidate of the same version is refused even though its MD5 matches.
        Assert.False(AssemblyVersion.Update("Webcam.exe"));
        Assert.Equal(v1, File.ReadAllBytes(exe));

        PutCandidate("Webcam.exe", v2);
        Assert.True(AssemblyVersion.Update("Webcam.exe"));
        Assert.Equal(v2, File.ReadAllBytes(exe));
        Assert.False(File.Exists(Env.GetUpdatePath() + @"\Webcam.exe.md5"));

        File.WriteAllText(dll, "old");
        // Bytes that are no assembly: a .dll is replaced on the MD5 alone.
        PutCandidate("WebcamDrv.dll", new byte[] { 1, 2, 3 });
        Assert.True(AssemblyVersion.Update("WebcamDrv.dll"));
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(dll));
        File.Delete(exe);
        File.Delete(dll);
    }
}
