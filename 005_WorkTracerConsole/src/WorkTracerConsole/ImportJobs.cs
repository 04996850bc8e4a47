using System;
using System.Collections.Generic;
using WorkTracer.Data;
using WorkTracer.Windows.Forms.AD;

namespace WorkTracerConsole
{
	internal partial class MainForm
	{
		/// <summary>
		/// Imports the computers chosen in the AD import into a workstation group, on a pool thread.
		/// </summary>
		internal class WorkstationImportJob
		{
			public ADComputersImport.Workstation[] ws_list;
			public string group_name;
			public MainForm Owner;

			public void Run(object state)
			{
				Owner.InsertADOrganizationsWrkstationsNoAsynch(ws_list, group_name);
			}
		}

		/// <summary>
		/// Imports the SNMP devices found by a scan into a device group, on a pool thread.
		/// </summary>
		internal class DeviceImportJob
		{
			public List<ISnmpDevice> dev_list;
			public string group_name;
			public MainForm Owner;

			public void Run(object state)
			{
				Owner.InsertSnmpDevices(dev_list, group_name);
			}
		}
	}
}
