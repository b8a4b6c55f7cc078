using System.IO;
using System.Linq;
using Qualalio.BaseClient.Helper;
using Qualalio.BaseClient.Monitor;
using Xunit;
using static Helpers;

public class MonitorTests
{
    [Fact]
    public void ServiceStartsTheEngineStartsItAgainAfterItExitsAndStopsIt()
    {
        string dir = TempDir("monitor"), started = dir + "/started";
        File.Copy(typeof(LitMonitor).Assembly.Location, dir + "/litmon.exe");
        File.WriteAllText(dir + "/litmon.exe.config", "<configuration><appSettings>" +
            "<add key='CheckProcessSeconds' value='1'/><add key='PauseStartMs' value='soon'/></appSettings></configuration>");
        string logBefore = LogText("mono-service");
        string engine = Env.GetProgramPath() + @"\litengine.exe";
        using (new Swap(engine, "#!/bin/sh\necho $$ $@ >> " + started + "\nexec sleep 60\n"))
        {
            Run("chmod", "+x " + engine.Replace('\\', '/'));
            Run("mono-service", "-l:" + dir + "/lock " + dir + "/litmon.exe now");
            WaitUntil(() => File.Exists(started));
            string[] first = File.ReadAllLines(started)[0].Split(' ');
            Assert.Equal(new[] { "Start", "now" }, first.Skip(1));

            Run("kill", first[0]);
            WaitUntil(() => File.ReadAllLines(started).Length == 2);
            int second = int.Parse(File.ReadAllLines(started)[1].Split(' ')[0]);
            Assert.True(Running(second));

            Run("kill", File.ReadAllText(dir + "/lock"));
            WaitUntil(() => !File.Exists(dir + "/lock"));
            Assert.False(Running(second));
        }
        string log = LogText("mono-service").Substring(logBefore.Length);
        Assert.Contains("GetConfigInt('PauseStartMs', 1000) - integer conversion failed ('soon'); default value used.", log);
        Assert.Contains("GetConfigInt('PauseEndMs', 1000) - key not found; default value used.", log);
        Assert.DoesNotContain("CheckProcessSeconds", log);
    }
}
