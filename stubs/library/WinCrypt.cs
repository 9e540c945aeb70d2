// Stand-in for Windows' Authenticode API (WinCrypt), which reads the signing time of a signed file.
// There is no Authenticode here: the signing time is never determined and comes back as DateTime(0).
using System;

namespace Ixledor.Branding
{
	public static class WinCrypt
	{
		public static DateTime GetSigningTime(string file)
		{
			return new DateTime(0);
		}
	}
}
