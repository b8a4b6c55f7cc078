/*
 * Win32 interop helpers for a service that must start programs, check on them and adjust its own
 * token. The central path, CreateUIProcessForServiceRunningAsLocalSystem, finds the console
 * session, reads its user name, takes that user's token, builds the user's environment block and
 * loads the profile, then calls CreateProcessAsUser so the target runs as that user. When the
 * session has no user, it falls back to SimpleProcessStart, a plain Process.Start in the service's
 * own context. The native handles and blocks it acquires are released in finally blocks, and
 * failures are logged and turned into -1 rather than thrown. processIsRunning and KillProcess find
 * processes by name and act only on those whose file description contains Env.GetMyName().
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Reflection;
using System.Security;

using Logger = Qualalio.BaseClient.Helper.Logger;

namespace Qualalio.BaseClient.Helper
{
    public class ProcessUtilities
    {
        #region Constants, Enumerations, Structures...

        /// <summary>
        /// Access rights for OpenProcessToken; AdjustProcessTokenPrivileges ORs them, 8 | 32 = 40,
        /// because it must both read and change the token's privileges.
        /// </summary>
        private const Int32 TOKEN_QUERY = 8;
        private const Int32 TOKEN_ADJUST_PRIVILEGES = 32;
        /// <summary>
        /// Attribute bit that marks the privilege in TOKEN_PRIVILEGES as enabled; with 0 instead,
        /// AdjustTokenPrivileges would disable it.
        /// </summary>
        private const Int32 SE_PRIVILEGE_ENABLED = 2;
        /// <summary>
        /// Win32 error that AdjustTokenPrivileges leaves behind when it returns true but could not
        /// apply every requested privilege.
        /// </summary>
        private const Int32 ERROR_NOT_ALL_ASSIGNED = 1300;

        /// <summary>
        /// Win32 error from WTSQueryUserToken that is read as "no user logged on" and sends the
        /// caller to SimpleProcessStart.
        /// </summary>
        public const Int32 ERROR_NO_TOKEN = 1008;
        /// <summary>
        /// Win32 error from WTSQuerySessionInformation that is read the same way, as a session with
        /// no user.
        /// </summary>
        public const Int32 RPC_S_INVALID_BINDING = 1702;
        public const Int32 GENERIC_ALL_ACCESS = 268435456;

        /// <summary>
        /// Bit flags for CreateProcessAsUser that can be combined with |. This class uses only
        /// CREATE_UNICODE_ENVIRONMENT, which is needed because CreateEnvironmentBlock produces a
        /// Unicode block.
        /// </summary>
        public enum CreationFlags : Int32
        {
            CREATE_SUSPENDED = 4, CREATE_NEW_CONSOLE = 16, CREATE_NEW_PROCESS_GROUP = 512,
            CREATE_UNICODE_ENVIRONMENT = 1024, CREATE_SEPARATE_WOW_VDM = 2048,
            CREATE_DEFAULT_ERROR_MODE = 67108864
        }
        /// <summary>
        /// Values for DuplicateTokenEx's ImpersonationLevel argument, which the import takes as a
        /// plain Int32, so callers cast the enum.
        /// </summary>
        public enum SECURITY_IMPERSONATION_LEVEL : Int32
        {
            SecurityAnonymous = 0, SecurityIdentification = 1, SecurityImpersonation = 2,
            SecurityDelegation = 3
        }
        /// <summary>
        /// Values for DuplicateTokenEx's dwTokenType argument, also taken as Int32.
        /// </summary>
        public enum TOKEN_TYPE : Int32
        {
            TokenPrimary = 1, TokenImpersonation = 2
        }
        /// <summary>
        /// The numbers are passed to WTSQuerySessionInformation unchanged, so they must keep the
        /// Win32 enumeration's values; only WTSUserName is queried here.
        /// </summary>
        public enum WTS_INFO_CLASS : Int32
        {
            WTSInitialProgram = 0, WTSApplicationName = 1, WTSWorkingDirectory = 2,
            WTSOEMId = 3, WTSSessionId = 4, WTSUserName = 5, WTSWinStationName = 6,
            WTSDomainName = 7, WTSConnectState = 8, WTSClientBuildNumber = 9,
            WTSClientName = 10, WTSClientDirectory = 11, WTSClientProductId = 12,
            WTSClientHardwareId = 13, WTSClientAddress = 14, WTSClientDisplay = 15,
            WTSClientProtocolType = 16
        }

        /// <summary>
        /// Sequential layout makes the marshaller pass fields in declared order, so the order of
        /// fields in these structs must match the native definitions. Length must be set to
        /// Marshal.SizeOf of the struct before use.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SECURITY_ATTRIBUTES
        {
            public Int32 Length;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct STARTUPINFO
        {
            /// <summary>
            /// Must be set to Marshal.SizeOf(STARTUPINFO) before CreateProcessAsUser, which reads
            /// the structure by this size.
            /// </summary>
            public Int32 cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public Int32 dwX;
            public Int32 dwY;
            public Int32 dwXSize;
            public Int32 dwYSize;
            public Int32 dwXCountChars;
            public Int32 dwYCountChars;
            public Int32 dwFillAttribute;
            public Int32 dwFlags;
            public Int16 wShowWindow;
            public Int16 cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public Int32 dwProcessID;
            public Int32 dwThreadID;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PROFILEINFO
        {
            /// <summary>
            /// dwSize and lpUserName must be filled before LoadUserProfile is called.
            /// </summary>
            public Int32 dwSize;
            public Int32 dwFlags;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpUserName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpProfilePath;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpDefaultPath;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpServerName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpPolicyPath;
            /// <summary>
            /// Written by LoadUserProfile on success; the caller's finally passes it to
            /// UnloadUserProfile only when it is non-zero.
            /// </summary>
            public IntPtr hProfile;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct LUID
        {
            public UInt32 m_nLowPart;
            public UInt32 m_nHighPart;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct TOKEN_PRIVILEGES
        {
            public Int32 m_nPrivilegeCount;
            public LUID m_oLUID;
            public Int32 m_nAttributes;
        }
        #endregion
        #region DLLImports

        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error read the native error after the call;
        /// the error checks and log messages below depend on it.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public extern static Boolean AdjustTokenPrivileges(IntPtr in_hToken, Boolean DisableAllPrivileges,
            ref TOKEN_PRIVILEGES NewState, UInt32 BufferLength, IntPtr PreviousState, IntPtr ReturnLength);
        [DllImport("advapi32.dll", ExactSpelling = false, SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr ProcessHandle, UInt32 DesiredAccess, out IntPtr TokenHandle);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public extern static Boolean LookupPrivilegeValue(string lpSystemName, string lpName, out LUID lpLuid);
        /// <summary>
        /// Passing false as the last argument builds the block only from the user's settings, not
        /// from this process's variables; every block must be freed with DestroyEnvironmentBlock.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        public static extern bool CreateEnvironmentBlock(out IntPtr out_ptrEnvironmentBlock, IntPtr in_ptrTokenHandle, Boolean in_bInheritProcessEnvironment);
        [DllImport("userenv.dll", SetLastError = true)]
        public static extern bool DestroyEnvironmentBlock(IntPtr in_ptrEnvironmentBlock);
        [DllImport("kernel32.dll", SetLastError = true)]
        public extern static Boolean CloseHandle(IntPtr handle);
        /// <summary>
        /// Needs the act-as-part-of-the-operating-system privilege, which in practice means the
        /// LocalSystem account. It yields a primary token for the session's user, and the caller
        /// must close that token.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern Boolean WTSQueryUserToken(UInt32 in_nSessionID, out IntPtr out_ptrTokenHandle);
        /// <summary>
        /// Returns UInt32.MaxValue (0xFFFFFFFF) when no session is attached to the physical
        /// console.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern UInt32 WTSGetActiveConsoleSessionId();
        /// <summary>
        /// Declared without a CharSet, so the ANSI entry point is bound and the buffer is read with
        /// Marshal.PtrToStringAnsi; the buffer must be released with WTSFreeMemory.
        /// </summary>
        [DllImport("Wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSQuerySessionInformation(
            IntPtr hServer, Int32 sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out UInt32 pBytesReturned);
        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr memory);
        /// <summary>
        /// Loads the user's profile and registry hive so the started process sees that user's
        /// settings; each success is paired with UnloadUserProfile.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        public static extern Boolean LoadUserProfile(IntPtr hToken, ref PROFILEINFO lpProfileInfo);
        [DllImport("userenv.dll", SetLastError = true)]
        public static extern Boolean UnloadUserProfile(IntPtr hToken, IntPtr hProfile);

        /// <summary>
        /// CharSet.Auto binds the Unicode entry point, which matches the Unicode environment flag
        /// passed by the caller.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Boolean CreateProcessAsUser(
            IntPtr in_ptrUserTokenHandle, string in_strApplicationName, string in_strCommandLine,
            ref SECURITY_ATTRIBUTES in_oProcessAttributes, ref SECURITY_ATTRIBUTES in_oThreadAttributes,
            Boolean in_bInheritHandles, CreationFlags in_eCreationFlags, IntPtr in_ptrEnvironmentBlock,
            string in_strCurrentDirectory, ref STARTUPINFO in_oStartupInfo, ref PROCESS_INFORMATION in_oProcessInformation);

        [DllImport("advapi32.dll")]
        public extern static Boolean DuplicateTokenEx(IntPtr hExistingToken, Int32 dwDesiredAccess,
            ref SECURITY_ATTRIBUTES lpThreadAttributes, Int32 ImpersonationLevel, Int32 dwTokenType, ref IntPtr phNewToken);
        #endregion
        #region Methods

        #region AdjustProcessTokenPrivileges
        /// <summary>
        /// Enables one named privilege on the given process's token. Returns false as soon as any
        /// step fails, or when the token does not hold the privilege; the Win32 error is left for
        /// Marshal.GetLastWin32Error.
        /// </summary>
        public static bool AdjustProcessTokenPrivileges(IntPtr in_ptrProcessHandle, string in_strTokenToEnable)
        {
            // Open the token to be adjusted
            IntPtr l_ptrProcessToken = IntPtr.Zero;

            // If the token cannot be opened, the method returns before the try, so there is no
            // handle for the finally to close.
            if (ProcessUtilities.OpenProcessToken(in_ptrProcessHandle, TOKEN_QUERY | TOKEN_ADJUST_PRIVILEGES, out l_ptrProcessToken) == false)
                return false;
            try
            {
                // Look up the specified privilege

                ProcessUtilities.LUID l_oLUID;
                // An unknown privilege name fails here and returns false; the finally still closes
                // the token.
                if (ProcessUtilities.LookupPrivilegeValue(String.Empty, in_strTokenToEnable, out l_oLUID) == false)
                    return false;
                // Specify the new privilege
                ProcessUtilities.TOKEN_PRIVILEGES l_oTokenPrivileges;
                // One entry is all the struct has room for.
                l_oTokenPrivileges.m_nPrivilegeCount = 1;
                l_oTokenPrivileges.m_oLUID = l_oLUID;
                l_oTokenPrivileges.m_nAttributes = SE_PRIVILEGE_ENABLED;

                // Adjust the token; it succeeds with ERROR_NOT_ALL_ASSIGNED when the token lacks the
                // privilege.
                if (ProcessUtilities.AdjustTokenPrivileges(l_ptrProcessToken, false, ref l_oTokenPrivileges, 0, IntPtr.Zero, IntPtr.Zero) == false
                    || Marshal.GetLastWin32Error() == ERROR_NOT_ALL_ASSIGNED)
                    return false;
                return true;
            }
            finally
            {
                // Runs on every path past OpenProcessToken, including the early returns inside the
                // try.
                ProcessUtilities.CloseHandle(l_ptrProcessToken);
            }
        }
        #endregion AdjustProcessTokenPrivileges

        #region SimpleProcessStart
        /// <summary>
        /// Starts the target in this process's own account and desktop and returns its id. It
        /// returns -1 when Process.Start reports that no new process was started, while errors such
        /// as a missing file throw.
        /// </summary>
        public static Int32 SimpleProcessStart(string in_strTarget, string in_strArguments)
        {
            Process p = new Process();

            p.StartInfo.FileName = in_strTarget;
            p.StartInfo.Arguments = in_strArguments;

            if (p.Start() == true)
            {
                return p.Id;
            }

            return -1;


        }
        #endregion SimpleProcessStart

        #region CreateUIProcessForServiceRunningAsLocalSystem
        /// <summary>
        /// Returns the new process id, or -1 after any failure, which is logged and never thrown.
        /// The steps must run in this order, because each later one uses what an earlier one
        /// produced: session id, user name, token, environment, profile, and then
        /// CreateProcessAsUser.
        /// </summary>
        public static Int32 CreateUIProcessForServiceRunningAsLocalSystem(string in_strTarget, string in_strArguments)
        {
            // Entry and exit log markers; the early fallback returns skip the exit marker.
            Logger.Log("\\");

            PROCESS_INFORMATION l_oProcessInformation = new PROCESS_INFORMATION();
            SECURITY_ATTRIBUTES l_oSecurityAttributes = new SECURITY_ATTRIBUTES();
            STARTUPINFO l_oStartupInfo = new STARTUPINFO();
            PROFILEINFO l_oProfileInfo = new PROFILEINFO();
            IntPtr l_ptrUserToken = IntPtr.Zero;
            IntPtr l_ptrEnvironment = IntPtr.Zero;
            // Starts at the failure value that the check below looks for.
            uint l_nActiveUserSessionId = UInt32.MaxValue;
            string l_strUserName = "";
            // Stays -1 unless CreateProcessAsUser succeeds, so every caught exception yields -1.
            Int32 l_nPID = -1;
            IntPtr l_ptrTmpBuff = IntPtr.Zero;
            UInt32 l_nBytesReturned = 0;

            try
            {
                l_nActiveUserSessionId = ProcessUtilities.WTSGetActiveConsoleSessionId();
                Logger.Log("l_nActiveUserSessionId: " + l_nActiveUserSessionId.ToString());
                if (l_nActiveUserSessionId == UInt32.MaxValue)
                {
                    // GetLastWin32Error returns the value saved after the last import declared
                    // with SetLastError, so the reflection call earlier in this expression does
                    // not change it.
                    throw new Exception("ProcessUtilities->" +
                        System.Reflection.MethodBase.GetCurrentMethod().Name +
                        "->The call to WTSGetActiveConsoleSessionId failed,  GetLastError returns: " +
                        Marshal.GetLastWin32Error().ToString());
                }

                // Passing IntPtr.Zero as the server handle queries the local machine.
                if (ProcessUtilities.WTSQuerySessionInformation(IntPtr.Zero, (int)l_nActiveUserSessionId,
                    ProcessUtilities.WTS_INFO_CLASS.WTSUserName, out l_ptrTmpBuff, out l_nBytesReturned) == false)
                {
                    Int32 l_nError = Marshal.GetLastWin32Error();
                    // RPC_S_INVALID_BINDING leads to the fallback; any other error ends in the
                    // catch, and the method returns -1.
                    if (l_nError != ProcessUtilities.RPC_S_INVALID_BINDING)
                    {
                        throw new Exception("ProcessUtilities->" +
                            System.Reflection.MethodBase.GetCurrentMethod().Name +
                            "->The call to WTSQuerySessionInformation failed,  GetLastError returns: " +
                            Marshal.GetLastWin32Error().ToString());
                    }
                    // No user is logged in so we can spawn this process ourselves
                    Logger.Log("No user is logged in. calling SimpleProcessStart " + in_strTarget);
                    // The finally still runs on this return, but nothing has been acquired yet, so
                    // it releases nothing.
                    return ProcessUtilities.SimpleProcessStart(in_strTarget, in_strArguments);
                }
                // The name must be copied out before the buffer is freed, because the pointer is
                // invalid after WTSFreeMemory.
                l_strUserName = Marshal.PtrToStringAnsi(l_ptrTmpBuff);
                ProcessUtilities.WTSFreeMemory(l_ptrTmpBuff);

                if (ProcessUtilities.WTSQueryUserToken(l_nActiveUserSessionId, out l_ptrUserToken) == false)
                {
                    Int32 l_nError = Marshal.GetLastWin32Error();
                    // ERROR_NO_TOKEN leads to the fallback. Any other error throws either way; the
                    // identity check only picks a message that shows whether the service runs as
                    // some account other than LocalSystem.
                    if (ProcessUtilities.ERROR_NO_TOKEN != l_nError)
                    {
                        var id = WindowsIdentity.GetCurrent();

                        if (id.Name != @"NT AUTHORITY\SYSTEM")
                        {
                            throw new Exception("ProcessUtilities->" +
                                System.Reflection.MethodBase.GetCurrentMethod().Name +
                                "->The call to WTSQueryUserToken failed and querying the process' account identity results " +
                                "in an identity which does not match 'NT AUTHORITY\\SYSTEM' but instead returns the name:" + id.Name +
                                "  GetLastError returns: " + l_nError);
                        }

                        throw new Exception("ProcessUtilities->" +
                            System.Reflection.MethodBase.GetCurrentMethod().Name +
                            "->The call to WTSQueryUserToken failed, GetLastError returns: " + l_nError);
                    }
                    // No user is logged in so we can spawn this process ourselves
                    Logger.Log("No user is logged in. calling SimpleProcessStart  " + in_strTarget);
                    // The token is still zero here, so the finally has nothing to release.
                    return ProcessUtilities.SimpleProcessStart(in_strTarget, in_strArguments);
                }
                Logger.Log("l_ptrUserToken: " + l_ptrUserToken.ToString());

                // Any failure from this point throws after the token has been acquired, and the
                // finally closes it.
                if (ProcessUtilities.CreateEnvironmentBlock(out l_ptrEnvironment, l_ptrUserToken, false) == false)
                {
                    throw new Exception("ProcessUtilities->" +
                        System.Reflection.MethodBase.GetCurrentMethod().Name +
                        "->The call to CreateEnvironmentBlock failed, GetLastError returns: " +
                        Marshal.GetLastWin32Error().ToString());
                }
                Logger.Log("l_ptrEnvironment: " + l_ptrEnvironment.ToString());

                // Both size fields are set from the marshalled size before the native calls read
                // these structs. The same SECURITY_ATTRIBUTES, with no descriptor, is used for the
                // process and the thread.
                l_oSecurityAttributes.Length = Marshal.SizeOf(l_oSecurityAttributes);
                l_oStartupInfo.cb = Marshal.SizeOf(l_oStartupInfo);
                l_oStartupInfo.lpDesktop = string.Empty;
                l_oProfileInfo.dwSize = Marshal.SizeOf(l_oProfileInfo);
                // LoadUserProfile takes the user name read from the session earlier.
                l_oProfileInfo.lpUserName = l_strUserName;
                if (ProcessUtilities.LoadUserProfile(l_ptrUserToken, ref l_oProfileInfo) == false)
                {
                    throw new Exception("ProcessUtilities->" +
                        System.Reflection.MethodBase.GetCurrentMethod().Name +
                        "->The call to LoadUserProfile failed, GetLastError returns: " +
                        Marshal.GetLastWin32Error().ToString());
                }
                Logger.Log("l_oProfileInfo: " + l_oProfileInfo.ToString());

                //if it get's this far it needs to be spawned as the user
                // The command line starts with the quoted target, as the started program expects
                // its own name before its arguments.
                if (ProcessUtilities.CreateProcessAsUser(l_ptrUserToken, in_strTarget,
                    "\"" + in_strTarget + "\" " + in_strArguments, ref l_oSecurityAttributes, ref l_oSecurityAttributes,
                    false, CreationFlags.CREATE_UNICODE_ENVIRONMENT, l_ptrEnvironment,
                    null, ref l_oStartupInfo, ref l_oProcessInformation) == false)
                {
                    throw new Exception("ProcessUtilities->" +
                        System.Reflection.MethodBase.GetCurrentMethod().Name +
                        "->The call to CreateProcessAsUser failed, GetLastError returns: " +
                        Marshal.GetLastWin32Error().ToString());
                }
                // Reached only when every step has succeeded.
                l_nPID = l_oProcessInformation.dwProcessID;
            }
            catch (Exception e)
            {

                // Every failure in the try ends here, and the method goes on to return -1.
                Logger.Log("An unhandled exception was caught spawning the process, the exception was: " + e.Message);
                Logger.Log(e.ToString());

            }
            finally
            {
                // Close all process related handles
                if (l_oProcessInformation.hProcess != IntPtr.Zero)
                {
                    // The caller gets only the id, so the new process's handles are closed here;
                    // closing them does not end the process.
                    ProcessUtilities.CloseHandle(l_oProcessInformation.hProcess);
                }
                if (l_oProcessInformation.hThread != IntPtr.Zero)
                {
                    ProcessUtilities.CloseHandle(l_oProcessInformation.hThread);
                }
                // The profile, the environment block and the user token are this service's own;
                // the started process keeps its copies.
                if (l_oProfileInfo.hProfile != IntPtr.Zero)
                    ProcessUtilities.UnloadUserProfile(l_ptrUserToken, l_oProfileInfo.hProfile);
                if (l_ptrEnvironment != IntPtr.Zero)
                    ProcessUtilities.DestroyEnvironmentBlock(l_ptrEnvironment);
                if (l_ptrUserToken != IntPtr.Zero)
                    ProcessUtilities.CloseHandle(l_ptrUserToken);
            }
            Logger.Log("/ ");
            return l_nPID;
        }
        #endregion  CreateUIProcessForServiceRunningAsLocalSystem
        #region processIsRunning
        /// <summary>
        /// Matches by process name without its extension, then keeps only processes whose file
        /// description contains Env.GetMyName(). An exception while reading a module stops the scan
        /// and is logged, and the result found so far is returned.
        /// </summary>
        public static bool processIsRunning(string processName)
        {
            Logger.Log("\\");
            var ret = false;
            try
            {
                var procs = Process.GetProcessesByName(processName);
                if (procs.Length > 0)
                {
                    foreach (var p in procs)
                    {
                        // A process whose module or description cannot be read throws here and
                        // ends the loop through the catch.
                        if (p.MainModule.FileVersionInfo.FileDescription.Contains(Env.GetMyName()))
                        {
                            Logger.Log("found process running " + p.MainModule.FileVersionInfo.FileDescription);
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            Logger.Log("/ ret= " + ret.ToString());
            return ret;
        }
        #endregion
        #region kill process
        /// <summary>
        /// Kills every process with this name whose file description contains Env.GetMyName(), and
        /// returns true if at least one was killed. There is no catch, so a failure in reading a
        /// module or killing a process propagates to the caller and stops at that process.
        /// </summary>
        public static bool KillProcess(string processName)
        {
            Logger.Log("\\");
            var ret = false;
            var procs = Process.GetProcessesByName(processName);
            if (procs.Length > 0)
            {
                foreach (var p in procs)
                {
                    if (p.MainModule.FileVersionInfo.FileDescription.Contains(Env.GetMyName()))
                    {
                        // Kill does not wait, so the process may still be exiting when this method
                        // returns.
                        p.Kill();
                        Logger.Log("killed process running " + p.MainModule.FileVersionInfo.FileDescription);
                        ret = true;
                    }
                }
            }
            Logger.Log("/ ret= " + ret.ToString());
            return ret;
        }
        #endregion

        #endregion Methods
    }
}
