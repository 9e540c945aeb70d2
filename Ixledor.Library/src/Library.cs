/*
 * Groups small helpers: running a process, comparing GUID strings, user folders, file size text,
 * OS version checks, registry reads and a fixed-size worker pool. All of them are static and keep
 * no state, except ThreadPool, whose workers share one queue under a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Ixledor.Library
{
	/// <summary>
	/// Runs an outside command and waits for it.
	/// </summary>
	public static class Commands
	{
		public static int ExecuteCommand(string command, string workingDirectory)
		{
			// With UseShellExecute false, command must name an executable file; the call blocks
			// until the process exits and then returns its exit code.
			ProcessStartInfo info = new ProcessStartInfo(command) { WorkingDirectory = workingDirectory, UseShellExecute = false };
			using (Process process = Process.Start(info))
			{
				process.WaitForExit();
				return process.ExitCode;
			}
		}
	}

	public static class Comparators
	{
		/// <summary>
		/// GUIDs compare without case and braces; two nulls are equal.
		/// </summary>
		public static bool CompareGuidStrings(string a, string b)
		{
			if (a == null || b == null)
			{
				// Only null against null counts as equal; null against any text does not.
				return a == b;
			}
			// Trim removes braces at both ends, so "{AbC}" equals "abc".
			return string.Equals(a.Trim('{', '}'), b.Trim('{', '}'), StringComparison.OrdinalIgnoreCase);
		}

		public static bool areStringsEqual(string a, string b)
		{
			return string.Equals(a, b);
		}

		public static bool areObjectsEqual(object a, object b)
		{
			return object.Equals(a, b);
		}

		/// <summary>
		/// True when exactly one of the two is null.
		/// </summary>
		public static bool isSingleNull(object a, object b)
		{
			return (a == null) != (b == null);
		}
	}

	/// <summary>
	/// Install is the folder of the running program; Settings and Cache lie under the user's
	/// application data and end with a separator.
	/// </summary>
	public static class Directories
	{
		public static string Install
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		public static string Settings
		{
			get { return UserFolder("Settings"); }
		}

		public static string Cache
		{
			get { return UserFolder("Cache"); }
		}

		private static string UserFolder(string name)
		{
			// Creates the folder if it is missing on every access, so callers can write into it
			// straight away.
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ixledor", name);
			Directory.CreateDirectory(path);
			// Ends with a separator so a file name can be appended by plain concatenation.
			return path + Path.DirectorySeparatorChar;
		}
	}

	public static class FileFunctions
	{
		public static string getFormattedFileSize(ulong size)
		{
			string[] units = { "B", "KB", "MB", "GB", "TB" };
			double value = size;
			int unit = 0;
			// Divides by 1024 until the value is below 1024 or the unit reaches TB; for example,
			// 1536 gives 1.5 KB and 1048576 gives 1 MB.
			while (value >= 1024 && unit < units.Length - 1)
			{
				value /= 1024;
				unit++;
			}
			// Byte counts print as the exact integer; for example, 1023 gives "1023 B".
			return unit == 0 ? size + " " + units[0] : value.ToString("0.#") + " " + units[unit];
		}
	}

	public static class OS
	{
		public static bool IsAtLeastVista()
		{
			return IsWindowsAtLeast(new Version(6, 0));
		}

		public static bool IsAtLeastWin7()
		{
			return IsWindowsAtLeast(new Version(6, 1));
		}

		private static bool IsWindowsAtLeast(Version version)
		{
			// True only on the NT platform with an OS version at or above the given one; Vista is
			// 6.0 and Windows 7 is 6.1.
			return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= version;
		}
	}

	public static class Registry
	{
		public static string ReadString(Microsoft.Win32.RegistryKey root, string path, string name)
		{
			using (Microsoft.Win32.RegistryKey key = root.OpenSubKey(path))
			{
				// null when the key or the value is missing or when the value is not a string.
				return key == null ? null : key.GetValue(name) as string;
			}
		}

		public static int ReadDword(Microsoft.Win32.RegistryKey root, string path, string name)
		{
			using (Microsoft.Win32.RegistryKey key = root.OpenSubKey(path))
			{
				object value = key == null ? null : key.GetValue(name);
				// 0 when the key or the value is missing or is not a 32-bit integer, so a stored 0
				// cannot be told apart from a missing value.
				return value is int ? (int)value : 0;
			}
		}
	}

	/// <summary>
	/// A named pool of a fixed number of worker threads taking work items in order.
	/// </summary>
	public class ThreadPool
	{
		private readonly Queue<KeyValuePair<WaitCallback, object>> queue = new Queue<KeyValuePair<WaitCallback, object>>();

		public ThreadPool(string name, int threads)
		{
			for (int i = 0; i < threads; i++)
			{
				// Background threads do not keep the process alive; with threads set to 0, items
				// are queued but never run.
				new Thread(Work) { Name = name + " " + i, IsBackground = true }.Start();
			}
		}

		public void QueueUserWorkItem(WaitCallback callback, object state)
		{
			lock (queue)
			{
				queue.Enqueue(new KeyValuePair<WaitCallback, object>(callback, state));
				// Pulse wakes one waiting worker, which takes the item once this lock is released.
				Monitor.Pulse(queue);
			}
		}

		private void Work()
		{
			while (true)
			{
				KeyValuePair<WaitCallback, object> item;
				lock (queue)
				{
					while (queue.Count == 0)
					{
						// Wait releases the lock while it sleeps; the loop checks Count again
						// because another worker may take the item first.
						Monitor.Wait(queue);
					}
					item = queue.Dequeue();
				}
				// Runs outside the lock so other workers can keep dequeuing; callbacks must handle
				// their own exceptions, since none are caught here.
				item.Key(item.Value);
			}
		}
	}
}
