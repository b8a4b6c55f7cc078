using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Qualalio.BaseClient.Helper;
using Xunit;

static class Helpers
{
    /// <summary>An empty folder of the given name, made afresh on each use so that runs don't pile up files.</summary>
    public static string TempDir(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "lit-tests", name);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Runs a command to its end.</summary>
    public static void Run(string file, string args)
    {
        using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
            p.WaitForExit();
    }

    public static void WaitUntil(Func<bool> done, int seconds = 30)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(100))
            Assert.True(DateTime.Now < end, "timed out");
    }

    public static bool Running(int pid)
    {
        try { return !Process.GetProcessById(pid).HasExited; }
        catch (ArgumentException) { return false; }
    }

    /// <summary>The log of the given process, or of this one.</summary>
    public static string LogText(string processName = null)
    {
        string log = Env.GetWorkPath() + @"\" + (processName ?? Process.GetCurrentProcess().ProcessName) + ".log";
        return File.Exists(log) ? File.ReadAllText(log) : "";
    }

    /// <summary>Listens on the agent pipe, as the agent does, for one line.</summary>
    public static Task<string> ReceiveOnAgentPipe()
    {
        var pipe = new NamedPipeServerStream(Env.GetAgentPipe(), PipeDirection.In);
        return Task.Run(() =>
        {
            using (pipe)
            {
                pipe.WaitForConnection();
                return new StreamReader(pipe).ReadLine();
            }
        });
    }

    /// <summary>Puts a file in place for one test and puts back what was there before.</summary>
    public sealed class Swap : IDisposable
    {
        private readonly string m_path;
        private readonly string m_saved;

        public Swap(string path, string content)
        {
            m_path = path.Replace('\\', '/');
            m_saved = m_path + ".saved";
            if (File.Exists(m_path)) File.Move(m_path, m_saved);
            File.WriteAllText(m_path, content);
        }

        public void Dispose()
        {
            File.Delete(m_path);
            if (File.Exists(m_saved)) File.Move(m_saved, m_path);
        }
    }
}
