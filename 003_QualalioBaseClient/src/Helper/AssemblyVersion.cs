using System;
using System.Reflection;
using System.IO;

namespace Qualalio.BaseClient.Helper
{
    class AssemblyVersion
    {
        private static string[] UpdateFileList = new string[]
        {
            "litagent.exe",
            "litengine.exe",
            "DirectShowLib.dll",
            "DriveInfoEx.dll",
            "wpsapi.dll",
            "System.Data.SQLite.dll",
            "SQLite.Interop.dll",
            "Webcam.exe",
            "WebcamDrv.dll",
        };

        public static string[] GetUpdateFileList()
        {
            return UpdateFileList;
        }
        public static bool NeedUpdate(string Current, string Candidate)
        {
            if( ! File.Exists( Current ))
                return false;
            if( ! File.Exists( Candidate ))
                return false;

            try
            {
                // Check version
                Version AssemblyCurrentVersion = AssemblyName.GetAssemblyName(Current).Version;
                Version AssemblyCandidateVersion = AssemblyName.GetAssemblyName(Candidate).Version;
                Logger.Log("CurrentVersion=" + AssemblyCurrentVersion + ", CandidateVersion=" + AssemblyCandidateVersion);
				bool result = AssemblyCurrentVersion < AssemblyCandidateVersion;
				Logger.Log("Returns " + result);
                return result;
            }
            catch (Exception e)
            {
                // Its not CLR assembly.
				Logger.Log(e.ToString());
                return false;
            }
        }

        public static bool Update( string filename )
        {
            string ProgramPath = Env.GetProgramPath();
            string UpdatePath = Env.GetUpdatePath();

            string Current = ProgramPath + "\\" + filename;
            string Candidate = UpdatePath + "\\" + filename;

            string md5 = "";
            try
            {
                Logger.Log("Check update status of file " + filename );

                // Dont need to check version. copy always.
                if (Path.GetExtension(filename) == ".dll")
                    goto copy;

                if (NeedUpdate(Current, Candidate) == false)
                    return false;

                // check md5
            copy:
                if (!File.Exists(Candidate + ".md5"))
                {
                    Logger.Log("Could not find " + Candidate + ".md5");
                    return false;
                }

                StreamReader sr = File.OpenText(Candidate + ".md5");
                md5 = sr.ReadToEnd();
                sr.Close();

                if (Checksum.ComputeFileMd5Sum(Candidate) != md5)
                {
                    Logger.Log("Received MD5=" + md5);
                    Logger.Log("Computed MD5=" + Checksum.ComputeFileMd5Sum(Candidate));
                    Logger.Log(filename + "'s Checksum not match. Not updated");
                    return false;
                }

                File.Copy(Candidate, Current, true);
                File.Delete(Candidate);
                File.Delete(Candidate + ".md5");

                Logger.Log("Updated " + filename);
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
			}

			return false;
		}
    }
}
