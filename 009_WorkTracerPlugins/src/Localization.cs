using System;
using System.Drawing;
using WorkTracer;

// The localisation front-ends that the plugin files call under their own names, each handing on
// to the program's one translation (Tools): a text with no translation is the key it is given.

namespace WorkTracerPlugins
{
	public class LanguagePack
	{
		public static string ToString(string key)
		{
			return Tools.Translate(key);
		}

		public static Image ToMessageIcon(string name)
		{
			return Tools.GetImage(name);
		}
	}
	public class i18n
	{
		public static string _T(int id)
		{
			return Tools.Translate(id.ToString());
		}

		public static string _T(TextTable.ID id)
		{
			return Tools.Translate(id.ToString());
		}
	}

	public class TextTable
	{
		public enum ID
		{
			MenuPluginDnsLookup,
			PluginDnsLookup,
			MenuWorkstationPushSoftware,
			WorkstationPushSoftware
		}
	}
}

namespace WorkTracerPlugins.Workstation
{
	public class Resources
	{
		public static string T(string key)
		{
			return Tools.Translate(key);
		}

		public static Image i(string name)
		{
			return Tools.GetImage(name);
		}
	}
}
