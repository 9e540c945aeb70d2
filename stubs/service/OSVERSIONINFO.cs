// Stand-in for the Win32 GetVersionEx wrapper (Win32APISPace.OSVERSIONINFO): this machine's platform and
// major version from Environment.OSVersion.
using System;

namespace Win32APISPace
{
	public struct OSVERSIONINFO
	{
		public int dwPlatformId;
		public int dwMajorVersion;

		public static OSVERSIONINFO GetVersion()
		{
			OSVERSIONINFO version = new OSVERSIONINFO();
			version.dwPlatformId = (int)Environment.OSVersion.Platform;
			version.dwMajorVersion = Environment.OSVersion.Version.Major;
			return version;
		}
	}
}
