using System;
using System.Drawing;

namespace WorkTracer.Plugin
{
	/// <summary>
	/// A page that the console shows under a group of its tree.
	/// </summary>
	public class TreePlugin : System.Windows.Forms.UserControl, IPlugin
	{
		public virtual string			DisplayName	{ get{ return ""; } }
		public virtual Image			Image		{ get{ return null; } }
		public virtual string			Description	{ get{ return ""; } }
		public virtual PluginCategory	Category	{ get{ return PluginCategory.Unknown; } }
		public virtual string			TreeGroup	{ get{ return ""; } }
	}
}
