using System;
using System.IO;
using System.Reflection;

namespace Qualalio.BaseClient.Helper {
  class AssemblyVersion {
    static string[] UpdateFileList =
                   new String[] { "litagent.exe",
                                  "litengine.exe",
                                  "DirectShowLib.dll",
                                  "DriveInfoEx.dll",
                                  "wpsapi.dll",
                                  "System.Data.SQLite.dll",
                                  "SQLite.Interop.dll",
                                  "Webcam.exe",
                                  "WebcamDrv.dll" };

    public static string[] GetUpdateFileList() {
      return UpdateFileList;
    }

    public static bool NeedUpdate(string Current, string Candidate) {
      if (!File.Exists(Current) || !File.Exists(Candidate)) return false;
      try {
        Version CurrentVersion = AssemblyName.GetAssemblyName(Current).Version;
        Version CandidateVersion = AssemblyName.GetAssemblyName(Candidate).Version;
        Logger.Log("CurrentVersion=" + CurrentVersion.ToString() +
                   ", CandidateVersion=" + CandidateVersion.ToString());
        bool Result = CurrentVersion < CandidateVersion;
        Logger.Log("Returns " + Result.ToString());
        return Result;
      } catch (Exception X) {
        Logger.Log(X.ToString());
        return false;
      }
    }

    public static bool Update(string filename) {
      string CurrentAssembly = Env.GetProgramPath() + @"\" + filename;
      string CandidateAssembly = Env.GetUpdatePath() + @"\" + filename;

      string md5 = "";
      try {
        Logger.Log("Check update status of file " + filename);
        if (Path.GetExtension(filename) == ".dll" ||
            NeedUpdate(CurrentAssembly, CandidateAssembly)) {

          if (!File.Exists(CandidateAssembly + ".md5")) {
            Logger.Log("Could not find " + CandidateAssembly + ".md5");
            return false;
          }

          StreamReader sr = File.OpenText(CandidateAssembly + ".md5");
          md5 = sr.ReadToEnd();
          sr.Close();

          if (Checksum.ComputeFileMd5Sum(CandidateAssembly) == md5) {
            File.Copy(CandidateAssembly, CurrentAssembly, true);
            File.Delete(CandidateAssembly);
            File.Delete(CandidateAssembly + ".md5");
            Logger.Log("Updated " + filename);
            return true;
          } else {
            Logger.Log("Received MD5=" + md5);
            Logger.Log("Computed MD5=" + Checksum.ComputeFileMd5Sum(CandidateAssembly));
            Logger.Log(filename + "'s Checksum not match. Not updated");
          }
        }
      } catch (Exception X) {
        Logger.Log(X.ToString());
      }
      return false;
    }
  }
}
