extern alias engine;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using engine::Qualalio.BaseClient.Engine;
using Xunit;
using static Helpers;
using Comm = engine::Qualalio.BaseClient.Helper.Comm;
using ReturnCode = engine::Qualalio.BaseClient.Helper.ReturnCode;

/// <summary>
/// xUnit disposes each test's instance, so every test ends with settings.xml deleted.
/// </summary>
public class EngineTests : IDisposable
{
    private static readonly string Settings = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/lit/settings.xml";
    private static readonly string Engine = typeof(TightClient).Assembly.Location;

    private static void WriteSettings(string notice)
    {
        // The notice goes in unescaped, so it must not hold < or &.
        File.WriteAllText(Settings, "<DeviceSettings><notice>" + notice + "</notice>" +
            "<agent_pipe_timeout_secs>10</agent_pipe_timeout_secs></DeviceSettings>");
    }

    public void Dispose()
    {
        File.Delete(Settings);
    }

    [Fact]
    public void EngineHandsTheNoticeToTheAgent()
    {
        Task<string> received = ReceiveOnAgentPipe();
        WriteSettings("Please call IT.\nToday.");
        using (Process p = Process.Start(new ProcessStartInfo(Engine, "Start") { UseShellExecute = false }))
        {
            try
            {
                // 30 seconds covers engine start-up and its 3-second settings poll.
                Assert.True(received.Wait(30000));
                // The newline in the notice reaches the agent as $$$$, keeping the command on the
                // one line the listener reads.
                Assert.Equal("ShowAlert,Please call IT.$$$$Today.", received.Result);
            }
            finally
            {
                // The engine never exits by itself.
                p.Kill();
            }
        }
    }

    [Fact]
    public void EmptyNoticeSendsNothingAndCancelAlertGoesOutAsTheCommand()
    {
        Task<string> received = ReceiveOnAgentPipe();
        var watcher = new AlertWatcher(new TightClient());
        // An empty notice sends nothing, so the only line received comes from the next call.
        watcher.HandleSettings(new DeviceSettings { notice = "", agent_pipe_timeout_secs = 10 });
        watcher.HandleSettings(new DeviceSettings { notice = "CancelAlert", agent_pipe_timeout_secs = 10 });
        Assert.Equal("CancelAlert", received.Result);
    }

    [Fact]
    public void SettingsAreHandedOnOnlyWhenTheFileHasChanged()
    {
        var client = new TightClient();
        // Deleted first so the first call finds no file and gives null.
        File.Delete(Settings);
        Assert.Null(client.GetNewSettings());
        WriteSettings("first");
        Assert.Equal("first", client.GetNewSettings().notice);
        // An unchanged file gives null.
        Assert.Null(client.GetNewSettings());
        WriteSettings("second");
        Assert.Equal("second", client.GetNewSettings().notice);
    }

    [Fact]
    public void SendFailsAfterItsTimeoutWhenNoAgentListens()
    {
        Stopwatch watch = Stopwatch.StartNew();
        Assert.False(Comm.SendCommandToAgent("Exit", 1));
        // Timeout is 1 second; 900 ms leaves slack for timer granularity.
        Assert.InRange(watch.ElapsedMilliseconds, 900, 10000);
    }

    [Fact]
    public void AnyFirstArgumentButStartIsInvalid()
    {
        using (Process p = Process.Start(new ProcessStartInfo(Engine, "Stop") { UseShellExecute = false }))
        {
            p.WaitForExit();
            Assert.Equal((int)ReturnCode.INVALID_ARGS, p.ExitCode);
        }
    }
}
