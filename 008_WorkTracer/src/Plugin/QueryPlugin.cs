using System;

namespace WorkTracer.Plugin
{
	/// <summary>
	/// A plugin that serves one type of query.
	/// </summary>
	public class QueryPlugin
	{
		public virtual string QueryType { get{ return null; } }
	}
}
