using System;
using System.Collections;
using System.Data;
using System.Data.Sql;

namespace WorkTracer.Network
{
	/// <summary>
	/// Lists the SQL Server instances that answer on the network ("server" or "server\instance").
	/// </summary>
	public class SQLInfoEnumerator
	{
		public string[] EnumerateSQLServers()
		{
			DataTable table = SqlDataSourceEnumerator.Instance.GetDataSources();
			ArrayList list = new ArrayList();
			foreach (DataRow row in table.Rows)
			{
				string server = row["ServerName"] as string;
				string instance = row["InstanceName"] as string;
				if (string.IsNullOrEmpty(server))
					continue;
				list.Add(string.IsNullOrEmpty(instance) ? server : server + "\\" + instance);
			}
			return (string[])list.ToArray(typeof(string));
		}
	}
}
