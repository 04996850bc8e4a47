using System;
using System.Drawing;
using System.Windows.Forms;

// The console's resource front-ends of the report dialogs: each hands on to 凃, the console's translation
// and image class. A text with no translation comes back as the key it was given.

namespace WorkTracerConsole
{
	internal class Tools
	{
		internal static Image GetImage(string name)
		{
			return 凃.GetCachedImage(name);
		}

		internal static string LoadTracerString(string key)
		{
			return 凃.Translate(key);
		}

		internal static void IniControl(Control ctrl)
		{
			凃.Translate(ctrl);
		}

		internal static void IniMenu(Menu menu)
		{
			凃.Translate(menu);
		}
	}

	internal class Resources
	{
		internal static Image GetResourceImage(string name)
		{
			return 凃.GetCachedImage(name);
		}

		internal static string GetResourcePhrase(string key)
		{
			return 凃.Translate(key);
		}

		internal static void SetPhrases(Control ctrl)
		{
			凃.Translate(ctrl);
		}

		internal static void SetPhrases(Menu menu)
		{
			凃.Translate(menu);
		}
	}
}
