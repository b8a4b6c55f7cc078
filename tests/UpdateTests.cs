using System.IO;
using Qualalio.BaseClient.Helper;
using Xunit;

public class UpdateTests
{
    // MD5 of the text "new"
    private const string NewMd5 = "22af645d1859cb5ca6da0c484f1f37ea";
    private static readonly string Current = Env.GetProgramPath() + @"\Webcam.exe.config";
    private static readonly string Candidate = Env.GetUpdatePath() + @"\Webcam.exe.config";

    [Fact]
    public void MatchingMd5ReplacesTheProgramFileAndRemovesTheUpdateFiles()
    {
        File.WriteAllText(Current, "old");
        File.WriteAllText(Candidate, "new");
        File.WriteAllText(Candidate + ".md5", NewMd5);

        Assert.True(Updater.Update("Webcam.exe.config"));
        Assert.Equal("new", File.ReadAllText(Current));
        Assert.False(File.Exists(Candidate));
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
        File.Delete(Candidate + ".md5");
        if (md5 != null) File.WriteAllText(Candidate + ".md5", md5);

        Assert.False(Updater.Update("Webcam.exe.config"));
        Assert.Equal("old", File.ReadAllText(Current));
        Assert.Equal("new", File.ReadAllText(Candidate));
        Assert.Equal(md5 != null, File.Exists(Candidate + ".md5"));
        File.Delete(Current);
        File.Delete(Candidate);
        File.Delete(Candidate + ".md5");
    }
}
