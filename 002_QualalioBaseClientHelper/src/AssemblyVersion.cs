using System;
using System.Reflection;
using System.IO;

namespace Qualalio.BaseClient.Helper
{
    class AssemblyVersion
    {
        private static string[] UpdateFileList = 
            {
                "litagent.exe"  ,
                "litengine.exe" ,
                "DirectShowLib.dll" ,
                "DriveInfoEx.dll" ,
                "wpsapi.dll" ,
                "System.Data.SQLite.dll" ,
                "SQLite.Interop.dll" ,
                "Webcam.exe" ,
                "WebcamDrv.dll" 
            };
 
        public static string[] GetUpdateFileList()
        {
            // Returns the shared array itself, so a caller that changes an element changes the
            // list for everyone.
            return UpdateFileList;
        }

        public static bool NeedUpdate(string Current, string Candidate)
        {
            // A missing current file also yields false, so this path never installs a file that is
            // not already present.
            if (!File.Exists(Current) || !File.Exists(Candidate)) {
                return false;
            }
            try {
                Version cur = AssemblyName.GetAssemblyName(Current).Version;
                Version cad = AssemblyName.GetAssemblyName(Candidate).Version;
                Logger.Log( "CurrentVersion="+cur.ToString() + ", CandidateVersion=" + cad.ToString());
                // Strict less-than, so equal versions never update and an older candidate is never
                // installed. Components compare numerically, so 1.2.10 is newer than 1.2.9.
                bool bNeedUpdate = cur < cad;

                Logger.Log("Returns " + bNeedUpdate);
                return bNeedUpdate;
            } catch ( Exception e ) {
                Logger.Log(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true only after the file was replaced. Every exception is logged and yields
        /// false.
        /// </summary>
        public static bool Update(string filename)
        {
            string Current = Env.GetProgramPath() + @"\" + filename;
            string Candidate = Env.GetUpdatePath() + @"\" + filename;

            string md5_received = "";

            try
            {
                Logger.Log("Check update status of file " + filename);
                // Only a lowercase ".dll" skips the version check; such files are replaced
                // whenever the checksum matches, even with an older version. Any other case, such
                // as ".DLL", takes the version branch below.
                if ( Path.GetExtension(filename) == ".dll" )
                {
                    if (!File.Exists(Candidate + ".md5")) {
                        Logger.Log("Could not find " + Candidate + ".md5");
                        return false;
                    }

                    { 
                        StreamReader reader = File.OpenText(Candidate + ".md5");
                        md5_received = reader.ReadToEnd();
                        reader.Close();
                    }
                        // The whole .md5 text must equal the computed string exactly, because ==
                        // is ordinal and case-sensitive.
                        if (Checksum.ComputeFileMd5Sum(Candidate) == md5_received)
                        {
                            // Copy before deleting. If the copy throws, the candidate and its .md5
                            // stay in place for the next attempt.
                            File.Copy(Candidate, Current, true);
                            File.Delete(Candidate);
                            File.Delete(Candidate + ".md5");
                            Logger.Log("Updated " + filename);
                            return true;
                        }
                        else
                        {
                            Logger.Log("Received MD5=" + md5_received);
                            Logger.Log("Computed MD5=" + Checksum.ComputeFileMd5Sum(Candidate));
                            Logger.Log(filename + "'s Checksum not match. Not updated");
                        }
                }
                else
                {
                    if (AssemblyVersion.NeedUpdate(Current, Candidate))
                    {
                        if (!File.Exists(Candidate + ".md5")) {
                            Logger.Log("Could not find " + Candidate + ".md5");
                            return false;
                        }

                        { 
                            StreamReader reader = File.OpenText(Candidate + ".md5");
                            md5_received = reader.ReadToEnd();
                            reader.Close();
                        }
                        if (Checksum.ComputeFileMd5Sum(Candidate) == md5_received)
                        {
                            File.Copy(Candidate, Current, true);
                            File.Delete(Candidate);
                            File.Delete(Candidate + ".md5");
                            Logger.Log("Updated " + filename);
                            return true;
                        }
                        else
                        {
                            Logger.Log("Received MD5=" + md5_received);
                            Logger.Log("Computed MD5=" + Checksum.ComputeFileMd5Sum(Candidate));
                            Logger.Log(filename + "'s Checksum not match. Not updated");
                        }
                    }
                }
            }
            catch ( Exception ex) {
                Logger.Log(ex.ToString());
            }
            return false;
        }
    }
}
