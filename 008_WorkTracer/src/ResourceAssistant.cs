using System.Drawing;

namespace WorkTracer
{
	/// <summary>
	/// The texts, images and raw resources the report plugins ask for by key, through Tools:
	/// a text with no translation is its key.
	/// </summary>
	public class ResourceAssistant
	{
		public static string GetString(string key)
		{
			return Tools.Translate(key);
		}

		public static Image GetImage(string name)
		{
			return Tools.GetImage(name);
		}

		public static byte[] GetRawData(string name)
		{
			return Tools.ReadBytes(name);
		}
	}
}
