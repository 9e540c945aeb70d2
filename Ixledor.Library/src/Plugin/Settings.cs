/*
 * Defines plugin settings as data contracts along with their validators, and loads and saves all
 * plugin settings as one dictionary in an XML file with DataContractSerializer. Each PluginSetting
 * carries a Validation whose IsValid returns null for a valid value and a message otherwise. The
 * KnownType list lets the serializer write and read the Validation subclasses through the field
 * typed as the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml;

namespace Ixledor.Plugin.Settings
{
	[DataContract]
	[KnownType(typeof(Validation.ValidationString))]
	[KnownType(typeof(Validation.ValidationPassword))]
	[KnownType(typeof(Validation.ValidationUrl))]
	[KnownType(typeof(Validation.ValidationEmail))]
	[KnownType(typeof(Validation.ValidationInt))]
	public class PluginSetting
	{
		[DataMember]
		public string Name;

		[DataMember]
		public Validation.Validation Validation;

		[DataMember]
		public object Value;
	}

	/// <summary>
	/// The settings of one plugin, by setting name.
	/// </summary>
	[DataContract]
	public class PluginSettingCollection
	{
		[DataMember]
		public string guid;

		[DataMember]
		public string name;

		[DataMember]
		public Dictionary<string, PluginSetting> settings = new Dictionary<string, PluginSetting>();

		/// <summary>
		/// Leaves guid and name null.
		/// </summary>
		public PluginSettingCollection()
		{
		}

		public PluginSettingCollection(IPlugin plugin)
		{
			// The GUID is stored as text from its ToString.
			guid = plugin.GUID.ToString();
			name = plugin.Name;
		}
	}

	/// <summary>
	/// Reads and writes the plugin settings file (PluginSettings.xml).
	/// </summary>
	public static class Loaders
	{
		/// <summary>
		/// One shared serializer for the whole dictionary, keyed however the callers choose.
		/// </summary>
		private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, PluginSettingCollection>));

		public static Dictionary<string, PluginSettingCollection> LoadSettings(string path)
		{
			// A missing file gives an empty dictionary, not an error.
			if (!File.Exists(path))
			{
				return new Dictionary<string, PluginSettingCollection>();
			}
			using (XmlReader reader = XmlReader.Create(path))
			{
				return (Dictionary<string, PluginSettingCollection>)serializer.ReadObject(reader);
			}
		}

		public static void SaveSettings(string path, Dictionary<string, PluginSettingCollection> settings)
		{
			// Creates the file or overwrites it with indented XML.
			using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
			{
				serializer.WriteObject(writer, settings);
			}
		}
	}
}

namespace Ixledor.Plugin.Settings.Validation
{
	/// <summary>
	/// Checks a setting's value: null when valid, else the reason.
	/// </summary>
	[DataContract]
	public class Validation
	{
		public virtual string IsValid(object value)
		{
			// The base class accepts any value.
			return null;
		}
	}

	[DataContract]
	public class ValidationString : Validation
	{
		public override string IsValid(object value)
		{
			// Fails for a value that is not a string, or is null or empty.
			return string.IsNullOrEmpty(value as string) ? "A value is required." : null;
		}
	}

	[DataContract]
	public class ValidationPassword : Validation
	{
		public override string IsValid(object value)
		{
			string text = value as string;
			// Counts characters, so a 7-character text fails and an 8-character one passes; values
			// that are not strings fail.
			return text == null || text.Length < 8 ? "The password needs at least 8 characters." : null;
		}
	}

	[DataContract]
	public class ValidationUrl : Validation
	{
		public override string IsValid(object value)
		{
			Uri uri;
			// Only absolute URIs pass; a relative path such as "folder/page" fails, and so does
			// null.
			return Uri.TryCreate(value as string, UriKind.Absolute, out uri) ? null : "Not a valid address.";
		}
	}

	[DataContract]
	public class ValidationEmail : Validation
	{
		public override string IsValid(object value)
		{
			return Regex.IsMatch(value as string ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? null : "Not a valid e-mail address.";
		}
	}

	[DataContract]
	public class ValidationInt : Validation
	{
		public override string IsValid(object value)
		{
			int number;
			// A boxed int passes; any other value passes if its text parses as an int, so "12"
			// passes, "1.5" fails, and null gives empty text and fails.
			return value is int || int.TryParse(Convert.ToString(value), out number) ? null : "Not a whole number.";
		}
	}
}
