/*
 * Mirrors the Win32 OSVERSIONINFO layout, so native calls can fill in Windows version fields.
 */
using System;

namespace Qualalio.BaseClient.OS.Windows
{
    internal struct OSVERSIONINFO
    {
        public UInt32 dwOSVersionInfoSize;
        public UInt32 dwMajorVersion;
        public UInt32 dwMinorVersion;
        public UInt32 dwBuildNumber;
        public UInt32 dwPlatformId;

        /// <summary>
        /// Inline fixed buffer keeps the struct's size constant; reading it requires unsafe code.
        /// </summary>
        public unsafe fixed char szCSDVersion[128];
    }
}
