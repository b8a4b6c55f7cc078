using System;
using System.Diagnostics;
using System.IO;

using System.Security.AccessControl;
using System.Security.Principal;
namespace Qualalio.BaseClient.Helper
{
    class Logger
    {
        static string logfilename = Env.GetWorkPath() +"\\"+ Process.GetCurrentProcess().ProcessName + ".log";        

        public static void Log(string msg)
        {
            try
            {
                int pid = Process.GetCurrentProcess().Id;                
                if (msg == "\n" || string.IsNullOrEmpty(msg))
                    File.AppendAllText(logfilename, Environment.NewLine);
                else
                {
                    String logTime = "";
                    try
                    {
                        var logDate = DateTime.UtcNow;                        
                        logTime = string.Format("{0} UTC", logDate);                        
                        TimeZoneInfo pacific = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                        var pacificDate = TimeZoneInfo.ConvertTimeFromUtc(logDate, pacific);
                        logTime = string.Format("{0} {1}", pacificDate, pacific.IsDaylightSavingTime(pacificDate) ? "PDT" : "PST");
                    } catch( Exception)
                    {
                        // nothing
                    }
                    File.AppendAllText(logfilename, string.Format("{0} [{1}] {2}: {3}" + Environment.NewLine, logTime, pid, GetCallingMethodName(), msg));
                }
            }
            catch
            {
                //nothing
            }
        }
        public static void Log(string type, string msg)
        {
            if (type == "file")
            {

                using (StreamReader file = new StreamReader(msg))
                {
                    string line;
                    while ((line = file.ReadLine()) != null)
                    {
                        Log(line);
                    }
                }

            }

        }

        private static string GetCallingMethodName()
        {

            string ret = "";
            try
            {
                StackTrace st = new System.Diagnostics.StackTrace(2, true);
                String frame = st.ToString();
                String s = frame.Substring(6, frame.IndexOf("(")-6); 
                char[] delimiterChars = { '.' };
                string[] words = s.Split(delimiterChars);
                for (int i = 0; i < st.FrameCount; i++)
                    ret += " ";

                if (words[words.Length - 1] == "ctor")
                {
                    ret += words[words.Length - 3] + "." + words[words.Length - 3];
                }
                else
                {
                    ret += words[words.Length - 2] + "." + words[words.Length - 1];
                }


            }
            catch
            {
                // nothing
            }
            return ret;
        }
    }
}
