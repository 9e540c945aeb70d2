using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ixledor.Library;
using Ixledor.Plugin.Settings;

namespace Ixledor.Plugin
{
	public interface IPluginHost
	{
	}

	public interface IPluginHostLarge
	{
	}

	public interface IServerPluginHost
	{
	}

	public interface IPlugin : IDisposable
	{
		Guid GUID { get; }
		string Name { get; }
		void SettingChanged(PluginSetting setting);
	}

	public interface IServerPlugin : IPlugin
	{
	}

	public interface IStartStopPlugin : IPlugin
	{
	}

	/// <summary>
	/// Brings up upstream connections (modems, dial-up) as adapters.
	/// </summary>
	public interface IDialerPlugin : IPlugin
	{
		IEnumerable<PluggableAdapter> GetAdapters();
	}

	/// <summary>
	/// Offers adapters that can be shared and is told of each step of sharing them.
	/// </summary>
	public interface IShareablePlugin : IPlugin
	{
		IEnumerable<PluggableAdapter> GetAdapters();
		string GetLastError();
		bool PreStartup(PluggableAdapter adapter);
		bool PostStartup(PluggableAdapter adapter);
		bool PreShutdown(PluggableAdapter adapter);
		bool PostShutdown(PluggableAdapter adapter);
		void OnClientConnect(PluggableAdapter adapter, int clients);
		void OnIdle(PluggableAdapter adapter, bool idle);
		void OnHasInternet(bool hasInternet);
		bool IsOkToPause(PluggableAdapter adapter);
	}

	public class PluggableAdapter
	{
		public string Name;
		public string GUID;
		public string Ip;
		public string Mac;
		public int Medium;
		public int Speed;
		public bool hasInternet;
		public bool WarnNoInternet;
		public IDialerPlugin dialerInterface;
		public IShareablePlugin shareableInterface;
		public IEnumerable<PluginSetting> settings = new PluginSetting[0];
		public IEnumerable<string> overriddenGuids = new string[0];
	}

	public class FirewallRule
	{
	}

	public class FirewallPortRule : FirewallRule
	{
		public int port;
	}

	public class FirewallProtocolRule : FirewallRule
	{
		public int protocol;
	}

	public class FirewallEntry
	{
		public string GUID;
		public int action;
		public IEnumerable<FirewallRule> rules = new FirewallRule[0];
	}

	public class AvailablePlugin
	{
		public IPlugin Instance;
		public string AssemblyPath;
	}

	public class AvailablePlugins : List<AvailablePlugin>
	{
		/// <summary>
		/// The plugin with this name or GUID, or null.
		/// </summary>
		public AvailablePlugin Find(string plugin)
		{
			return Find(p => p.Instance.Name == plugin || Comparators.CompareGuidStrings(p.Instance.GUID.ToString(), plugin));
		}
	}

	public static class PluginLoader
	{
		/// <summary>
		/// Loads every public class of the given type from the assemblies in the folder under the install
		/// folder; a plugin takes the host in its constructor or has a parameterless one.
		/// </summary>
		public static AvailablePlugins LoadPluginsOfType(IPluginHost host, string folder, Type type)
		{
			AvailablePlugins plugins = new AvailablePlugins();
			string path = Path.Combine(Directories.Install, folder);
			if (!Directory.Exists(path))
			{
				return plugins;
			}
			foreach (string file in Directory.GetFiles(path, "*.dll"))
			{
				foreach (Type candidate in Assembly.LoadFrom(file).GetExportedTypes())
				{
					if (candidate.IsAbstract || !type.IsAssignableFrom(candidate))
					{
						continue;
					}
					object instance = candidate.GetConstructor(new[] { typeof(IPluginHost) }) != null
						? Activator.CreateInstance(candidate, host) : Activator.CreateInstance(candidate);
					plugins.Add(new AvailablePlugin { Instance = (IPlugin)instance, AssemblyPath = file });
				}
			}
			return plugins;
		}
	}
}
