using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Qualalio.BaseClient.Helper;
using Xunit;
using static Helpers;

public class AgentTests
{
    [Fact]
    public void StopAgentSendsExit()
    {
        // The pipe exists before StopAgent connects to it.
        Task<string> received = ReceiveOnAgentPipe();
        Assert.True(Comm.StopAgent());
        // Result blocks with no timeout, so this hangs if nothing arrives.
        Assert.Equal("Exit", received.Result);
    }

    [Theory]
    [InlineData("Windows XP Professional", "Will not start Agent for Windows XP Professional")]
    [InlineData("Windows 10 Pro", "Failed to create user agent process")]
    public void EnsureAgentRunningSkipsWindowsXpAndElseTriesTheUserSession(string os, string logged)
    {
        // Only log text written after this point is checked.
        string before = LogText();
        Comm.EnsureAgentRunning(os);
        Assert.Contains(logged, LogText().Substring(before.Length));
    }

    [Fact]
    public void SimpleProcessStartReturnsThePidOfARunningProcess()
    {
        int pid = ProcessUtilities.SimpleProcessStart("sleep", "10");
        Assert.True(Running(pid));
        Run("kill", pid.ToString());
        Assert.False(ProcessUtilities.processIsRunning("no-such-process"));
    }

    [Fact]
    public void StartupInfoHasTheWin32Layout()
    {
        // Win32 STARTUPINFO is 68 bytes in a 32-bit process and 104 in a 64-bit one; a field of
        // wrong type or order changes the size.
        Assert.Equal(IntPtr.Size == 8 ? 104 : 68, Marshal.SizeOf(typeof(ProcessUtilities.STARTUPINFO)));
    }
}
