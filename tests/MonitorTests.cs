using System.IO;
using System.Linq;
using Qualalio.BaseClient.Helper;
using Qualalio.BaseClient.Monitor;
using Xunit;
using static Helpers;

public class MonitorTests
{
    /// <summary>A copy of litmon in a folder of its own, with the given appSettings.</summary>
    private static string MonitorIn(string name, string appSettings)
    {
        string dir = TempDir(name);
        // A folder of its own, so litmon reads the litmon.exe.config written beside it.
        File.Copy(typeof(LitMonitor).Assembly.Location, dir + "/litmon.exe");
        File.WriteAllText(dir + "/litmon.exe.config", "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
        return dir;
    }

    [Fact]
    public void ServiceStartsTheEngineStartsItAgainAfterItExitsAndStopsIt()
    {
        // "soon" is no integer, so PauseStartMs falls back to 1000, as the log check below shows.
        string dir = MonitorIn("monitor", "<add key='CheckProcessSeconds' value='1'/><add key='PauseStartMs' value='soon'/>");
        string started = dir + "/started";
        string logBefore = LogText("mono-service");
        string engine = Env.GetProgramPath() + @"\litengine.exe";
        // exec keeps the script's pid, so the pid it writes is the running engine's.
        using (new Swap(engine, "#!/bin/sh\necho $$ $@ >> " + started + "\nexec sleep 60\n"))
        {
            Run("chmod", "+x " + engine.Replace('\\', '/'));
            // mono-service writes its pid to the lock file and removes it on stop; "now" reaches
            // the engine after "Start".
            Run("mono-service", "-l:" + dir + "/lock " + dir + "/litmon.exe now");
            WaitUntil(() => File.Exists(started));
            string[] first = File.ReadAllLines(started)[0].Split(' ');
            Assert.Equal(new[] { "Start", "now" }, first.Skip(1));

            // The monitor must start the engine again within CheckProcessSeconds.
            Run("kill", first[0]);
            WaitUntil(() => File.ReadAllLines(started).Length == 2);
            int second = int.Parse(File.ReadAllLines(started)[1].Split(' ')[0]);
            Assert.True(Running(second));

            // Stopping the service must also stop the engine it started.
            Run("kill", File.ReadAllText(dir + "/lock"));
            WaitUntil(() => !File.Exists(dir + "/lock"));
            Assert.False(Running(second));
        }
        string log = LogText("mono-service").Substring(logBefore.Length);
        Assert.Contains("GetConfigInt('PauseStartMs', 1000) - integer conversion failed ('soon'); default value used.", log);
        Assert.Contains("GetConfigInt('PauseEndMs', 1000) - key not found; default value used.", log);
        // A valid value logs nothing.
        Assert.DoesNotContain("CheckProcessSeconds", log);
    }

    [Fact]
    public void EngineThatFailedToStartOrRestartIsStartedOnceItCan()
    {
        string dir = MonitorIn("monitor-failed", "<add key='CheckProcessSeconds' value='1'/>"), started = dir + "/started";
        string logBefore = LogText("mono-service");
        // Pieces of the split minus one: "a Win32Exception b Win32Exception" splits into 3, giving
        // 2.
        int Failures() => LogText("mono-service").Substring(logBefore.Length).Split(new[] { "Win32Exception" }, 0).Length - 1;
        string engine = (Env.GetProgramPath() + @"\litengine.exe").Replace('\\', '/');
        using (new Swap(engine, "#!/bin/sh\necho $$ >> " + started + "\nexec sleep 60\n"))
        {
            Run("chmod", "+x " + engine);
            // With the engine moved away, starting it fails with Win32Exception.
            File.Move(engine, dir + "/engine");
            Run("mono-service", "-l:" + dir + "/lock " + dir + "/litmon.exe");
            WaitUntil(() => Failures() > 0);
            // The monitor must keep retrying after a failed start.
            File.Move(dir + "/engine", engine);
            WaitUntil(() => File.Exists(started));

            // Counted before the kill, so only failures of the restart are awaited.
            int failures = Failures();
            File.Move(engine, dir + "/engine");
            Run("kill", File.ReadAllText(started).Trim());
            WaitUntil(() => Failures() > failures);
            File.Move(dir + "/engine", engine);
            WaitUntil(() => File.ReadAllLines(started).Length == 2);

            Run("kill", File.ReadAllText(dir + "/lock"));
            WaitUntil(() => !File.Exists(dir + "/lock"));
        }
    }
}
