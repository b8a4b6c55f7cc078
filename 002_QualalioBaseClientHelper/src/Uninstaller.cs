using System;
using System.IO;
using System.Diagnostics;


namespace Qualalio.BaseClient.Helper
{
    class Uninstaller
    {
        public static void SelfUninstall()
        {
            Logger.Log("\\" );
            try
            {
                int sleepMs = 10000;

                Comm.StopAgent();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.Arguments = "/C ping 1.1.1.1 -n 2 -w 5000 > Nul" +
                    " & sc stop \"" + Env.GetMyName() + "\"" +
                    " & sc delete \"" + Env.GetMyName() + "\"" +
                    " & ping 1.1.1.1 -n 2 -w 5000 > Nul" +
                    " & Del /Q \"" + Env.GetProgramPath() + "\"" +
                    " & Del /Q \"" + Env.GetWorkPath() + "\"";
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = true;
                psi.FileName = "cmd.exe";
                Process.Start(psi);
                int i = 0;
                while (i < 10)
                {
                    System.Threading.Thread.Sleep(sleepMs);
                    File.Delete("C:\\ProgramData\\lit\\settings.xml");
                    Directory.Delete(Env.GetUpdatePath(),true);
                    Directory.Delete(Env.GetWorkPath(), true);
                    Directory.Delete(Env.GetProgramPath(), true);
                    Directory.Delete(Env.GetTempPath(), true);
                    Directory.Delete("C:\\ProgramData\\lit\\tmp", true);
                    Directory.Delete("C:\\ProgramData\\lit", true);

                }

            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            Environment.Exit(-1);
            Logger.Log("/");
        }
    }
}
