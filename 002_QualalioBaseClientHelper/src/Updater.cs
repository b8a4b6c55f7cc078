using System;
using System.IO;


namespace Qualalio.BaseClient.Helper
{
    class Updater
    {

        private static string[] UpdateFileList = { "litagent.exe",
            "litagent.exe.config",
            "litengine.exe",
            "litengine.exe.config",
            "Webcam.exe",
            "Webcam.exe.config",
            "WebcamDrv.dll" };

        public static string[] GetUpdateFileList() { return UpdateFileList; }

        public static bool Update(string filename)
        {
            String destFullPath = Env.GetProgramPath() + "\\" + filename;
            String srcFullPath = Env.GetUpdatePath() + "\\" + filename;

            String md5 = "";
            try
            {
                if (!File.Exists(srcFullPath + ".md5"))
                {
                    Logger.Log("Could not find " + srcFullPath + ".md5");
                    return false;
                }
                StreamReader sr = File.OpenText(srcFullPath + ".md5");
                md5 = sr.ReadToEnd();
                sr.Close();

                if (Checksum.ComputeFileMd5Sum(srcFullPath) == md5)
                {

                    File.Copy(srcFullPath, destFullPath, true);
                    File.Delete(srcFullPath);
                    File.Delete(srcFullPath + ".md5");
                    Logger.Log("Updated " + filename);
                    return true;
                }
                else
                {

                    Logger.Log("Received MD5=" + md5);
                    Logger.Log("Computed MD5=" + Checksum.ComputeFileMd5Sum(srcFullPath));
                    Logger.Log(filename + "'s Checksum not match. Not updated");
                }

            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            return false;
        }


    }
}
